/*
 * An Enterprise Library validation result that also carries the collection items found to share a
 * value and the property names that were compared; UniqueValidator fills both through an object
 * initializer when it reports duplicates.
 */
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Validation;

namespace Galrovel.Common.Validation
{
    public class UniqueValidationResult : Microsoft.Practices.EnterpriseLibrary.Validation.ValidationResult
    {
        public UniqueValidationResult(string message, object target, string key, string tag,Validator validator) 
            : base(message, target, key, tag, validator)
        {

        }

        public UniqueValidationResult(string message, object target, string key, string tag, Validator validator, IEnumerable<Microsoft.Practices.EnterpriseLibrary.Validation.ValidationResult> nestedValidationResults) 
            : base(message, target, key, tag, validator, nestedValidationResults)
        {

        }

        public object[] NonUniqueObjects { get; set; }

        public string[] Properties { get; set; }
    }
}
