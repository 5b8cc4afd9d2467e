/*
 * Plain request model pairing a user id and rating enum value with free-text features,
 * improvements and email fields.
 */
using GartaVel.Core.Enums;

namespace GartaVel.Core.Models.Requests
{
    public class RequestSaveAppRating
    {
        public long UserId { get; set; }

        public AppRatingEnum AppRating { get; set; }

        public string Features { get; set; }

        public string Improvements { get; set; }

        public string Email { get; set; }
    }
}
