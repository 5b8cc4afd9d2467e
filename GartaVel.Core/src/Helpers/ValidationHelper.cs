/*
 * Runs DataAnnotations checks: Validate checks a whole object, and ValidateProperty reports
 * whether one named member is free of errors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using GartaVel.Core.Helpers.Interfaces;

namespace GartaVel.Core.Helpers
{
    public class ValidationHelper : IValidationHelper
    {
        public bool Validate(object model, bool validateAllProperties = true)
        {
            var validationContext = new ValidationContext(model);
            var result = new List<ValidationResult>();

            // With validateAllProperties false, only Required attributes are checked.
            return Validator.TryValidateObject(model, validationContext, result, validateAllProperties);
        }

        public bool ValidateProperty(object property, string propertyName, object modelContext)
        {
            // The property value goes into the context's Items under its name. The whole object is
            // still validated, and only errors naming propertyName affect the result.
            var validationContext = new ValidationContext(modelContext, null, new Dictionary<object, object>
            {
                {propertyName, property }
            });

            var result = new List<ValidationResult>();
            var isValid = Validator.TryValidateObject(modelContext, validationContext, result, true);

            // Example: errors that appear only on other members still return true.
            if (result.Any())
                return !result.Any(x => x.MemberNames.Contains(propertyName));

            return true;
        }
    }
}
