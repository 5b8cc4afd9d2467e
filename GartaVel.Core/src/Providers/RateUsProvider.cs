/*
 * Posts two kinds of requests to the RateUs endpoints through the inherited HTTP helper. One
 * records when the rate-us popup was last shown, and the other saves a rating. Neither call reads
 * a response body.
 */
using GartaVel.Core.Configurations;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Models.Requests;
using GartaVel.Core.Providers.Interfaces;
using System.Threading.Tasks;

namespace GartaVel.Core.Providers
{
    public class RateUsProvider : BaseProvider, IRateUsProvider
    {
        public RateUsProvider(IHttpHelper httpHelper) : base(httpHelper) { }

        public async Task UpdateLastShowRateUsPopup(RequestUpdateLastShowRateUsPopup request) =>
            await _httpHelper.Post($"{ApiEndpoints.ApiEndpoint}/api/RateUs/UpdateLastShowRateUsPopup", request);

        public async Task SaveAppRating(RequestSaveAppRating request) =>
            await _httpHelper.Post($"{ApiEndpoints.ApiEndpoint}/api/RateUs/SaveAppRating", request);

    }
}
