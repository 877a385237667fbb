using System;
using System.Configuration;
using Galrovel.Common.Properties;
using Microsoft.Practices.EnterpriseLibrary.Validation;
using Microsoft.Practices.EnterpriseLibrary.Validation.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.Design;

namespace Galrovel.Common.Validation.Configuration
{
    /// <summary>
    /// Configuration data for ExpressionValidator&lt;&gt;, closed over the target type when the validator is created.
    /// Extra usings and references are separated by commas or semicolons.
    /// </summary>
    [ResourceDisplayName(typeof(Resources), "ExpressionValidatorName")]
    [ResourceDescription(typeof(Resources), "ExpressionValidatorDescription")]
    public class ExpressionValidatorData : ValueValidatorData
    {
        public ExpressionValidatorData()
            : base("Expression Validator", typeof(ExpressionValidator<>))
        { }

        public ExpressionValidatorData(string name)
            : base(name, typeof(ExpressionValidator<>))
        { }

        [ConfigurationProperty("expression")]
        [ResourceDescription(typeof(Resources), "ExpressionDescription")]
        [ResourceDisplayName(typeof(Resources), "ExpressionName")]
        public string Expression
        {
            get { return (string)base["expression"]; }
            set { base["expression"] = value; }
        }

        [ConfigurationProperty("extraUsings")]
        [ResourceDescription(typeof(Resources), "ExtraUsingsDescription")]
        [ResourceDisplayName(typeof(Resources), "ExtraUsingsName")]
        public string ExtraUsings
        {
            get { return (string)base["extraUsings"]; }
            set { base["extraUsings"] = value; }
        }

        [ConfigurationProperty("extraReferences")]
        [ResourceDescription(typeof(Resources), "ExtraReferencesDescription")]
        [ResourceDisplayName(typeof(Resources), "ExtraReferencesName")]
        public string ExtraReferences
        {
            get { return (string)base["extraReferences"]; }
            set { base["extraReferences"] = value; }
        }

        protected override Validator DoCreateValidator(Type targetType)
        {
            Type type = typeof(ExpressionValidator<>).MakeGenericType(targetType);
            var separators = new[] { ',', ';' };
            return (Validator)Activator.CreateInstance(type, Tag, Negated, Expression,
                ExtraUsings.IsEmpty() ? null : ExtraUsings.Split(separators, StringSplitOptions.RemoveEmptyEntries),
                ExtraReferences.IsEmpty() ? null : ExtraReferences.Split(separators, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
