// Part of the backend stand-in (see Program.cs): a small working replacement for the app's REST server.
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace EnterpriseApi
{
    /// <summary>
    /// account/MobileLogon/: login, and logout (posted to the same URL, answered the same, with no
    /// side effects).
    /// </summary>
    public static class Login
    {
        public const string IncorrectMessage = "Email/Password is incorrect";

        public static void Map(WebApplication app, ApiData data)
        {
            Api.Map(app, data, "account/MobileLogon/", LogOn, IncorrectMessage);
        }

        /// <summary>
        /// The user's name, config flags and stores (a LoginModel). Credentials were checked by
        /// Api.Map; the body is not read.
        /// </summary>
        static object LogOn(ApiRequest request)
        {
            var user = request.User;
            return new
            {
                Value = true,
                Success = true,
                Message = "OK",
                CustomerObj = new { user.FirstName, user.LastName },
                Config = user.Config,
                Stores = request.Data.StoresOf(user).Select(s => new
                {
                    s.ID,
                    s.Name,
                    s.Status,
                    s.Licenses,
                    s.InvCntTimeout,
                    Config = new { StoreID = s.ID, s.WeekStartDay, s.InventCounts }
                })
            };
        }
    }
}
