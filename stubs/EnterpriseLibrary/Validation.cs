// Stand-in for Enterprise Library 5 Validation: only the types and members that Galrovel.Common calls, written from
// those callers. Validators are built from the attributes on a type's properties and from the validation section of
// the configuration source that EnterpriseLibraryContainer was configured with; their results are collected.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Validation.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Validation.Validators;

namespace Microsoft.Practices.EnterpriseLibrary.Validation
{
    [Flags]
    public enum ValidationSpecificationSource
    {
        Attributes = 1,
        Configuration = 2,
        DataAnnotations = 4,
        All = Attributes | Configuration | DataAnnotations
    }

    [Serializable]
    public class ValidationResult
    {
        public ValidationResult(string message, object target, string key, string tag, Validator validator)
            : this(message, target, key, tag, validator, new ValidationResult[0]) { }

        public ValidationResult(string message, object target, string key, string tag, Validator validator,
            IEnumerable<ValidationResult> nestedValidationResults)
        {
            Message = message;
            Target = target;
            Key = key;
            Tag = tag;
            Validator = validator;
            NestedValidationResults = nestedValidationResults;
        }

        public string Key { get; private set; }
        public string Message { get; private set; }
        public string Tag { get; private set; }
        public object Target { get; private set; }
        public Validator Validator { get; private set; }
        public IEnumerable<ValidationResult> NestedValidationResults { get; private set; }
    }

    [Serializable]
    public class ValidationResults : IEnumerable<ValidationResult>
    {
        private readonly List<ValidationResult> results = new List<ValidationResult>();

