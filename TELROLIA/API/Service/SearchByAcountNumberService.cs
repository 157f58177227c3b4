/*
 * Calls APIService.APIPost and deserializes the raw reply into SearchByAcountNumberModel rows. The
 * static SearchByAcountNumberResult is replaced on each call: true when at least one row came
 * back, false for an empty list, and false with the exception message when anything throws.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TELROLIA.API.Model;

namespace TELROLIA.API.Service
{
    class SearchByAcountNumberService
    {
        #region SearchByAcountNumber
        /// <summary>
        /// Shared across callers; read it after awaiting PostSearchByAcountNumber.
        /// </summary>
        internal static SearchByAcountNumberResult SearchByAcountNumberResult { set; get; }

        #pragma warning disable CS0618 // Type or member is obsolete
        [Obsolete]
        internal async static Task<ObservableCollection<SearchByAcountNumberModel>> PostSearchByAcountNumber(Int32 CommandNo, long AccountNo, string Param1)
        {
            ObservableCollection<SearchByAcountNumberModel> SearchByAcountNumberModel = null;
            try
            {
                var APIResultPost = await APIService.APIPost(CommandNo, AccountNo, Param1);

                // A null APIPost result or a null _String throws here and ends in the catch.
                SearchByAcountNumberModel = JsonConvert.DeserializeObject<ObservableCollection<SearchByAcountNumberModel>>(APIResultPost._String);

                // An empty body or JSON null deserializes to null, so Count throws and the catch
                // reports failure.
                if (SearchByAcountNumberModel.Count != 0)
                {
                    SearchByAcountNumberResult = null;
                    SearchByAcountNumberResult = new SearchByAcountNumberResult
                    {
                        Result = true
                    };
                }
                else if (SearchByAcountNumberModel.Count == 0)
                {
                    SearchByAcountNumberResult = null;
                    SearchByAcountNumberResult = new SearchByAcountNumberResult
                    {
                        Result = false
                    };
                }
            }
            catch (Exception ex)
            {
                SearchByAcountNumberResult = null;
                SearchByAcountNumberResult = new SearchByAcountNumberResult
                {
                    Result = false,
                    ErrorMessage = ex.Message
                };
            }

            // Null after any failure before parsing; an empty collection when the server returned
            // [].
            return SearchByAcountNumberModel;
        }

        #endregion
    }
}
