/*
 * Passes only when the value is a FeedBackType other than None; null or a value of another type is
 * treated as None and fails.
 */
using GartaVel.Core.Enums;
using System.ComponentModel.DataAnnotations;

namespace GartaVel.Core.ValidationAttributes
{
    public class RequiredFeedBackType : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            var selectedFeedBackType = FeedBackType.None;

            if (value is FeedBackType tempType)
            {
                selectedFeedBackType = tempType;
            }

            return selectedFeedBackType != FeedBackType.None;
        }
    }
}
