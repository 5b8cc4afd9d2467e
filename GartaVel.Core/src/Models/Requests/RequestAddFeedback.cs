/*
 * Plain request model holding a feedback entry: user id, feedback type, details and email.
 */
using GartaVel.Core.Enums;

namespace GartaVel.Core.Models.Requests
{
    public class RequestAddFeedback
    {
        public long UserId { get; set; }

        public FeedBackType Type { get; set; }

        public string Details { get; set; }

        public string Email { get; set; }
    }
}
