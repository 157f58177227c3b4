/*
 * Plain containers for a user, password and POS request and for a reply carrying token, user ID,
 * expiry, message and result, all as strings.
 */
namespace TELROLIA.API.Model
{
    class ConfigSendModel
    {
        public string User { set; get; }
        public string Password { set; get; }
        public string POS { set; get; }
    }

    class ConfigGetModel
    {
        public string token { set; get; }
        public string userId { set; get; }
        public string expire { set; get; }
        public string message { set; get; }
        public string Result { set; get; }
    }
}