        public void AddResult(ValidationResult validationResult) { results.Add(validationResult); }
        public void AddAllResults(IEnumerable<ValidationResult> sourceValidationResults) { results.AddRange(sourceValidationResults); }
        public bool IsValid { get { return results.Count == 0; } }
        public IEnumerator<ValidationResult> GetEnumerator() { return results.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public abstract class Validator
    {
        private string messageTemplate;

        protected Validator(string messageTemplate, string tag)
        {
            this.messageTemplate = messageTemplate;
            Tag = tag;
        }

        public string Tag { get; set; }

        /// <summary>An empty template gives the validator's default one.</summary>
        public string MessageTemplate
        {
            get { return string.IsNullOrEmpty(messageTemplate) ? DefaultMessageTemplate : messageTemplate; }
            set { messageTemplate = value; }
        }

        protected abstract string DefaultMessageTemplate { get; }

        public ValidationResults Validate(object target)
        {
            var results = new ValidationResults();
            DoValidate(target, target, null, results);
            return results;
        }

        public abstract void DoValidate(object objectToValidate, object currentTarget, string key, ValidationResults validationResults);

        protected internal virtual string GetMessage(object objectToValidate, string key)
        {
            return string.Format(CultureInfo.CurrentCulture, MessageTemplate, objectToValidate, key, Tag);
        }

        protected void LogValidationResult(ValidationResults validationResults, string message, object target, string key)
        {
            validationResults.AddResult(new ValidationResult(message, target, key, Tag, this));
        }
    }

    /// <summary>A validator for values of type T; other values fail.</summary>
    public abstract class Validator<T> : Validator
    {
        protected Validator(string messageTemplate, string tag) : base(messageTemplate, tag) { }

        public override void DoValidate(object objectToValidate, object currentTarget, string key, ValidationResults validationResults)
        {
            if (objectToValidate == null || objectToValidate is T)
                DoValidate((T)objectToValidate, currentTarget, key, validationResults);
            else
                LogValidationResult(validationResults,
                    string.Format(CultureInfo.CurrentCulture, "Value of type {0} is not a {1}.", objectToValidate.GetType(), typeof(T)),
                    currentTarget, key);
        }

        protected abstract void DoValidate(T objectToValidate, object currentTarget, string key, ValidationResults validationResults);
    }

    /// <summary>Reads a member's value from the object under validation.</summary>
    public abstract class MemberValueAccessBuilder
    {
        public abstract Func<object, object> GetPropertyValueAccess(PropertyInfo propertyInfo);
    }

    public class ReflectionMemberValueAccessBuilder : MemberValueAccessBuilder
    {
        public override Func<object, object> GetPropertyValueAccess(PropertyInfo propertyInfo)
        {
            return o => propertyInfo.GetValue(o, null);
        }
    }

    /// <summary>Wraps a value validator so that it validates one property of the target.</summary>
    public class MemberAccessValidatorBuilderFactory
    {
        private readonly MemberValueAccessBuilder valueAccessBuilder;

        public MemberAccessValidatorBuilderFactory() : this(new ReflectionMemberValueAccessBuilder()) { }

        public MemberAccessValidatorBuilderFactory(MemberValueAccessBuilder memberValueAccessBuilder)
        {
            valueAccessBuilder = memberValueAccessBuilder;
        }

        public Validator CreatePropertyValidator(PropertyInfo propertyInfo, IEnumerable<Validator> valueValidators)
        {
            var inner = valueValidators.ToArray();
            if (inner.Length == 0)
                return null;
            return new ValueAccessValidator(propertyInfo.Name, valueAccessBuilder.GetPropertyValueAccess(propertyInfo),
                inner.Length == 1 ? inner[0] : new AndCompositeValidator(inner));
        }

        private class ValueAccessValidator : Validator
        {
            private readonly string key;
            private readonly Func<object, object> access;
            private readonly Validator valueValidator;

            public ValueAccessValidator(string key, Func<object, object> access, Validator valueValidator) : base(null, null)
            {
                this.key = key;
                this.access = access;
                this.valueValidator = valueValidator;
            }

            protected override string DefaultMessageTemplate { get { return null; } }

            public override void DoValidate(object objectToValidate, object currentTarget, string key, ValidationResults validationResults)
            {
                if (objectToValidate == null)
                    return;
                valueValidator.DoValidate(access(objectToValidate), objectToValidate, this.key, validationResults);
            }
        }
    }

    /// <summary>Builds the validator of a type and ruleset: attributes, then the configured validation section.</summary>
    public class ValidatorFactory
    {
        /// <summary>
        /// Only attributes and the configuration section are read here, never DataAnnotations
        /// attributes, even though ValidationAttributeValidatorBuilder exists. The library's
        /// default factory combines all three sources.
        /// </summary>
        public Validator CreateValidator(Type targetType, string ruleset)
        {
            var memberFactory = new MemberAccessValidatorBuilderFactory();
            var fromAttributes = new MetadataValidatorBuilder(memberFactory, this);
            // Only public readable instance properties without index parameters are looked at. The
            // library also builds validators for public fields, for parameterless methods and for
            // validators placed on the type itself.
            var validators = targetType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .Select(p => fromAttributes.CreateValidatorForProperty(p, ruleset))
                .ToList();

            var source = EnterpriseLibraryContainer.Current == null ? null
                : EnterpriseLibraryContainer.Current.GetInstance(typeof(IConfigurationSource)) as IConfigurationSource;
            if (source != null)
                validators.Add(ConfigurationValidatorBuilder.FromConfiguration(source, memberFactory, this)
                    .CreateValidator(targetType, ruleset));

            return new AndCompositeValidator(validators.Where(v => v != null).ToArray());
        }
    }

    public static class ValidationFactory
    {
        private static readonly ValidatorFactory defaultFactory = new ValidatorFactory();

        public static ValidatorFactory DefaultCompositeValidatorFactory { get { return defaultFactory; } }

        public static Validator CreateValidator(Type targetType) { return CreateValidator(targetType, string.Empty); }

        public static Validator CreateValidator(Type targetType, string ruleset)
        {
            return defaultFactory.CreateValidator(targetType, ruleset);
        }
    }

    /// <summary>Validators from the ValueValidatorAttributes of a property that belong to a ruleset.</summary>
    public class MetadataValidatorBuilder
    {
        private readonly MemberAccessValidatorBuilderFactory memberAccessValidatorFactory;

        public MetadataValidatorBuilder(MemberAccessValidatorBuilderFactory memberAccessValidatorFactory, ValidatorFactory validatorFactory)
        {
            this.memberAccessValidatorFactory = memberAccessValidatorFactory;
        }

        public Validator CreateValidatorForProperty(PropertyInfo propertyInfo, string ruleset)
        {
            var validators = propertyInfo.GetCustomAttributes(typeof(ValueValidatorAttribute), true)
                .Cast<ValueValidatorAttribute>()
                .Where(a => (a.Ruleset ?? string.Empty) == (ruleset ?? string.Empty))
                .Select(a => a.CreateValidator(propertyInfo.PropertyType));
            return memberAccessValidatorFactory.CreatePropertyValidator(propertyInfo, validators);
        }
    }

    /// <summary>Validators from the validation section of a configuration source.</summary>
    public class ConfigurationValidatorBuilder
    {
        private readonly ValidationSettings settings;
        private readonly MemberAccessValidatorBuilderFactory memberAccessValidatorFactory;

        public ConfigurationValidatorBuilder(ValidationSettings settings, MemberAccessValidatorBuilderFactory memberAccessValidatorFactory,
            ValidatorFactory validatorFactory)
        {
            this.settings = settings;
            this.memberAccessValidatorFactory = memberAccessValidatorFactory;
        }

        public static ConfigurationValidatorBuilder FromConfiguration(IConfigurationSource configurationSource,
            MemberAccessValidatorBuilderFactory memberAccessValidatorFactory, ValidatorFactory validatorFactory)
        {
            return new ConfigurationValidatorBuilder(configurationSource.GetSection(ValidationSettings.SectionName) as ValidationSettings,
                memberAccessValidatorFactory, validatorFactory);
        }

        /// <summary>An empty ruleset means the type's default ruleset.</summary>
        public Validator CreateValidator(Type type, string ruleset)
        {
            var typeReference = settings == null ? null : settings.Types.Get(type.FullName);
            if (typeReference == null)
                return null;
            var rulesetData = typeReference.Rulesets.Get(string.IsNullOrEmpty(ruleset) ? typeReference.DefaultRuleset ?? string.Empty : ruleset);
            if (rulesetData == null)
                return null;
            // Only the ruleset's Properties collection is used here. Its Fields, Methods and
            // type-level Validators, which the library reads, are ignored, and a configured
            // property that the type lacks is skipped.
            var validators = rulesetData.Properties
                .Select(p => new { p, pi = type.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance) })
                .Where(a => a.pi != null)
                .Select(a => CreateValidatorForProperty(type, a.p))
                .Where(v => v != null)
                .ToArray();
            return validators.Length == 0 ? null : new AndCompositeValidator(validators);
        }

        public Validator CreateValidatorForProperty(Type type, ValidatedPropertyReference propertyReference)
        {
            var propertyInfo = type.GetProperty(propertyReference.Name, BindingFlags.Public | BindingFlags.Instance);
            return memberAccessValidatorFactory.CreatePropertyValidator(propertyInfo,
                propertyReference.Validators.Select(d => d.CreateValidator(propertyInfo.PropertyType)));
        }
    }

