/*
 * Declares one call that submits a feedback request and returns a base response.
 */
using System.Threading.Tasks;
using GartaVel.Core.Models.Base;
using GartaVel.Core.Models.Requests;
using GartaVel.Core.Models.Responses;

namespace GartaVel.Core.Providers.Interfaces
{
    public interface IFeedbackProvider
    {
        Task<BaseResponceModel> AddFeedback(RequestAddFeedback request);
    }
}
