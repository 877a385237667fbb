// Stand-in for Enterprise Library 5 Validation configuration elements: the validation section as read through
// System.Configuration, with only the members that Galrovel.Common calls.
using System;
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Validation.Configuration
{
    public class ValidationSettings : ConfigurationSection
    {
        public const string SectionName = "validation";

        /// <summary>
        /// No element name is set for this collection, so entries are read under the
        /// ConfigurationElementCollection default, add, rather than the type element of the
        /// library's validation section.
        /// </summary>
        [ConfigurationProperty("", IsDefaultCollection = true)]
        public NamedElementCollection<ValidatedTypeReference> Types
        {
            get { return (NamedElementCollection<ValidatedTypeReference>)base[""]; }
        }
    }

    public class ValidatedTypeReference : NamedConfigurationElement
    {
        [ConfigurationProperty("assemblyName")]
        public string AssemblyName
        {
            get { return (string)base["assemblyName"]; }
            set { base["assemblyName"] = value; }
        }

        [ConfigurationProperty("defaultRuleset")]
        public string DefaultRuleset
        {
            get { return (string)base["defaultRuleset"]; }
            set { base["defaultRuleset"] = value; }
        }

        [ConfigurationProperty("", IsDefaultCollection = true)]
        public NamedElementCollection<ValidationRulesetData> Rulesets
        {
            get { return (NamedElementCollection<ValidationRulesetData>)base[""]; }
        }
    }

    public class ValidationRulesetData : NamedConfigurationElement
    {
        public ValidationRulesetData() { }
        public ValidationRulesetData(string name) : base(name) { }

        [ConfigurationProperty("fields")]
        public NamedElementCollection<ValidatedFieldReference> Fields
        {
            get { return (NamedElementCollection<ValidatedFieldReference>)base["fields"]; }
        }

        [ConfigurationProperty("methods")]
        public NamedElementCollection<ValidatedMethodReference> Methods
        {
            get { return (NamedElementCollection<ValidatedMethodReference>)base["methods"]; }
        }

        [ConfigurationProperty("properties")]
        public NamedElementCollection<ValidatedPropertyReference> Properties
        {
            get { return (NamedElementCollection<ValidatedPropertyReference>)base["properties"]; }
        }

        [ConfigurationProperty("", IsDefaultCollection = true)]
        public ValidatorDataCollection Validators
        {
            get { return (ValidatorDataCollection)base[""]; }
        }
    }

    public class ValidatedMemberReference : NamedConfigurationElement
    {
        [ConfigurationProperty("", IsDefaultCollection = true)]
        public ValidatorDataCollection Validators
        {
            get { return (ValidatorDataCollection)base[""]; }
        }
    }

    public class ValidatedFieldReference : ValidatedMemberReference { }
    public class ValidatedMethodReference : ValidatedMemberReference { }
    public class ValidatedPropertyReference : ValidatedMemberReference { }

    public class ValidatorDataCollection : NamedElementCollection<ValidatorData> { }

    /// <summary>A configured validator: its name, its validator type and how it is created for a target type.</summary>
    public class ValidatorData : NamedConfigurationElement
    {
        public ValidatorData() { }

        public ValidatorData(string name, Type type) : base(name)
        {
            Type = type;
        }

        [ConfigurationProperty("type")]
        public string TypeName
        {
            get { return (string)base["type"]; }
            set { base["type"] = value; }
        }

        public Type Type
        {
            get { return string.IsNullOrEmpty(TypeName) ? null : System.Type.GetType(TypeName, true); }
            set { TypeName = value == null ? null : value.AssemblyQualifiedName; }
        }

        [ConfigurationProperty("messageTemplate")]
        public string MessageTemplate
        {
            get { return (string)base["messageTemplate"]; }
            set { base["messageTemplate"] = value; }
        }

        [ConfigurationProperty("tag")]
        public string Tag
        {
            get { return (string)base["tag"]; }
            set { base["tag"] = value; }
        }

        /// <summary>
        /// The Tag read from configuration is not given to the validator here, so it keeps whatever
        /// tag DoCreateValidator set. The library's ValidatorData sets both the tag and the message
        /// template.
        /// </summary>
        public Validator CreateValidator(Type targetType)
        {
            var validator = DoCreateValidator(targetType);
            if (!string.IsNullOrEmpty(MessageTemplate))
                validator.MessageTemplate = MessageTemplate;
            return validator;
        }

        protected virtual Validator DoCreateValidator(Type targetType)
        {
            throw new ConfigurationErrorsException("Validator '" + Name + "' has no way to be created.");
        }
    }

    public class ValueValidatorData : ValidatorData
    {
        public ValueValidatorData() { }
        public ValueValidatorData(string name, Type type) : base(name, type) { }

        [ConfigurationProperty("negated")]
        public bool Negated
        {
            get { return (bool)base["negated"]; }
            set { base["negated"] = value; }
        }
    }
}
