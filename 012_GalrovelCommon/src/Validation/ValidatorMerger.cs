/*
 * Adds validators from a source collection to a target collection by name and rejects any name
 * that already exists in the target. The rejection throws a ConfigurationErrorsException naming
 * both configuration files, the validator's type and name, and the chain of enclosing mergers from
 * the immediate parent up to the type.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Validation.Configuration;

namespace Galrovel.Common.Validation
{
    internal class ValidatorMerger
    {
        private readonly IMerger parent;
        private readonly ValidationSettings settings;

        public ValidatorMerger(ValidationSettings settings, IMerger parent)
        {
            this.parent = parent;
            this.settings = settings;
        }

        public void MergeValidatorsInto(ValidatorDataCollection sourceValidators,
                                        ValidatorDataCollection targetValidators)
        {
            foreach (var sourceValidator in sourceValidators)
            {
                // Validators are matched by name alone, so one present on both sides is a conflict
                // even if its settings are identical.
                var targetValidator = targetValidators.Get(sourceValidator.Name);

                if (targetValidator != null)
                {
                    // The new instance carries the same settings and parent, so its error message
                    // describes the same location.
                    var merger = CreateValidatorMerger();
                    merger.MergeInto(targetValidator);
                }
                else
                {
                    targetValidator = Copier.MakeCopy(sourceValidator);
                    targetValidators.Add(targetValidator);
                }
            }
        }

        /// <summary>
        /// Always throws: a validator named in both collections is never merged field by field.
        /// </summary>
        public void MergeInto(ValidatorData target)
        {
            var parentsInformation = GetValidatorParentsInformation();
            throw new ConfigurationErrorsException(String.Format(CultureInfo.InvariantCulture,
                                                                 "The configuration file {0} contains " +
                                                                 "a {1} with name '{2}' that already is " +
                                                                 "defined in configuration {3}. {4}",
                                                                 settings.ElementInformation.Source,
                                                                 target.Type.Name,
                                                                 target.Name,
                                                                 target.ElementInformation.Source,
                                                                 parentsInformation));
        }

        private string GetValidatorParentsInformation()
        {
            // For a property validator the chain is MemberMerger, RulesetMerger, TypeMerger,
            // giving for example "The validator is defined in property 'Age', ruleset 'Default',
            // type 'Person'."
            var parentStrings = from parent in GetParents()
                                select
                                    String.Format(CultureInfo.InvariantCulture, "{0} '{1}'", parent.TypeName,
                                                  parent.Name);

            return String.Format(CultureInfo.InvariantCulture, "The validator is defined in {0}.",
                                 String.Join(", ", parentStrings.ToArray()));
        }

        private IEnumerable<IMerger> GetParents()
        {
            // Follows Parent links until a null parent, which TypeMerger supplies, ends the chain.
            for (var current = parent; current != null; current = current.Parent)
                yield return current;
        }

        private ValidatorMerger CreateValidatorMerger()
        {
            return new ValidatorMerger(settings, parent);
        }
    }
}
