/*
 * An Enterprise Library value validator that checks a collection for repeated values, either of
 * the items themselves or of named properties on each item. DoValidate projects every item to one
 * value per listed property, drops values counted as empty, and groups the rest by value. When any
 * group holds more than one item, it adds a single UniqueValidationResult. The validator can be
 * built directly or from configuration attributes, and the ConfigurationElementType attribute ties
 * it to UniqueValidatorData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Validation;
using Microsoft.Practices.EnterpriseLibrary.Validation.Validators;
using System.Collections.Specialized;
using Microsoft.Practices.EnterpriseLibrary.Validation.Configuration;
using Galrovel.Common.Validation.Configuration;
using Galrovel.Common.Validation;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using System.Collections;

namespace Galrovel.Common.Validation
{
    [ConfigurationElementType(typeof(UniqueValidatorData))]
    public class UniqueValidator<TParam> : ValueValidator<TParam> where TParam : IEnumerable
    {
        public UniqueValidator(string tag, bool negated, string[] properties) 
            : this(tag, negated, properties, string.Empty)
        {

        }

        public UniqueValidator(string tag, bool negated, string[] properties, string emptyValue)
            : base(string.Empty, tag, negated)
        {
            this.Properties = properties;
            this.EmptyValue = emptyValue;
        }

        /// <summary>
        /// Reads "negated" case-insensitively, and splits "properties" on commas or semicolons with
        /// empty entries dropped, so "Name;Code," gives Name and Code. It also reads "emptyValue";
        /// each member is left unset when its attribute is absent.
        /// </summary>
        public UniqueValidator(NameValueCollection attributes)
            : base(string.Empty, string.Empty, attributes.Get("negated") != null && attributes.Get("negated").ToLower() == "true")
        {
            string properties = attributes.Get("properties");
            if (properties != null) this.Properties = properties.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);

            string emptyValue = attributes.Get("emptyValue");
            if (emptyValue != null) this.EmptyValue = emptyValue;
        }

        public string[] Properties { get; set; }

        public string EmptyValue { get; set; }

        /// <summary>
        /// Both message templates name the configured properties when any are set and otherwise use
        /// a generic wording.
        /// </summary>
        protected override string DefaultNegatedMessageTemplate
        {
            get
            {
                return (this.Properties != null && this.Properties.Any()) ?
                    "Value is not unique for properties:{0}".F(string.Join(",", this.Properties)) : "Value is not unique.";
            }
        }

        protected override string DefaultNonNegatedMessageTemplate
        {
            get
            {
                return (this.Properties != null && this.Properties.Any()) ?
                    "Value is unique for property:{0}".F(string.Join(",", this.Properties)) : "Value is unique.";
            }
        }

        /// <summary>
        /// A null value always counts as empty. Otherwise a value counts as empty only if it
        /// matches EmptyValue by ToString; for example, with EmptyValue "0" the integer 0 is
        /// skipped.
        /// </summary>
        private bool IsEmptyValue(object propVal)
        {
            return propVal == null || ((!EmptyValue.IsEmpty()) && propVal.ToString() == EmptyValue);
        }

        protected override void DoValidate(TParam objectToValidate, object currentTarget, string key, Microsoft.Practices.EnterpriseLibrary.Validation.ValidationResults validationResults)
        {
            // With no Properties, a single empty name stands for the item itself. Otherwise each
            // item yields one entry per property, read by reflection, so items A and B with Code 5
            // each give an entry with value 5. Values of different properties share one pool.
            var objectsWithPropertyValues = (from obj in objectToValidate.Cast<object>()
                                            let properties = this.Properties == null || !this.Properties.Any() ? new[] { string.Empty } : this.Properties
                                            from prop in properties
                                            let propVal = prop == string.Empty ? obj : obj.GetType().GetProperty(prop).GetValue(obj, null)
                                            select new
                                            {
                                                Properties = properties,
                                                Object = obj,
                                                PropertyValue = propVal
                                            })
                                .Where(t => !IsEmptyValue(t.PropertyValue));

            // Grouping relies on each value's Equals and GetHashCode. ToList runs the whole
            // deferred query, including the reflection reads, once at this point.
            var duplicateValues = (from t in objectsWithPropertyValues
                                   group t by t.PropertyValue into g
                                   where g.Count() > 1
                                   select new
                                   {
                                       NonUniqueObjects = g.Select(x => x.Object).ToArray()
                                   })
                                   .ToList();

            if (duplicateValues.Any())
            {
                string message = "";

                foreach (var x in duplicateValues)
                {
                    message = Properties != null && Properties.Any()
                        ? "Value ({0}) for [{1}] is not unique.".F(x.NonUniqueObjects[0], string.Join(",", Properties))
                        : "Value ({0}) is not unique.".F(x.NonUniqueObjects[0]);
                }

                // One result is added per call. Its NonUniqueObjects are the items of the first
                // duplicate group, and its Properties echo the validator's list.
                validationResults.AddResult(new UniqueValidationResult(message,
                   currentTarget,
                   key,
                   Tag,
                   this) { NonUniqueObjects = duplicateValues[0].NonUniqueObjects, Properties = Properties });
            }
        }
    }
}
