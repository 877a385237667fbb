/*
 * Attribute that builds a UniqueValidator closed over the property's own type, passing it the
 * parsed list of property names and the empty value.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Validation;
using Microsoft.Practices.EnterpriseLibrary.Validation.Validators;

namespace Galrovel.Common.Validation
{
    public class UniqueValidatorAttribute : ValueValidatorAttribute
    {
        public string Properties { get; set; }
        public string EmptyValue { get; set; }

        /// <summary>
        /// Throws for types that do not implement IEnumerable. The generic argument is the
        /// collection type itself, not its element type.
        /// </summary>
        protected override Validator DoCreateValidator(Type targetType)
        {
            // The property type must be enumerable, otherwise the attribute cannot be used on it.
            if (!typeof(System.Collections.IEnumerable).IsAssignableFrom(targetType))
                throw new InvalidOperationException("UniqueValidator cannot be applied to this property of type:" + targetType.ToString());
            var genericValidatorType = typeof(UniqueValidator<>).MakeGenericType(targetType);
            // Without Properties the items themselves are compared.
            string[] properties = (this.Properties ?? string.Empty).Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            // Arguments go in order: tag, negation flag, property names, empty value.
            return (Validator)Activator.CreateInstance(genericValidatorType, new object[] { base.Tag, this.Negated, properties, this.EmptyValue });
        }
    }
}
