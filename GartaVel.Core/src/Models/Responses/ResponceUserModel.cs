/*
 * Response model extending the base error fields with the user id, a rate-us popup flag, an in-app
 * message and a cloud key.
 */
using GartaVel.Core.Models.Base;
using Newtonsoft.Json;

namespace GartaVel.Core.Models.Responses
{
    public class ResponceUserModel : BaseResponceModel
    {
        /// <summary>
        /// Maps the JSON key userId.
        /// </summary>
        [JsonProperty("userId")]
        public long UserId { get; set; }

        public bool IsNeedShowRateUsPopup { get; set; }

        public InAppMessageModel InAppMessage { get; set; }

        public string CloudKey { get; set; }
    }

    public class InAppMessageModel
    {
        public string Description { get; set; }
        public string MessageId { get; set; }
    }
}
