/*
 * Base for entities that pass property-changed and property-changing notifications on to a second
 * instance held in ProxifiedVersion, and that compare by reference after unwrapping the other side
 * through OriginalVersion.
 */
using System.ComponentModel;

namespace Galrovel.Common.BindableEntity
{
    [System.Serializable]
    public abstract class ProxiableEntity : System.MarshalByRefObject
    {
        /// <summary>
        /// NonSerialized, so after deserialization ProxifiedVersion is null until the internal
        /// setter assigns it again.
        /// </summary>
        [System.NonSerialized]
        private ProxiableEntity _proxifiedVersion;
        protected internal ProxiableEntity ProxifiedVersion { get { return _proxifiedVersion; } internal set { _proxifiedVersion = value; } }

        internal bool IsProxified { get { return false; } }

        internal ProxiableEntity OriginalVersion { get { return this; } }

        /// <summary>
        /// Goes through the virtual OnPropertyChanged, so overrides of it also see notifications
        /// forced by name.
        /// </summary>
        public virtual void ForceNotifyProperty(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            ForceNotifyPropertyChanged_X324092384(e);
        }

        protected virtual void OnPropertyChanging(PropertyChangingEventArgs e)
        {
            ForceNotifyPropertyChanging_X324092384(e);
        }

        private void ForceNotifyPropertyChanged_X324092384( PropertyChangedEventArgs e)
        {
            ProxifiedVersion.ForceNotifyPropertyChanged_X324092384(e);
        }

        private void ForceNotifyPropertyChanging_X324092384( PropertyChangingEventArgs e)
        {
            ProxifiedVersion.ForceNotifyPropertyChanging_X324092384(e);
        }

        public override bool Equals(object obj)
        {
            var other = obj as ProxiableEntity;
            if (other == null) return false;
            
            // OriginalVersion returns the instance itself here, so Equals is object reference
            // equality; any argument that is not a ProxiableEntity, null included, gives false.
            other = other.OriginalVersion;
            
            return base.Equals(other);
        }
    }
}
