/*
 * Posts user feedback to the Feedback AddFeedback endpoint through the inherited HTTP helper. It
 * returns the server's base response, built on the configured API base URL like the other
 * providers.
 */
using GartaVel.Core.Configurations;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Models.Base;
using GartaVel.Core.Models.Requests;
using GartaVel.Core.Models.Responses;
using GartaVel.Core.Providers.Interfaces;
using System.Threading.Tasks;

namespace GartaVel.Core.Providers
{
    public class FeedbackProvider : BaseProvider, IFeedbackProvider
    {
        public FeedbackProvider(IHttpHelper httpHelper) : base(httpHelper) { }
        public async Task<BaseResponceModel> AddFeedback(RequestAddFeedback request) => 
            await _httpHelper.Post<BaseResponceModel>($"{ApiEndpoints.ApiEndpoint}/api/Feedback/AddFeedback", request);
    }
}
