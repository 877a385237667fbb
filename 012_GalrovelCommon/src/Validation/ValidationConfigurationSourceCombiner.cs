/*
 * Presents several configuration sources as one IConfigurationSource whose validation settings
 * section is folded together from every source that has one, while other sections come from the
 * system configuration. The constructors and CombineAnother fold ValidationSettings pairwise with
 * CombineSettings into one stored section, and each later call folds its new sections together
 * with the stored one.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Validation.Configuration;

namespace Galrovel.Common.Validation
{
    public class ValidationConfigurationSourceCombiner : IConfigurationSource
    {
        /// <summary>
        /// Answers every section request except validation settings, even when the caller supplied
        /// its own SystemConfigurationSource.
        /// </summary>
        private SystemConfigurationSource _systemConfigurationSource = new SystemConfigurationSource();
        /// <summary>
        /// Stays null until some source yields a validation section, so GetSection returns null for
        /// that section until then.
        /// </summary>
        private ValidationSettings combinedSettings;

        public ValidationConfigurationSourceCombiner()
            : this(Enumerable.Empty<IConfigurationSource>()) {}

        public ValidationConfigurationSourceCombiner(params IConfigurationSource[] sources)
            : this((IEnumerable<IConfigurationSource>) sources) {}

        public ValidationConfigurationSourceCombiner(IEnumerable<IConfigurationSource> sources)
        {

            if (!sources.Any(s => s is SystemConfigurationSource))
                sources = sources.Append(_systemConfigurationSource);

            CombineAnother(sources);
        }

        public void CombineAnother(params IConfigurationSource[] sources)
        {
            CombineAnother((IEnumerable<IConfigurationSource>) sources);
        }

        public void CombineAnother(IEnumerable<IConfigurationSource> sources)
        {
            // The query is deferred, so GetSection runs on each source once for Any and again for
            // Aggregate.
            var newSettings = sources
                .Select(source => new
                                      {
                                          source,
                                          vlSec = source.GetSection(ValidationSettings.SectionName) as
                                                  ValidationSettings
                                      })
                .Where(a => a.vlSec != null)
                .Select(a => a.vlSec);

            // Returning here keeps the earlier combined section and keeps Aggregate from throwing
            // on an empty sequence.
            if (!newSettings.Any())
                return;

            // The stored section is folded last: for new sections A and B and stored C, the result
            // is CombineSettings(CombineSettings(A, B), C).
            if (combinedSettings != null)
                newSettings = newSettings.Append(combinedSettings);

            combinedSettings = newSettings
                .Aggregate(CombineSettings);
        }

        public ConfigurationSection GetSection(string sectionName)
        {
            return sectionName == ValidationSettings.SectionName
                   ? combinedSettings as ConfigurationSection
                   : _systemConfigurationSource.GetSection(sectionName);
        }

        private static ValidationSettings CombineSettings(ValidationSettings left, ValidationSettings right)
        {
            // Right is merged into what Copier.MakeCopy returns for left, not into left itself.
            var result = Copier.MakeCopy(left);
            new ValidationSettingsMerger(right).MergeInto(result);
            return result;
        }

        #region IConfigurationSource Members

        /// <summary>
        /// Adding, removing and change handlers have no effect, so the validation section changes
        /// only through CombineAnother.
        /// </summary>
        public void Add(string sectionName, ConfigurationSection configurationSection)
        {}

        public void AddSectionChangeHandler(string sectionName, ConfigurationChangedEventHandler handler)
        {}

        public void Remove(string sectionName)
        {}

        public void RemoveSectionChangeHandler(string sectionName, ConfigurationChangedEventHandler handler)
        {}

        public event EventHandler<ConfigurationSourceChangedEventArgs> SourceChanged;

        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {}

        #endregion
    }
}
