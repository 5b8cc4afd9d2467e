/*
 * Declares two calls: record when the rate-us popup was last shown, and save the user's app
 * rating.
 */
using System.Threading.Tasks;
using GartaVel.Core.Models.Requests;

namespace GartaVel.Core.Providers.Interfaces
{
    public interface IRateUsProvider
    {
        Task UpdateLastShowRateUsPopup(RequestUpdateLastShowRateUsPopup request);

        Task SaveAppRating(RequestSaveAppRating request);
    }
}
