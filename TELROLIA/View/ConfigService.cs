/*
 * Checks configuration input, sends it to the server, and stores both the settings and the
 * returned login data on the device. PostConfig is the entry point and runs four steps in order:
 * SaveConfigValidationAsync, ConfigServiceAPI, SaveConfig and then SaveResult, stopping at the
 * first one that fails. Each step shows its own failure toast on the given sender, so the caller
 * only gets true or false back. The class holds no state between calls.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using TELROLIA.Service;
using TELROLIA.API.Model;

namespace TELROLIA.View
{
    class ConfigService : ContentPage
    {
        /// <summary>
        /// Returns true only when validation passes, the server answers OK, and both local writes
        /// report OK; every other path ends in false.
        /// </summary>
        internal async Task<bool> PostConfig(string server , string port , string userName, string password, string pos , string name , string accountNumber , string PosType, string PosAddress, object sender )
        {
            if ( await SaveConfigValidationAsync(server,port,userName,password,pos,name,accountNumber,sender))
            {
                var result = await ConfigServiceAPI(server, port, userName, password, pos, sender);

                // ConfigServiceAPI has already shown a toast for any non-OK result, so this branch
                // adds none of its own.
                if (result.Result.Equals("OK"))
                {
                    var writer = SaveConfig(server, port, userName, password, pos, name, accountNumber,PosType,PosAddress);

                    if (writer.Equals("OK"))
                    {
                        // The token and user data are written only after the settings write
                        // succeeded, so stored login data never sits beside settings that failed
                        // to save.
                        var writerResult = SaveResult(result);

                        if (writerResult.Equals("OK"))
                        {
                            await Toast.ShowToast("عملیات با موفقیت انجام شد", 2, sender);

                            return true;
                        }
                        else
                        {
                            // Any writer result other than "OK" is treated as a message and shown
                            // as the toast text.
                            await Toast.ShowToast(writerResult, 2, sender);
                        }
                    }
                    else
                    {
                        await Toast.ShowToast(writer, 2, sender);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the required fields in a fixed order and stops at the first empty one, showing a
        /// toast for that field.
        /// </summary>
        internal async Task<bool> SaveConfigValidationAsync(string server, string port, string userName, string password, string pos, string name, string accountNumber, object sender)
        {
            if (string.IsNullOrEmpty(server))
            {
                await Toast.ShowToast("لطفا آدرس سرور را وارد کنید", 2, sender);

                return false;
            }

            if (string.IsNullOrEmpty(port))
            {
                await Toast.ShowToast("لطفا پورت سرور را وارد کنید", 2, sender);

                return false;
            }

            if (string.IsNullOrEmpty(userName))
            {
                await Toast.ShowToast("لطفا نام کاربری را وارد کنید", 2, sender);

                return false;
            }

            if (string.IsNullOrEmpty(password))
            {
                await Toast.ShowToast("لطفا رمز عبور را وارد کنید", 2, sender);

                return false;
            }

            if (string.IsNullOrEmpty(pos))
            {
                await Toast.ShowToast("لطفا شماره سرفصل را وارد کنید", 2, sender);

                return false;
            }

            if (string.IsNullOrEmpty(name))
            {
                await Toast.ShowToast("لطفا نام صندوق را وارد کنید", 2, sender);

                return false;
            }

            // The account number is optional: an empty value passes, while a given value must be
            // numeric and long enough.
            if (string.IsNullOrEmpty(accountNumber))  
            {
                return true;
            }
            else
            {
                if (Numeric.IsNumeric(accountNumber) == false)
                {
                    await Toast.ShowToast("لطفا حساب پیش فرض معتبر وارد کنید", 2, sender);

                    return false;
                }

                // Spaces are removed before the length check, so "12 3" counts as 3 characters and
                // is rejected, while "1234" passes.
                if (accountNumber.Trim().Replace(" ", "").Length < 4)
                {
                    await Toast.ShowToast("لطفا حساب پیش فرض معتبر وارد کنید", 2, sender);

                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Waits at most seven seconds for the server call and always returns a model whose Result
        /// tells PostConfig whether to continue.
        /// </summary>
        internal async Task<ConfigGetModel> ConfigServiceAPI(string server, string port, string userName, string password, string pos, object sender)
        {
            var Service          = new TELROLIA.API.Service.ConfigService();

            ConfigGetModel configGet = null;

            var post = Task.Run(async () =>
            {
                return configGet = await Service.PostConfigAsync(server, port, userName, password, pos);

            });
            // WhenAny returns the task that finished first; if the delay wins, the post is treated
            // as having timed out.
            var result = await Task.WhenAny(post, Task.Delay(TimeSpan.FromSeconds(7))) == post;

            if (result == false)
            {
                // On timeout a model is built locally, and its Result text doubles as the error
                // message shown below.
                configGet = new ConfigGetModel()
                {
                    Result = "آدرس سرور / پورت اشتباه است"
                };
            }

            // A "!OK" result means the server answered with a rejection, so its message field is
            // shown; any other non-OK Result, including the timeout text, is shown directly.
            if (configGet.Result.Equals("!OK"))
            {
                await Toast.ShowToast(configGet.message, 2, sender);
            }
            else if(!configGet.Result.Equals("OK"))
            {
                await Toast.ShowToast(configGet.Result, 2, sender);
            }

            return configGet;
        }

        [Obsolete]
        internal string SaveConfig(string server , string port , string userName , string password , string pos , string name , string accountNumber,string PosType, string PosAddress)
        {
            // The array positions set the order in which the nine values are stored.
            string[] data = { server , port , userName , password , pos , name , accountNumber , PosType , PosAddress };

            return StreamService.Writer("Config", data, false);
        }

        [Obsolete]
        internal string SaveResult(ConfigGetModel result)
        {
            // The expiry is stored as an absolute local time: an expire value of 3600 stores the
            // current time plus one hour.
            string[] data = { result.token, result.userId ,Convert.ToString(DateTime.Now.AddSeconds(Convert.ToDouble(result.expire))) };

            return StreamService.Writer("Result", data, false);
        }
    }
}
