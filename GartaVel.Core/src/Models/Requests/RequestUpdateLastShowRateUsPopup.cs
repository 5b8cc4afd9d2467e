/*
 * Request model whose only field is the user id it targets.
 */
namespace GartaVel.Core.Models.Requests
{
    public class RequestUpdateLastShowRateUsPopup
    {
        public long UserId { get; set; }
    }
}
