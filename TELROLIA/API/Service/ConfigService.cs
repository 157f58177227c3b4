/*
 * Logs the terminal in to the fund's server. It posts the user, password and POS as JSON to
 * Loginpos over plain HTTP and turns the reply into a ConfigGetModel whose Result the caller
 * checks: "OK", "!OK", or an error text.
 */
using Newtonsoft.Json;
using TELROLIA.API.Model;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace TELROLIA.API.Service
{
    class ConfigService
    {
        internal async Task<ConfigGetModel> PostConfigAsync(string server, string port, string user, string password, string pos)
        {
            ConfigGetModel ConfigGetModel;
            using HttpClient httpClient = new HttpClient();
            try
            {
                httpClient.BaseAddress = new Uri("http://" + server + ":" + port + "/api/MobileApi/");

                var ConfigSendModel = new ConfigSendModel()
                {
                    User = user,
                    Password = password,
                    POS = pos
                };

                var strAPIModel = JsonConvert.SerializeObject(ConfigSendModel);
                var httpContent = new StringContent(strAPIModel, Encoding.UTF8, "application/json");

                var result = await httpClient.PostAsync("Loginpos", httpContent);
                // The body is read whatever the HTTP status. An empty body deserializes to null,
                // which throws below and ends in the catch.
                string json = result.Content.ReadAsStringAsync().Result;

                ConfigGetModel = JsonConvert.DeserializeObject<ConfigGetModel>(json);
                // A token wins over a message. With neither, Result keeps whatever the reply
                // itself set.
                if (!string.IsNullOrEmpty(ConfigGetModel.token))
                {
                    ConfigGetModel.Result = "OK";
                }
                else if (!string.IsNullOrEmpty(ConfigGetModel.message))
                {
                    ConfigGetModel.Result = "!OK";
                }
            }
            catch (Exception ex)
            {
                // Every exception becomes a model whose Result is its message, so callers get a
                // non-OK Result instead of a throw.
                ConfigGetModel = new ConfigGetModel()
                {
                    Result = ex.Message
                };
            }
            return ConfigGetModel;
        }

    }
}
