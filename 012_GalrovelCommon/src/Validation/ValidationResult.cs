/*
 * Wraps an Enterprise Library validation result, or builds one from plain values, into a
 * serializable object exposing key, message, tag, target and nested results. The second
 * constructor copies the source's fields and recursively wraps its nested results. The original
 * result and its validator are held only in fields marked NonSerialized, so they come back null
 * after deserialization while the public data survives.
 */
using System.Collections.Generic;
using System.Linq;
using Validator = Microsoft.Practices.EnterpriseLibrary.Validation.Validator;

namespace Galrovel.Common.Validation
{
   
    [System.Serializable]
    public class ValidationResult
    {      

        #region Constructor
        /// <summary>
        /// Sets only these four values; NestedValidationResults, Validator and InternalResult stay
        /// null.
        /// </summary>
        public ValidationResult(string message, object target, string key, string tag)
        {
            Key = key;
            Message = message;
            Tag = tag;
            Target = target;
        }

        /// <summary>
        /// The result must be non-null, because its members are read directly. Nested results are
        /// wrapped depth-first by recursing through this same constructor.
        /// </summary>
        public ValidationResult(Microsoft.Practices.EnterpriseLibrary.Validation.ValidationResult result)
        {
            Key = result.Key;
            Message = result.Message;

            // Stays null, not empty, when the source has no nested results, so callers must check
            // for null. The wrappers are built once and kept in a list.
            if (result.NestedValidationResults != null &&
                result.NestedValidationResults.Any())
                NestedValidationResults =
                    result.NestedValidationResults.Select(p => new ValidationResult(p)).ToList();

            Tag = result.Tag;
            Target = result.Target;
            Validator = result.Validator;

            InternalResult = result;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Keeps the wrapped library object out of serialization, while Target is still serialized
        /// and must therefore be serializable itself.
        /// </summary>
        [System.NonSerialized]
        private Microsoft.Practices.EnterpriseLibrary.Validation.ValidationResult internalResult;

        internal Microsoft.Practices.EnterpriseLibrary.Validation.ValidationResult InternalResult
        {
            get { return internalResult; }
            private set { internalResult = value; }
        }
        
        public string Key
        {
            get;
            private set;
        }

        public string Message
        {
            get;
            private set;
        }

        public IEnumerable<ValidationResult> NestedValidationResults
		{
			get;
			private set;
		}
		
		public string Tag
        {
            get;
            private set;
        }

        public object Target
        {
            get;
            private set;
        }
        
        [System.NonSerialized]
        private Validator validator;

        internal Validator Validator
        {
            get { return validator; }
            private set { validator = value; }
        }       
             
        #endregion

    }
}
