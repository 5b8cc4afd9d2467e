using GartaVel.Core.Enums;

namespace GartaVel.Core.Models.Requests
{
    //Request model for rating the app 
    public class RequestRateTheAppModel
    {
        //User id
        public long UserId { get; set; }

        //User rating
        public AppRatingEnum AppRating { get; set; }
    }
}
