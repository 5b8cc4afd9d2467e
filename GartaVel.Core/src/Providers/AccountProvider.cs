/*
 * Sends login and reset-state requests to the account endpoints of the app's API. Each request is
 * posted through the inherited HTTP helper to a URL built on the configured API base. The server's
 * reply comes back parsed into the response type given as the generic argument.
 */
using System.Threading.Tasks;
using GartaVel.Core.Configurations;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Models.Responses;
using GartaVel.Core.Providers.Interfaces;
using GartaVel.Core.Models.Requests;
using GartaVel.Core.Models.Base;

namespace GartaVel.Core.Providers
{
    public class AccountProvider : BaseProvider, IAccountProvider
    {
        public AccountProvider(IHttpHelper httpHelper) : base(httpHelper) { }

        public async Task<ResponceUserModel> Login(RequestLoginModel login) =>
            await _httpHelper.Post<ResponceUserModel>($"{ApiEndpoints.ApiEndpoint}/api/Account/Login", login);

        public async Task<BaseResponceModel> ResetUserState(ResetUserStateModel userModel) =>
            await _httpHelper.Post<BaseResponceModel>($"{ApiEndpoints.ApiEndpoint}/api/Account/resetstate", userModel);
    }
}
