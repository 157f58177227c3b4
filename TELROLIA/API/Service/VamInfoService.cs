/*
 * Calls APIService.APIPost and deserializes the reply into VamInfoModel rows, recording in the
 * static VamInfoResult whether any rows came back or the exception message when one is thrown.
 */
using Newtonsoft.Json;
using TELROLIA.API.Model;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace TELROLIA.API.Service
{
    static class VamInfoService
    {
        #region VamInfoService
        /// <summary>
        /// Replaced on each PostVamInfoAsync call; read it after awaiting.
        /// </summary>
        internal static VamInfoResult VamInfoResult { set; get; }

        #pragma warning disable CS0618 // Type or member is obsolete
        [Obsolete]
        internal async static Task<ObservableCollection<VamInfoModel>> PostVamInfoAsync(Int32 CommandNo, long AccountNo, string Param1)
        {
            ObservableCollection<VamInfoModel> VamInfoModel = null;
            try
            {
                var APIResultPost = await APIService.APIPost(CommandNo, AccountNo, Param1);

                // A null APIPost result or null _String throws here and is reported in the catch.
                VamInfoModel = JsonConvert.DeserializeObject<ObservableCollection<VamInfoModel>>(APIResultPost._String);

                // A JSON null reply yields a null collection, so Count throws and the catch sets
                // Result false.
                if (VamInfoModel.Count != 0)
                {
                    VamInfoResult = null;
                    VamInfoResult = new VamInfoResult
                    {
                        Result = true
                    };
                }
                else if (VamInfoModel.Count == 0)
                {
                    VamInfoResult = null;
                    VamInfoResult = new VamInfoResult
                    {
                        Result = false
                    };
                }
            }
            catch (Exception ex)
            {
                VamInfoResult = null;
                VamInfoResult = new VamInfoResult
                {
                    Result = false,
                    ErrorMessage = ex.Message
                };
            }

            // Null when parsing failed; possibly empty when Result is false.
            return VamInfoModel;
        }
        #endregion
    }

}
