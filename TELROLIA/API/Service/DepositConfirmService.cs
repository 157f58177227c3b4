/*
 * Calls APIService.APIPost and turns the raw JSON reply into DepositConfirmModel rows, judging
 * only the first row. The static DepositConfirmResult is replaced on every call and holds the
 * verdict, so callers read it after awaiting.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TELROLIA.API.Model;

namespace TELROLIA.API.Service
{
    class DepositConfirmService
    {

        #region DepositConfirm
        /// <summary>
        /// Result is true only when the first row has a non-empty Column1 and a Column2 other than
        /// 00:00:00.
        /// </summary>
        internal static DepositConfirmResult DepositConfirmResult { set; get; }

        #pragma warning disable CS0618 // Type or member is obsolete
        [Obsolete]
        internal async static Task<ObservableCollection<DepositConfirmModel>> PostDepositConfirm(Int32 CommandNo, long AccountNo, string Param1)
        {
            ObservableCollection<DepositConfirmModel> DepositConfirmModel = null;

            try
            {
                // A null return from APIPost makes the next line throw, which the catch records as
                // a failure.
                var APIResultPost = await APIService.APIPost(CommandNo, AccountNo, Param1);

                // A null or empty body counts as failure without parsing, and the returned
                // collection stays null.
                if (!string.IsNullOrEmpty(APIResultPost._String))
                {
                    DepositConfirmModel = JsonConvert.DeserializeObject<ObservableCollection<DepositConfirmModel>>(APIResultPost._String);
                    // Column2 was padded to six digits on set, so a reply time of "0", or none at
                    // all, reads back as 00:00:00 and fails, while "93015" reads as 09:30:15 and
                    // passes when Column1 is set. An empty array throws and lands in the catch.
                    if ((!string.IsNullOrEmpty(DepositConfirmModel[0].Column1)) && (!DepositConfirmModel[0].Column2.Equals("00:00:00")))
                    {
                        
                        DepositConfirmResult = null;
                        DepositConfirmResult = new DepositConfirmResult
                        {
                            Result = true
                        };
                    }
                    else if ((string.IsNullOrEmpty(DepositConfirmModel[0].Column1)) || (DepositConfirmModel[0].Column2.Equals("00:00:00")))
                    {
                        // This branch is the exact complement of the one above, so every parsed
                        // reply sets a result.
                        DepositConfirmResult = null;
                        DepositConfirmResult = new DepositConfirmResult
                        {
                            Result = false
                        };
                    }
                }
                else
                {
                    DepositConfirmResult = null;
                    DepositConfirmResult = new DepositConfirmResult
                    {
                        Result = false
                    };
                }
            }
            catch (Exception ex)
            {
                DepositConfirmResult = null;
                DepositConfirmResult = new DepositConfirmResult
                {
                    Result = false,
                    ErrorMessage = ex.Message
                };
            }

            // Null when the body was empty or parsing failed.
            return DepositConfirmModel;
        }

        #endregion
    }
}
