namespace GartaVel.Core.Helpers.Interfaces
{
    public interface IValidationHelper
    {
        /// <summary>
        /// Returns true only when every checked attribute on the model passes.
        /// </summary>
        bool Validate(object model, bool validateAllProperties = true);

        /// <summary>
        /// Validates a Specific property for a model with vlidation attribute only
        /// </summary>
        /// <param name="property">Property to be validated (object should not be nullable) </param>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="modelContext">An object, value of which should be supplied to the ValidationContext</param>
        bool ValidateProperty(object property, string propertyName, object modelContext);
    }
}
