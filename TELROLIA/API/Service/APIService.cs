/*
 * Sends authenticated JSON requests to the server whose host and port are POSConfig[0] and
 * POSConfig[1], imported from MainView. APIPost reads a bearer token from the first line of the
 * saved Result file, posts an APIModel to MobileBank/ with a nine-second wait, stores the raw
 * reply in the model's _String and records success or failure in the static APIResult. The
 * per-feature services call APIPost and deserialize _String themselves. APIgetResidImage posts
 * receipt fields to ImageResid/ and returns the body text.
 */
using Newtonsoft.Json;

using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

using TELROLIA.API.Model;
using TELROLIA.Service;
using TELROLIA.View;
using static TELROLIA.View.MainView;
using TELROLIA.Interface;
using Xamarin.Forms;
using Android.Content;

namespace TELROLIA.API.Service
{
    public static class APIService
    {
        /// <summary>
        /// Shared, and overwritten by each APIPost call that gets past the token read; after a
        /// failed read it keeps the previous call's value, and concurrent calls overwrite each
        /// other.
        /// </summary>
        public static APIResult APIResult { get; set; }
        public static async Task<APIModel> APIPost(int CommandNo, long accountNo, string param1)
        {
            APIModel APIModel = null;
            // If the read fails the request is skipped and null is returned; an empty file makes
            // Item2[0] throw inside the try, which the catch records as a failure.
            var Result = StreamService.Reader("Result");

            if (Result.Item1)
            {
                try
                {
                    using var httpClient = new HttpClient { BaseAddress = new Uri(string.Format("http://{0}:{1}/api/MobileApi/", POSConfig[0], POSConfig[1])) };
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Result.Item2[0].ToString());

                    APIModel = new APIModel
                    {
                        UserId = 66,
                        CommandNo = CommandNo,
                        AccountNo = accountNo,
                        Param1 = param1
                    };

                    var strAPIModel = JsonConvert.SerializeObject(APIModel);
                    var httpContent = new StringContent(strAPIModel, Encoding.UTF8, "application/json");

                    HttpResponseMessage response = null;

                    // Assigns the captured response, so the code below sees it only if the post
                    // finished within the wait.
                    async Task<HttpResponseMessage> Post() { response = await httpClient.PostAsync("MobileBank/", httpContent); return response; }


#pragma warning disable CS0618 // Type or member is obsolete
                    // Whichever task finishes first wins; after nine seconds without a reply
                    // response stays null while the post keeps running, and a failed post also
                    // leaves response null because WhenAny does not rethrow. Either way Result
                    // becomes false with no ErrorMessage.
                    await Task.WhenAny(Task.Run(Post), Task.Delay(TimeSpan.FromSeconds(9)));
#pragma warning restore CS0618 // Type or member is obsolete

                    // Any received response, whatever its status code, yields a non-null body and
                    // Result true; .Result blocks until the body is read.
                    APIModel._String = response?.Content.ReadAsStringAsync().Result;

                    if (APIModel._String != null)
                    {
                        APIResult = null;
                        APIResult = new APIResult
                        {
                            Result = true
                        };
                    }


                    if (APIModel._String == null)
                    {
                        APIResult = null;
                        APIResult = new APIResult
                        {
                            Result = false
                        };
                    }
                }
                catch (Exception ex)
                {
                    // A model built before the failure is still returned, with _String null.
                    APIResult = null;
                    APIResult = new APIResult
                    {
                        Result = false,
                        ErrorMessage = ex.Message
                    };
                }
            }

            return APIModel;
        }


        /// <summary>
        /// Posts the receipt fields to WebApi/ImageResid/ and returns the body as text; there is no
        /// timeout or catch, so token, request or read failures reach the caller.
        /// </summary>
        public static async Task<string> APIgetResidImage(string title, string PosType, string accountNo, string Amount, string Name, string Date, string Time, string RozId, string TraceNo, string RefNo)
        {
            var Result = StreamService.Reader("Result");
            using var httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(string.Format("http://{0}:{1}/WebApi/", POSConfig[0], POSConfig[1]));
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Result.Item2[0].ToString());

            var Json = new
            {
                title = title,
                PosType = PosType,
                accountNo = accountNo,
                Amount = Amount,
                Name = Name,
                Date = Date,
                Time = Time,
                RozId = RozId,
                TraceNo = TraceNo,
                RefNo = RefNo
            };

            var strAPIModel = JsonConvert.SerializeObject(Json);
            var httpContent = new StringContent(strAPIModel, Encoding.UTF8, "application/json");

            var result = await httpClient.PostAsync("ImageResid/", httpContent);
            string Base64String = result.Content.ReadAsStringAsync().Result;

            return Base64String;
        }



    }
}
