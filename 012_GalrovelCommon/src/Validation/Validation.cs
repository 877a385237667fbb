/*
 * Builds and caches Enterprise Library validators for single properties, and copies validation
 * settings trees. GetPropertyValidator gathers validators from up to three sources, chosen by the
 * flags in ValidationSpecificationSource: validator attributes, the validation configuration
 * section and data-annotation attributes. It then combines whatever they return. Each source has
 * its own static cache, keyed by type, property name and ruleset and guarded by a lock on that
 * cache; ResetCaches empties all three so later lookups rebuild. Copier walks settings, type
 * references, rulesets and member references into new objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;

using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ContainerModel;
using Microsoft.Practices.EnterpriseLibrary.Validation;
using Microsoft.Practices.EnterpriseLibrary.Validation.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Validation.Validators;
using Microsoft.Practices.EnterpriseLibrary.Validation.Properties;

namespace Galrovel.Common.Validation
{
    static class Copier
    {

        /// <summary>
        /// Copies each type reference into a new ValidationSettings. The result shares no type,
        /// ruleset or member reference objects with the source, but it does share ValidatorData
        /// objects (see the ValidatorData overload).
        /// </summary>
        public static ValidationSettings MakeCopy(ValidationSettings source)
        {
            ValidationSettings copy = new ValidationSettings();
            foreach (ValidatedTypeReference typeReference in source.Types)
                copy.Types.Add(MakeCopy(typeReference));
            return copy;
        }
        
        public static ValidatedTypeReference MakeCopy(ValidatedTypeReference source)
        {
            ValidatedTypeReference copy = new ValidatedTypeReference();
            copy.AssemblyName = source.AssemblyName;
            copy.DefaultRuleset = source.DefaultRuleset;
            copy.Name = source.Name;
            foreach (ValidationRulesetData rulesetData in source.Rulesets)
                copy.Rulesets.Add(MakeCopy(rulesetData));
            return copy;
        }

        public static ValidationRulesetData MakeCopy(ValidationRulesetData source)
        {
            // Only the name goes through the constructor; fields, methods, properties and the
            // ruleset's own validators are copied member by member.
            ValidationRulesetData copy = new ValidationRulesetData(source.Name);
            CopyCollection<ValidatedFieldReference>(source.Fields, copy.Fields);
            CopyCollection<ValidatedMethodReference>(source.Methods, copy.Methods);
            CopyCollection<ValidatedPropertyReference>(source.Properties, copy.Properties);
            CopyValidators(source.Validators, copy.Validators);
            return copy;
        }

        /// <summary>
        /// Generic over the member kind, so fields, methods and properties share one copy routine.
        /// The new() constraint lets it create the matching empty reference before it copies the
        /// name and validators.
        /// </summary>
        public static TMember MakeCopy<TMember>(TMember sourceMember)
            where TMember : ValidatedMemberReference, new()
        {
            TMember copy = new TMember();
            copy.Name = sourceMember.Name;
            foreach (ValidatorData validator in sourceMember.Validators)
                copy.Validators.Add(MakeCopy(validator));
            return copy;
        }

        /// <summary>
        /// Returns the same instance, so copied member references and rulesets point at the
        /// source's own ValidatorData objects, and a change to one shows in both trees.
        /// </summary>
        public static ValidatorData MakeCopy(ValidatorData source)
        {
            return source;
        }

        private static void CopyCollection<TMember>(NamedElementCollection<TMember> sourceCollection, NamedElementCollection<TMember> targetCollection)
            where TMember : ValidatedMemberReference, new()
        {
            foreach (TMember member in sourceCollection)
                targetCollection.Add(MakeCopy<TMember>(member));
        }

        private static void CopyValidators(ValidatorDataCollection sourceValidators, ValidatorDataCollection targetValidators)
        {
            foreach (ValidatorData validator in sourceValidators)
                targetValidators.Add(MakeCopy(validator));
        }
    }

    static class PropertyValidationFactory
    {
        /// <summary>
        /// Cache key for one property of one type under one ruleset. Equality compares the type by
        /// reference and the property name by string equality, and treats two null rulesets as
        /// equal. A null ruleset and an empty one are distinct keys.
        /// </summary>
        private struct PropertyValidatorCacheKey : IEquatable<PropertyValidatorCacheKey>
        {
            private Type sourceType;
            private string propertyName;
            private string ruleset;

            public PropertyValidatorCacheKey(Type sourceType, string propertyName, string ruleset)
            {
                this.sourceType = sourceType;
                this.propertyName = propertyName;
                this.ruleset = ruleset;
            }

            public override int GetHashCode()
            {
                // XOR of the three hashes, with a null ruleset contributing zero. propertyName is
                // dereferenced here and in Equals, so it must not be null.
                return sourceType.GetHashCode() ^ propertyName.GetHashCode() ^ (ruleset != null ? ruleset.GetHashCode() : 0);
            }

            #region IEquatable<PropertyValidatorCacheKey> Members

            /// <summary>
            /// Implemented explicitly, yet the Dictionary's default comparer still calls it because
            /// the struct implements IEquatable of itself.
            /// </summary>
            bool IEquatable<PropertyValidatorCacheKey>.Equals(PropertyValidatorCacheKey other)
            {
                return this.sourceType == other.sourceType
                       && this.propertyName.Equals(other.propertyName)
                       && (this.ruleset == null ? other.ruleset == null : this.ruleset.Equals(other.ruleset));
            }

            #endregion
        }


        /// <summary>
        /// One cache per specification source, so the same key can hold a different validator in
        /// each. Values may be null, meaning that source had nothing for the property; a cached
        /// null is returned without rebuilding.
        /// </summary>
        static IDictionary<PropertyValidatorCacheKey, Validator> attributeOnlyPropertyValidatorsCache = new Dictionary<PropertyValidatorCacheKey, Validator>();
        static IDictionary<PropertyValidatorCacheKey, Validator> defaultConfigurationOnlyPropertyValidatorsCache = new Dictionary<PropertyValidatorCacheKey, Validator>();
        static IDictionary<PropertyValidatorCacheKey, Validator> validationAttributeOnlyPropertyValidatorsCache = new Dictionary<PropertyValidatorCacheKey, Validator>();

        /// <summary>
        /// Each cache is cleared under its own lock, so a lookup running at the same time sees that
        /// cache either before or after the clear, never half cleared.
        /// </summary>
        public static void ResetCaches()
        {
            lock (PropertyValidationFactory.attributeOnlyPropertyValidatorsCache)
            {
                PropertyValidationFactory.attributeOnlyPropertyValidatorsCache.Clear();
            }

            lock (PropertyValidationFactory.defaultConfigurationOnlyPropertyValidatorsCache)
            {
                PropertyValidationFactory.defaultConfigurationOnlyPropertyValidatorsCache.Clear();
            }

            lock (PropertyValidationFactory.validationAttributeOnlyPropertyValidatorsCache)
            {
                PropertyValidationFactory.validationAttributeOnlyPropertyValidatorsCache.Clear();
            }
        }

        /// <summary>
        /// Creates a validator for a property from a type based on the specified property, and the specified ruleset.
        /// </summary>
        /// <param name="type">The target type for the validator.</param>
        /// <param name="propertyInfo">The property from the type that will be validated.</param>
        /// <param name="ruleset">The name of the ruleset that contains the validation rules to apply. Can be null or empty.</param>
        /// <returns>A validator that can validate the property of the target type.</returns>
        public static Validator GetPropertyValidator(Type type, PropertyInfo propertyInfo, string ruleset, ValidationSpecificationSource validationSpecificationSource, MemberValueAccessBuilder memberValueAccessBuilder)
        {
            return GetPropertyValidator(type, propertyInfo, ruleset, validationSpecificationSource, new MemberAccessValidatorBuilderFactory(memberValueAccessBuilder));
        }

        /// <summary>
        /// Creates a validator for a property from a type based on the specified property, and the specified ruleset.
        /// </summary>
        /// <param name="type">The target type for the validator.</param>
        /// <param name="propertyInfo">The property from the type that will be validated.</param>
        /// <param name="ruleset">The name of the ruleset that contains the validation rules to apply. Can be null or empty.</param>
        /// <returns>A validator that can validate the property of the target type.</returns>
        public static Validator GetPropertyValidator(Type type, PropertyInfo propertyInfo, string ruleset, ValidationSpecificationSource validationSpecificationSource, MemberAccessValidatorBuilderFactory memberAccessValidatorBuilderFactory)
        {
            // These checks run before any source is consulted, so a missing type, a missing
            // property or a write-only property fails even when no source flag is set.
            if (null == type)
            {
                throw new InvalidOperationException(Resources.ExceptionTypeNotFound);
            }

            if (null == propertyInfo)
            {
                throw new InvalidOperationException(Resources.ExceptionPropertyNotFound);
            }

            if (!propertyInfo.CanRead)
            {
                throw new InvalidOperationException(Resources.ExceptionPropertyNotReadable);
            }

            List<Validator> validators = new List<Validator>();
            // Sources are queried in a fixed order: attributes, configuration, data annotations.
            // That is also their order inside any composite built below.
            if (validationSpecificationSource.IsSet(ValidationSpecificationSource.Attributes))
            {
                validators.Add(GetPropertyValidatorFromAttributes(type, propertyInfo, ruleset, memberAccessValidatorBuilderFactory));
            }

            if (validationSpecificationSource.IsSet(ValidationSpecificationSource.Configuration))
            {
                validators.Add(GetPropertyValidatorFromConfiguration(type, propertyInfo, ruleset, memberAccessValidatorBuilderFactory));
            }

            if (validationSpecificationSource.IsSet(ValidationSpecificationSource.DataAnnotations))
            {
                validators.Add(GetPropertyValidatorFromValidationAttributes(type, propertyInfo, ruleset, memberAccessValidatorBuilderFactory));
            }

            // Sources that produced nothing return null and are dropped. For example, with
            // Attributes | Configuration set and no configuration entry for the property, only the
            // attribute validator remains and it is returned as is. Two or three survivors are
            // joined in an AndCompositeValidator so all must pass; if none survive, the result is
            // null.
            Validator[] nonNullValidators = validators.Where(v => !ReferenceEquals(v, null)).ToArray();
            if (nonNullValidators.Length == 1)
                return nonNullValidators[0];
            else if (nonNullValidators.Length > 1)
                return new AndCompositeValidator(nonNullValidators);
            else
                return null;
        }

        public static Validator GetPropertyValidatorFromAttributes(Type type, PropertyInfo propertyInfo, string ruleset, MemberAccessValidatorBuilderFactory memberAccessValidatorBuilderFactory)
        {
            Validator result = null;

            // figure out the cache key we need to use
            PropertyValidatorCacheKey key;
            // The lock covers the build as well as the lookup, so two threads asking for the same
            // key do not both build, and all builds from this source run one at a time.
            lock (PropertyValidationFactory.attributeOnlyPropertyValidatorsCache)
            {
                key = new PropertyValidatorCacheKey(type, propertyInfo.Name, ruleset);
                // if we haven't created a validator for these types already...
                if (!PropertyValidationFactory.attributeOnlyPropertyValidatorsCache.TryGetValue(key, out result))
                {
                    MetadataValidatorBuilder attributeValidatorBuilder
                        = new MetadataValidatorBuilder(
                            memberAccessValidatorBuilderFactory,
                            ValidationFactory.DefaultCompositeValidatorFactory);
                    // Whatever the builder returns is cached, so the next call for this key skips
                    // the attribute scan.
                    result = attributeValidatorBuilder.CreateValidatorForProperty(propertyInfo, ruleset);
                    PropertyValidationFactory.attributeOnlyPropertyValidatorsCache[key] = result;
                }
            }
            return result;
        }

        public static Validator GetPropertyValidatorFromConfiguration(Type type, PropertyInfo propertyInfo, string ruleset, MemberAccessValidatorBuilderFactory memberAccessValidatorBuilderFactory)
        {
            Validator result = null;

            // figure out the cache key we need to use
            PropertyValidatorCacheKey key;
            lock (PropertyValidationFactory.defaultConfigurationOnlyPropertyValidatorsCache)
            {
                key = new PropertyValidatorCacheKey(type, propertyInfo.Name, ruleset);

                // if we haven't created a validator for these types already...
                if (!PropertyValidationFactory.defaultConfigurationOnlyPropertyValidatorsCache.TryGetValue(key, out result))
                {
                    // A combined configuration source is fetched for each build and disposed when
                    // the using block ends, after the validator has been created from it.
                    using (ValidationConfigurationSourceCombiner configurationSourceCombiner = ValidationConfiguration.ValidationConfigurationSource)
                    {

                        ConfigurationValidatorBuilder configValidatorBuilder = ConfigurationValidatorBuilder.FromConfiguration
                            (
                            configurationSourceCombiner,
                            memberAccessValidatorBuilderFactory,
                            ValidationFactory.DefaultCompositeValidatorFactory
                            );

                        ValidatedPropertyReference propertyReference = GetValidatedPropertyReference(type, ruleset, propertyInfo.Name, configurationSourceCombiner);
                        // A missing configuration entry for this type, ruleset or property yields
                        // null. That null is cached like any other result, so the section is not
                        // read again until ResetCaches runs.
                        if (null == propertyReference)
                            result = null;
                        else
                            result = configValidatorBuilder.CreateValidatorForProperty(type, propertyReference);

                        PropertyValidationFactory.defaultConfigurationOnlyPropertyValidatorsCache[key] = result;
                    }
                }
            }
            return result;
        }

        public static Validator GetPropertyValidatorFromValidationAttributes(Type type, PropertyInfo propertyInfo, string ruleset, MemberAccessValidatorBuilderFactory memberAccessValidatorBuilderFactory)
        {
            Validator result = null;

            PropertyValidatorCacheKey key;
            lock (PropertyValidationFactory.validationAttributeOnlyPropertyValidatorsCache)
            {
                key = new PropertyValidatorCacheKey(type, propertyInfo.Name, ruleset);

                // if we haven't created a validator for these types already...
                if (!PropertyValidationFactory.validationAttributeOnlyPropertyValidatorsCache.TryGetValue(key, out result))
                {
                    // CreateValidatorForProperty is looked up by name across public and non-public
                    // instance members, then invoked through reflection with the PropertyInfo as
                    // its only argument.
                    MethodInfo method = typeof(ValidationAttributeValidatorBuilder).GetMethod("CreateValidatorForProperty", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    // Data annotations apply only when no ruleset is named: a null or empty
                    // ruleset builds from them. Any other ruleset gets an AndCompositeValidator
                    // over no validators, which is non-null and so still joins the composite in
                    // GetPropertyValidator.
                    result = string.IsNullOrEmpty(ruleset) ? (Validator)method.Invoke(new ValidationAttributeValidatorBuilder(memberAccessValidatorBuilderFactory, ValidationFactory.DefaultCompositeValidatorFactory), new object[] { propertyInfo }) : new AndCompositeValidator((Validator[])(new Validator[0]));

                    PropertyValidationFactory.validationAttributeOnlyPropertyValidatorsCache[key] = result;
                }
            }
            return result;
        }
        /// <summary>
        /// Returns the validated property reference from the configuration, based on the target type, ruleset and property name.
        /// </summary>
        /// <param name="type">The target type.</param>
        /// <param name="ruleset">The ruleset name. Can be null or empty.</param>
        /// <param name="propertyName">The name of the property in the target type.</param>
        /// <param name="configurationSource">The configuration from where the property is retrieved.</param>
        /// <returns>An validated property configuration instance.</returns>
        private static ValidatedPropertyReference GetValidatedPropertyReference(Type type, string ruleset, string propertyName, IConfigurationSource configurationSource)
        {
            // Walks section, type, ruleset and property in turn, returning null as soon as any
            // level is missing. The type is matched by its FullName, so a nested type must be
            // configured under its '+' form.
            ValidationSettings settings = configurationSource.GetSection(ValidationSettings.SectionName) as ValidationSettings;
            if (null != settings)
            {
                ValidatedTypeReference typeReference = settings.Types.Get(type.FullName);
                if (null != typeReference)
                {
                    // A null or empty ruleset falls back to the type's DefaultRuleset. For
                    // example, ruleset "" with DefaultRuleset "Strict" reads the "Strict" ruleset.
                    ValidationRulesetData rulesetData
                        = string.IsNullOrEmpty(ruleset) ? typeReference.Rulesets.Get(typeReference.DefaultRuleset)
                                                        : typeReference.Rulesets.Get(ruleset);
                    if (null != rulesetData)
                    {
                        return rulesetData.Properties.Get(propertyName);
                    }
                }
            }
            return null;
        }
    }

    static class ValidationSpecificationSourceExtension
    {
        /// <summary>
        /// True only when every bit of value is also set in source. With source = Attributes |
        /// Configuration, IsSet(Configuration) is true and IsSet(DataAnnotations) is false.
        /// </summary>
        public static bool IsSet(this ValidationSpecificationSource source, ValidationSpecificationSource value)
        {
            return value == (source & value);
        }
    }
}
