/*
 * Configuration element for a UniqueValidator. It stores a delimited list of property names and an
 * empty-value string. When a validator is requested, it closes the open generic UniqueValidator<>
 * over the validated member's type and builds it by reflection. The target type must implement
 * IEnumerable, or creation fails with InvalidOperationException.
 */
#region

using System;
using System.Collections;
using System.Configuration;
using System.Windows.Forms;
using System.Reflection;
using System.Collections.Generic;
using Galrovel.Common.Properties;
using Microsoft.Practices.EnterpriseLibrary.Validation;
using Microsoft.Practices.EnterpriseLibrary.Validation.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.Design;

#endregion

namespace Galrovel.Common.Validation.Configuration
{
    [ResourceDescription(typeof(Resources), "UniqueValidatorDescription")]
    [ResourceDisplayName(typeof(Resources), "UniqueValidatorName")]
    public class UniqueValidatorData : ValueValidatorData
    {
        #region Constructor

        public UniqueValidatorData()
            : base("Unique Validator", typeof(UniqueValidator<>))
        { }

        public UniqueValidatorData(string name)
            : base(name, typeof(UniqueValidator<>))
        { }

        #endregion

        #region Properties

        [ConfigurationProperty("properties")]
        [ResourceDescription(typeof(Resources), "PropertiesDescription")]
        [ResourceDisplayName(typeof(Resources), "PropertiesName")]
        public string Properties
        {
            get { return base["properties"].ToString(); }
            set { base["properties"] = value; }
        }

        [ConfigurationProperty("emptyValue")]
        [ResourceDescription(typeof(Resources), "EmptyValueDescription")]
        [ResourceDisplayName(typeof(Resources), "EmptyValueName")]
        public string EmptyValue
        {
            get { return base["emptyValue"].ToString(); }
            set { base["emptyValue"] = value; }
        }

        #endregion

        protected override Validator DoCreateValidator(Type targetType)
        {
            if (!typeof(IEnumerable).IsAssignableFrom(targetType))
                throw new InvalidOperationException(
                    "UniqueValidator cannot be applied to this property of type:" + targetType.ToString());

            // For example, a List<Order> member yields UniqueValidator<List<Order>>.
            Type type = typeof(UniqueValidator<>).MakeGenericType(new Type[] { targetType });
            // Commas and semicolons both separate names, and empty entries are dropped, but spaces
            // are kept: "Id, Code;;Name" gives "Id", " Code" and "Name".
            var properties = Properties.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            // Arguments go in by position as tag, negated flag, name array and empty value, so the
            // closed type needs a constructor that takes them in that order.
            return (Validator)Activator.CreateInstance(type, new object[] { this.Tag, this.Negated, properties, EmptyValue });
        }
    }
}
