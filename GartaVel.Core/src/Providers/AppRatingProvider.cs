/*
 * Posts the user's app rating to the AppRating AddMark endpoint through the inherited HTTP helper.
 * It returns the server's base response.
 */
using GartaVel.Core.Configurations;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Models.Requests;
using GartaVel.Core.Models.Base;
using GartaVel.Core.Providers.Interfaces;
using System.Threading.Tasks;

namespace GartaVel.Core.Providers
{
    public class AppRatingProvider : BaseProvider, IAppRatingProvider
    {
        public AppRatingProvider(IHttpHelper httpHelper) : base(httpHelper) { }

        public async Task<BaseResponceModel> RateTheApp(RequestRateTheAppModel appMarkModel) =>
            await _httpHelper.Post<BaseResponceModel>($"{ApiEndpoints.ApiEndpoint}/api/AppRating/AddMark", appMarkModel);
    }
}
