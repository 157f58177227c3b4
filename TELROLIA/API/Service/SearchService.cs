/*
 * Calls APIService.APIPost and deserializes the reply into SearchModel rows, recording in the
 * static SearchResult whether any rows came back or the exception message when one is thrown.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Newtonsoft.Json;

using TELROLIA.API.Model;

namespace TELROLIA.API.Service
{
    static class SearchService
    {
        #region Search
        /// <summary>
        /// Replaced on each PostSearchAsync call; read it after awaiting.
        /// </summary>
        internal static SearchResult SearchResult { set; get; }

        #pragma warning disable CS0618 // Type or member is obsolete
        [Obsolete]
        internal async static Task<ObservableCollection<SearchModel>> PostSearchAsync(Int32 CommandNo, long AccountNo, string Param1)
        {
            ObservableCollection<SearchModel> SearchModel = null;
            try
            {
                var APIResultPost = await APIService.APIPost(CommandNo, AccountNo, Param1);

                // A null APIPost result or null _String throws here and is reported in the catch.
                SearchModel = JsonConvert.DeserializeObject<ObservableCollection<SearchModel>>(APIResultPost._String);

                // A JSON null reply gives a null collection, so Count throws and the catch sets
                // Result false.
                if (SearchModel.Count != 0)
                {
                    SearchResult = null;
                    SearchResult = new SearchResult
                    {
                        Result = true
                    };
                }
                else if (SearchModel.Count == 0)
                {
                    SearchResult = null;
                    SearchResult = new SearchResult
                    {
                        Result = false
                    };
                }
            }
            catch (Exception ex)
            {
                SearchResult = null;
                SearchResult = new SearchResult
                {
                    Result = false,
                    ErrorMessage = ex.Message
                };
            }

            // Null when parsing failed; possibly empty when Result is false.
            return SearchModel;
        }
        #endregion

    }
}
