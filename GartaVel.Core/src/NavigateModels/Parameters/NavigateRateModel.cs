/*
 * Passes a chosen app rating and its description to the next screen.
 */
using GartaVel.Core.Enums;

namespace GartaVel.Core.NavigateModels.Parameters
{
    public class NavigateRateModel
    {
        public string RatingDescription { get; set; }
        public AppRatingEnum SelectedRating { get; set; }
    }
}
