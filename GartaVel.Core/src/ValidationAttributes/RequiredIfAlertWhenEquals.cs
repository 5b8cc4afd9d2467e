/*
 * Makes a numeric value required only when another property of the validated object, looked up by
 * name through reflection, holds one of the listed AlertWhenType values. In that case a value of
 * zero fails. If the named property does not exist, validation always fails. A dependent value
 * that is not an AlertWhenType is treated as None.
 */
using GartaVel.Core.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace GartaVel.Core.ValidationAttributes
{
    public class RequiredIfAlertWhenEquals : ValidationAttribute
    {
        private readonly string _propertyName;
        private readonly AlertWhenType[] _propertyValues;

        public RequiredIfAlertWhenEquals(string propertyName, params AlertWhenType[] propertyValues)
        {
            _propertyName = propertyName;
            _propertyValues = propertyValues;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var dependingProperty = validationContext.ObjectType.GetProperty(_propertyName);

            if (dependingProperty == null)
            {
                return new ValidationResult("Something went wrong");
            }

            var dependingPropertyValue = dependingProperty.GetValue(validationContext.ObjectInstance);

            var alertWhenType = AlertWhenType.None;

            if (dependingPropertyValue is AlertWhenType tempType)
            {
                alertWhenType = tempType;
            }

            // An unboxing cast, so the validated member must hold a double; for example, 0.0 fails
            // when the dependent value is listed, while 5.0 passes.
            var alertValue = (double) value;

            if (_propertyValues.Contains(alertWhenType) && alertValue == 0)
            {
                return new ValidationResult("Something went wrong");
            }

            return ValidationResult.Success;
        }
    }
}
