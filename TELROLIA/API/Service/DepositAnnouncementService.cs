/*
 * Calls APIService.APIPost and turns its raw JSON reply into DepositAnnouncementModel or
 * KarmozdModel rows. PostDepositAnnouncement reports through the static DepositAnnouncementResult,
 * which callers read after awaiting; GetKarmozd has no catch and lets failures propagate.
 */
using System;
using System.Collections.ObjectModel;

using System.Threading.Tasks;

using Newtonsoft.Json;

using TELROLIA.API.Model;

namespace TELROLIA.API.Service
{
    class DepositAnnouncementService
    {
        #region DepositAnnouncement
        /// <summary>
        /// Replaced on every PostDepositAnnouncement call; Result is true only when the first row's
        /// Column1 is empty.
        /// </summary>
        internal static DepositAnnouncementResult DepositAnnouncementResult { set; get; }

        #pragma warning disable CS0618 // Type or member is obsolete
        [Obsolete]
        internal async static Task<ObservableCollection<DepositAnnouncementModel>> PostDepositAnnouncement(Int32 CommandNo, long AccountNo, string Param1)
        {
            ObservableCollection<DepositAnnouncementModel> DepositAnnouncementModel = null;

            try
            {
                var APIResultPost = await APIService.APIPost(CommandNo, AccountNo, Param1);
                // A null APIPost result or a null _String throws here and is recorded in the catch
                // as a failure.
                DepositAnnouncementModel = JsonConvert.DeserializeObject<ObservableCollection<DepositAnnouncementModel>>(APIResultPost._String);
                // An empty array throws on [0], and a JSON null gives a null collection that
                // throws here; both end in the catch.
                if (string.IsNullOrEmpty(DepositAnnouncementModel[0].Column1))
                {

                    DepositAnnouncementResult = null;
                    DepositAnnouncementResult = new DepositAnnouncementResult
                    {
                        Result = true
                    };
                }
                else if (!string.IsNullOrEmpty(DepositAnnouncementModel[0].Column1))
                {
                    DepositAnnouncementResult = null;
                    DepositAnnouncementResult = new DepositAnnouncementResult
                    {
                        Result = false
                    };
                }

            }
            catch (Exception ex)
            {
                DepositAnnouncementResult = null;
                DepositAnnouncementResult = new DepositAnnouncementResult
                {
                    Result = false,
                    ErrorMessage = ex.Message
                };
            }

            // Rows come back even when Result is false; null when parsing failed.
            return DepositAnnouncementModel;
        }

        /// <summary>
        /// Returns the first row's KarmozBank; a missing reply becomes an empty string, which
        /// deserializes to null, so the result is null, while an empty array throws to the caller.
        /// </summary>
        [Obsolete]
        internal async static Task<string> GetKarmozd(Int32 CommandNo, long AccountNo, string Param1)
        {
            var APIResultPost = await APIService.APIPost(CommandNo, AccountNo, Param1);
            var KarmozdModel = JsonConvert.DeserializeObject<ObservableCollection<KarmozdModel>>(APIResultPost?._String ?? "");

            return KarmozdModel?[0].KarmozBank;
        }
        #endregion
    }

}
