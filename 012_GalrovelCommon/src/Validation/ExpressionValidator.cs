/*
 * Validates a value by compiling and running a C# boolean expression in which $o stands for the
 * current target and $p for the value itself. DoValidate rewrites those tokens into typed casts of
 * an object array's elements. It then collects the assembly locations of both parameter types,
 * their base types and interfaces. FunctionCache returns the compiled function for that text, and
 * the result is compared with Negated. The expression and its extra usings and references come
 * either from the typed constructor or from a configuration attribute collection.
 */
namespace Galrovel.Common.Validation
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Text.RegularExpressions;

    using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
    using Microsoft.Practices.EnterpriseLibrary.Validation;
    using Microsoft.Practices.EnterpriseLibrary.Validation.Validators;

    using Galrovel.Common.Validation.Configuration;

    /// <summary>
    /// Validates an instance using a dynamically compiled expression.
    /// </summary>
    [ConfigurationElementType(typeof(ExpressionValidatorData))]
    public class ExpressionValidator<TParam> : ValueValidator<TParam>
    {
        /// <summary>
        /// Used to replace $o and $p with array indeces.
        /// </summary>
        private static Regex expReplaceRegex = new Regex(@"(?<!\$)\$[a-z]", RegexOptions.Multiline | RegexOptions.ExplicitCapture | RegexOptions.Compiled);

        /// <summary>
        /// The look up values for the characters after the dollar sign.
        /// </summary>
        private static char[] variableLookup = new char[] { 'o', 'p' };

        /// <summary>
        /// The expression used by this class to validate object.
        /// </summary>
        private string expression;

        /// <summary>
        /// The user configured extra references.
        /// </summary>
        private string[] extraReferences;

        /// <summary>
        /// The user configured extra namespaces.
        /// </summary>
        private string[] extraUsings;

        #region Constructors and Destructors

        public ExpressionValidator(string tag, bool negated, string expression, string[] extraUsings, string[] extraReferences)
            :
            base(string.Empty, tag, negated)
        {
            this.Expression = expression;
            this.ExtraReferences = extraReferences;
            this.ExtraUsings = extraUsings;
        }

        /// <summary>
        /// negated is true only when the attribute equals "true" in any letter case; attributes
        /// that are missing leave their fields null.
        /// </summary>
        public ExpressionValidator(NameValueCollection attributes)
            :
        base(string.Empty, string.Empty, attributes.Get("negated") != null
            && attributes.Get("negated").ToLower() == "true")
        {
            string expression = attributes.Get("expression");
            string extraReferences = attributes.Get("extraReferences");
            string extraUsings = attributes.Get("extraUsings");

            if (expression != null) this.Expression = expression;
            // Splits on commas and semicolons and drops empty entries: "a.dll;;b.dll" gives
            // {"a.dll", "b.dll"}.
            if (extraReferences != null) this.ExtraReferences = extraReferences.Trim().Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (extraUsings != null) this.ExtraUsings = extraUsings.Trim().Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
        }
        #endregion

        #region Public Properties

        public string Expression
        {
            get
            {
                return this.expression;
            }

            set
            {
                this.expression = value;
            }
        }

        public string[] ExtraReferences
        {
            get { return this.extraReferences; }
            set { this.extraReferences = value; }
        }

        public string[] ExtraUsings
        {
            get { return this.extraUsings; }
            set { this.extraUsings = value; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the default message template to use when the validator instance has Negated equals <see langword="true"/> during non-tagged validation.
        /// </summary>
        protected override string DefaultNegatedMessageTemplate
        {
            get { return "Expression returned true on object."; }
        }

        /// <summary>
        /// Gets the default message template to use when the validator instance has Negated equals <see langword="false"/> during non-tagged validation.
        /// </summary>
        protected override string DefaultNonNegatedMessageTemplate
        {
            get { return "Expression returned false on object."; }
        }

        #endregion

        #region Public and Protected Methods

        /// <summary>
        /// Performs validation using the dynamically configured Expression
        /// </summary>
        protected override void DoValidate(TParam objectToValidate, object currentTarget, string key, Microsoft.Practices.EnterpriseLibrary.Validation.ValidationResults validationResults)
        {
            // Index 0 is the target and index 1 the validated value, matching the order of
            // variableLookup and of the array passed to the function; a null target is typed as
            // object.
            var parametersTypes = new Type[] { currentTarget == null ? typeof(object) : currentTarget.GetType(), typeof(TParam) };

            string escapedExpression;
            lock (expReplaceRegex)
            {
                // With TParam string, "$p.Length > 0" becomes "((System.String)o[1]).Length > 0";
                // the lookbehind skips a dollar after a dollar, so "$$x" survives the regex and
                // the final replace turns it into "$x".
                escapedExpression = expReplaceRegex.Replace(this.Expression, m =>
                {
                    int index = Array.IndexOf(variableLookup, m.Value[1]);
                    return string.Format("(({0})o[{1}])",
                        GetParameterTypeName(parametersTypes[index]), index);
                }
                    ).Replace("$$", "$");
            }

            List<string> references = new List<string>();
            foreach (var type in parametersTypes)
            {
                var t = type;
                // Walks up the base-type chain, stopping before object, so every assembly that
                // defines part of the type's hierarchy can be referenced by the compiled code.
                while (t != null && !t.Equals(typeof(object)))
                {
                    references.AddUnique(t.Assembly.Location);
                    t = t.BaseType;
                }
            }
            references.AddRangeUnique(parametersTypes.SelectMany(t => t.GetInterfaces(), (t, i) => i.Assembly.Location));

            // Extra references are appended only when at least one reference was collected.
            if (this.ExtraReferences != null && references.Any()) references.AddRangeUnique(this.ExtraReferences);

            // FunctionCache names the parameter "o", which is why the rewritten text reads o[0]
            // and o[1]; a cached function is reused when the trimmed text, usings and references
            // match.
            var function = FunctionCache.GetFunction(escapedExpression,
                typeof(object[]), this.ExtraUsings, references.ToArray());

            try
            {
                // A result equal to Negated is a failure: with Negated false, an expression
                // returning false logs the default or configured message.
                if (function(new object[] { currentTarget, objectToValidate }) == this.Negated)
                    this.LogValidationResult(validationResults, GetMessage(objectToValidate, key), currentTarget, key);
            }
            catch (Exception ex)
            {
                // Only errors raised while running the function are logged here; GetFunction is
                // called before the try.
                this.LogValidationResult(validationResults, "Error executing expression validator:" + ex.ToString(), currentTarget, key);
            }
        }

        /// <summary>
        /// Builds C# source syntax instead of the reflection name, since reflection names generic
        /// types with a backtick and arity.
        /// </summary>
        private string GetParameterTypeName(Type type)
        {
            if (!type.IsGenericType) return type.FullName;
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(type.Namespace);
                sb.Append('.');
                // For List<int>, Name is "List`1", so this appends "List" and the whole result is
                // "System.Collections.Generic.List<System.Int32>".
                sb.Append(type.Name.Substring(0, type.Name.IndexOf('`')));
                sb.Append('<');
                foreach (var t in type.GetGenericArguments())
                {
                    // An open generic parameter adds only its comma, so an open Dictionary<,>
                    // yields "System.Collections.Generic.Dictionary<,>".
                    if (!t.IsGenericParameter) sb.Append(GetParameterTypeName(t));
                    sb.Append(',');
                }
                // Removes the comma left after the last argument; in the open Dictionary case
                // "<,," becomes "<,".
                if (sb[sb.Length - 1] == ',') sb.Remove(sb.Length - 1, 1);
                sb.Append('>');
                return sb.ToString();
            }
        }

        #endregion
    }
}
