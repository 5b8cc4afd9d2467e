using System.ComponentModel.DataAnnotations;

namespace GartaVel.Core.ValidationAttributes
{
    public class RequiredImprovementsDescription : ValidationAttribute
    {
        /// <summary>
        /// Fails on null, empty or non-string values; whitespace alone passes.
        /// </summary>
        public override bool IsValid(object value)
        {
            return !string.IsNullOrEmpty(value as string);
        }
    }
}
