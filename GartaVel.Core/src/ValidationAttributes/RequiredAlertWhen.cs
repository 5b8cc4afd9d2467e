/*
 * Passes only when the value is an AlertWhenType other than None; null or a value of another type
 * is treated as None and fails.
 */
using GartaVel.Core.Enums;
using System.ComponentModel.DataAnnotations;

namespace GartaVel.Core.ValidationAttributes
{
    public class RequiredAlertWhen : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            var selectedAlertWhen = AlertWhenType.None;

            if (value is AlertWhenType tempType)
            {
                selectedAlertWhen = tempType;
            }

            return selectedAlertWhen != AlertWhenType.None;
        }
    }
}
