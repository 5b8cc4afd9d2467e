/*
 * Declares one call that sends an app rating request and returns a base response.
 */
using System.Threading.Tasks;
using GartaVel.Core.Models.Base;
using GartaVel.Core.Models.Requests;
using GartaVel.Core.Models.Responses;

namespace GartaVel.Core.Providers.Interfaces
{
    public interface IAppRatingProvider
    {
        Task<BaseResponceModel> RateTheApp(RequestRateTheAppModel appMarkModel);
    }
}
