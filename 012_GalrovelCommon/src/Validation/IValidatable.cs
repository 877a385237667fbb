using Microsoft.Practices.EnterpriseLibrary.Validation;

namespace Galrovel.Common.Validation
{
    /// <summary>
    /// Validates a whole object or one property, with or without a named rule set. Each method
    /// returns a collection of validation errors.
    /// </summary>
    public interface IValidatable
    {
        /// <summary>
        /// Validates the current object
        /// </summary>
        /// <returns>Validation error collection</returns>
        ValidationResults Validate();

        /// <summary>
        /// Validates the current object by specified ruleset
        /// </summary>
        /// <param name="ruleSet">Specified ruleset</param>
        /// <returns>Validation error collection</returns>
        ValidationResults Validate(string ruleSet);

        /// <summary>
        /// Validates specified proeprty
        /// </summary>
        /// <param name="propertyName">Propert name to be validated</param>
        /// <returns>Validation error collection</returns>
        ValidationResults ValidateProperty(string propertyName);

        /// <summary>
        /// Validates specified property by specified ruleset
        /// </summary>
        /// <param name="propertyName">Propert name to be validated</param>
        /// <returns>Validation error collection</returns>
        ValidationResults ValidateProperty(string propertyName, string ruleSet);
    }
}
