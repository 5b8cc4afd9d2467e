/*
 * Passes only when the value is an AppRatingEnum other than None; null or a value of another type
 * falls back to None and fails.
 */
using GartaVel.Core.Enums;
using System.ComponentModel.DataAnnotations;

namespace GartaVel.Core.ValidationAttributes
{
    public class RequiredAppRating: ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            var selectedRating = AppRatingEnum.None;

            if (value is AppRatingEnum tempAppRatingType)
            {
                selectedRating = tempAppRatingType;
            }

            return selectedRating != AppRatingEnum.None;
        }
    }
}
