/*
 * Calls APIService.APIPost and deserializes the reply into VamModel rows, recording in the static
 * VamResult whether any rows came back or the exception message when one is thrown.
 */
using Newtonsoft.Json;
using TELROLIA.API.Model;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace TELROLIA.API.Service
{
    static class VamService
    {
        #region VamService
        /// <summary>
        /// Replaced on each PostVamAsync call; read it after awaiting.
        /// </summary>
        internal static VamResult VamResult { set; get; }

        #pragma warning disable CS0618 // Type or member is obsolete
        [Obsolete]
        internal async static Task<ObservableCollection<VamModel>> PostVamAsync(Int32 CommandNo, long AccountNo, string Param1)
        {
            ObservableCollection<VamModel> VamModel = null;
            try
            {
                var APIResultPost = await APIService.APIPost(CommandNo, AccountNo, Param1);

                // A null APIPost result or null _String throws here; a number too large for its
                // field also fails here.
                VamModel = JsonConvert.DeserializeObject<ObservableCollection<VamModel>>(APIResultPost._String);

                // A JSON null reply gives a null collection, so Count throws and the catch reports
                // failure.
                if (VamModel.Count != 0)
                {
                    VamResult = null;
                    VamResult = new VamResult
                    {
                        Result = true
                    };
                }
                else if (VamModel.Count == 0)
                {
                    VamResult = null;
                    VamResult = new VamResult
                    {
                        Result = false
                    };
                }
            }
            catch (Exception ex)
            {
                VamResult = null;
                VamResult = new VamResult
                {
                    Result = false,
                    ErrorMessage = ex.Message
                };
            }

            // Null when parsing failed; possibly empty when Result is false.
            return VamModel;
        }
        #endregion
    }

}
