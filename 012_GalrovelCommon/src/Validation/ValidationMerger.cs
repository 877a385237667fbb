/*
 * Base for the element mergers. It holds the source element, the settings that element was read
 * from and the parent merger, all set once in the constructor. Parent and Name, together with the
 * derived TypeName, let ValidatorMerger describe where a duplicate validator sits, from the
 * innermost merger up to the one with a null parent.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Validation.Configuration;

namespace Galrovel.Common.Validation
{
    internal abstract class ValidationMerger<T> : IMerger where T : NamedConfigurationElement
    {
        private IMerger parent;
        private T sourceElement;
        private ValidationSettings settings;

        protected ValidationMerger(ValidationSettings settings, T sourceElement, IMerger parent)
        {
            SourceSettings = settings;
            Source = sourceElement;
            Parent = parent;
        }

        #region Implementation of IMerger

        public IMerger Parent
        {
            get { return parent; }
            private set { parent = value; }
        }

        public string Name
        {
            get { return Source.Name; }
        }

        #endregion

        protected T Source
        {
            get { return sourceElement; }
            private set { sourceElement = value; }
        }

        protected ValidationSettings SourceSettings
        {
            get { return settings; }
            private set { settings = value; }
        }

        #region Implementation of IMerger

        public abstract string TypeName { get; }

        #endregion
    }
}