    /// <summary>Validators from the System.ComponentModel.DataAnnotations attributes of a property.</summary>
    public class ValidationAttributeValidatorBuilder
    {
        private readonly MemberAccessValidatorBuilderFactory memberAccessValidatorFactory;

        public ValidationAttributeValidatorBuilder(MemberAccessValidatorBuilderFactory memberAccessValidatorFactory, ValidatorFactory validatorFactory)
        {
            this.memberAccessValidatorFactory = memberAccessValidatorFactory;
        }

        internal Validator CreateValidatorForProperty(PropertyInfo propertyInfo)
        {
            return memberAccessValidatorFactory.CreatePropertyValidator(propertyInfo,
                propertyInfo.GetCustomAttributes(typeof(System.ComponentModel.DataAnnotations.ValidationAttribute), true)
                    .Cast<System.ComponentModel.DataAnnotations.ValidationAttribute>()
                    .Select(a => (Validator)new DataAnnotationValidator(a, propertyInfo.Name)));
        }

        private class DataAnnotationValidator : Validator
        {
            private readonly System.ComponentModel.DataAnnotations.ValidationAttribute attribute;
            private readonly string name;

            public DataAnnotationValidator(System.ComponentModel.DataAnnotations.ValidationAttribute attribute, string name) : base(null, null)
            {
                this.attribute = attribute;
                this.name = name;
            }

            protected override string DefaultMessageTemplate { get { return null; } }

            public override void DoValidate(object objectToValidate, object currentTarget, string key, ValidationResults validationResults)
            {
                if (!attribute.IsValid(objectToValidate))
                    LogValidationResult(validationResults, attribute.FormatErrorMessage(name), currentTarget, key);
            }
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Validation.Properties
{
    public static class Resources
    {
        public static string ExceptionTypeNotFound { get { return "The type could not be found."; } }
        public static string ExceptionPropertyNotFound { get { return "The property could not be found."; } }
        public static string ExceptionPropertyNotReadable { get { return "The property is not readable."; } }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Validation.Validators
{
    public abstract class ValueValidator<T> : Validator<T>
    {
        protected ValueValidator(string messageTemplate, string tag, bool negated) : base(messageTemplate, tag)
        {
            Negated = negated;
        }

        public bool Negated { get; private set; }

        protected override string DefaultMessageTemplate
        {
            get { return Negated ? DefaultNegatedMessageTemplate : DefaultNonNegatedMessageTemplate; }
        }

        protected abstract string DefaultNegatedMessageTemplate { get; }
        protected abstract string DefaultNonNegatedMessageTemplate { get; }
    }

    /// <summary>Runs every validator and collects all their results.</summary>
    public class AndCompositeValidator : Validator
    {
        private readonly Validator[] validators;

        public AndCompositeValidator(params Validator[] validators) : base(null, null)
        {
            this.validators = validators;
        }

        protected override string DefaultMessageTemplate { get { return null; } }

        public override void DoValidate(object objectToValidate, object currentTarget, string key, ValidationResults validationResults)
        {
            foreach (var validator in validators)
                validator.DoValidate(objectToValidate, currentTarget, key, validationResults);
        }
    }

    /// <summary>Puts a validator on a property; it belongs to the ruleset named by Ruleset (empty: the default one).</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public abstract class ValueValidatorAttribute : Attribute
    {
        public string Ruleset { get; set; }
        public string MessageTemplate { get; set; }
        public string Tag { get; set; }
        public bool Negated { get; set; }

        /// <summary>
        /// Tag is not passed to the created validator here. The library's attribute sets the
        /// validator's tag as well as its message template.
        /// </summary>
        public Validator CreateValidator(Type targetType)
        {
            var validator = DoCreateValidator(targetType);
            if (!string.IsNullOrEmpty(MessageTemplate))
                validator.MessageTemplate = MessageTemplate;
            return validator;
        }

        protected abstract Validator DoCreateValidator(Type targetType);
    }
}
