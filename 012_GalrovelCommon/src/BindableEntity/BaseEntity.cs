/*
 * Tracks whether an entity, or anything it holds, has changed, and runs validation rules for it.
 * DirtyState combines three sources: the entity's own stored state, its recorded association
 * changes, and the dirty state of any IDirtySupport values held in public properties declared
 * outside this assembly, skipping properties marked Aggregation or IgnoreDirty. ResetState walks
 * the same properties to clear state downward, and GetAssociationChanges builds a read-only
 * snapshot of the dirty children. Property values are read through ProxifiedVersion's getters, and
 * two non-serialized flags stop endless recursion when entities refer to each other in a cycle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Galrovel.Common.Validation;

using Microsoft.Practices.EnterpriseLibrary.Validation.Validators;
using System.Runtime.Serialization.Formatters.Binary;

namespace Galrovel.Common.BindableEntity
{
    /// <summary>
    /// Provides the base class for all Bindable entities.
    /// <para>Any type can be derived from this class and made bindable using <see cref="BaseEntity.WrapAsBindable(BaseEntity)"/> method.</para>
    /// </summary>
    [Serializable]
    public abstract partial class BaseEntity : ProxiableEntity, IProxyDirtySupportIntegrate, IDirtySupport, IValidatable, INotifyPropertyChanged, INotifyPropertyChanging, ICloneable
    {
        private DirtyAssociationCollection _dirtyAssociations;

        /// <summary>
        /// The entity's own state, apart from its children; the setter keeps New from being
        /// overwritten by Modified.
        /// </summary>
        private DirtyState _dirtyState;

        /// <summary>
        /// While true, DirtyState on this instance reports NonDirty, so a cycle such as A holds B
        /// holds A ends instead of recursing forever; it is not serialized, so a deserialized copy
        /// starts false.
        /// </summary>
        [NonSerialized]
        private Boolean _circularDetectionDirtyState;

        [NonSerialized]
        private Boolean _circularDetectionResetState;

        /// <summary>
        /// Protected constructor
        /// </summary>
        protected BaseEntity()
        {
            // Each new instance starts as New and owns an empty collection of association changes.
            DirtyState = DirtyState.New;
            _dirtyAssociations = new DirtyAssociationCollection(this);
        }
        #region IDirtyable Members

        /// <summary>
        /// Indicates the dirty or new state of this instance or its associations
        /// </summary>
        public DirtyState DirtyState
        {
            get
            {
                // Checks go from cheapest to costliest: cycle guard, own state, recorded
                // associations, then a reflective walk of the children.
                if(_circularDetectionDirtyState)
                    return DirtyState.NonDirty;
                else if (_dirtyState != DirtyState.NonDirty)
                    return _dirtyState;
                else if (_dirtyAssociations.Any())
                    return DirtyState.Modified;
                else
                {
                    // The getter is invoked rather than PropertyInfo.GetValue: under Mono, GetValue on a
                    // transparent proxy skips the proxy and reads the proxy object's own memory.
                    var props = this.GetProperties().Select(pi=>new{pi,obj= pi.GetGetMethod(true).Invoke(ProxifiedVersion, null) as IDirtySupport})
                        .Where(a=>a.obj!=null && !a.pi.HasAttribute<AggregationAttribute>() && !a.pi.HasAttribute<IgnoreDirtyAttribute>())
                        .Select(a=>a.obj);

                    // The query above is lazy, so both the getter invocations and the IsDirty
                    // reads run inside this try, while the guard is set.
                    _circularDetectionDirtyState = true;
                    try
                    {
                        if (props.Any(it => it.IsDirty))
                            return DirtyState.Modified;
                    }
                    finally
                    {
                        _circularDetectionDirtyState = false;
                    }

                    return DirtyState.NonDirty;
                }
            }

            private set
            {
                // For example, a New entity that is then edited stays New rather than Modified;
                // only another value, such as NonDirty from ResetState, moves it out of New.
                if (_dirtyState == DirtyState.New && value == DirtyState.Modified)
                    return;

                _dirtyState = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is dirty.
        /// </summary>
        /// <value><c>true</c> if this instance is dirty; otherwise, <c>false</c>.</value>
        public bool IsDirty
        {
            get
            {
                return DirtyState != DirtyState.NonDirty;
            }
        }

        private IEnumerable<PropertyInfo> GetProperties()
        {
            // Properties declared in this assembly are excluded, so BaseEntity's own members such
            // as DirtyState and IsDirty are not walked as children.
            return GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy).Where(pi=>pi.DeclaringType.Assembly != typeof(BaseEntity).Assembly);
        }

        public override string ToString()
        {
            return "{0}[{1}]".F(GetType().Name, DirtyState);
        }

        /// <summary>
        /// Resets the state of current instance and all of other contracts it holds.
        /// </summary>
        public virtual void ResetState()
        {
            ResetState(false);
        }

        public virtual void ResetState(Boolean allHierarchy)
        {
            // Re-entry during the same reset, through a cycle of references, returns at once so
            // each entity is reset only once per call.
            if (_circularDetectionResetState)
                return;

            _circularDetectionResetState = true;
            try
            {
                DirtyState = DirtyState.NonDirty;
                _dirtyAssociations.RemoveAllAssociationChanges();

                // IgnoreDirty properties are never reset; Aggregation properties are reset only
                // when allHierarchy is true.
                foreach (var it in GetProperties()
                    .Select(pi => new { pi, obj = pi.GetGetMethod(true).Invoke(ProxifiedVersion, null) as IDirtySupport })
                    .Where(a => a.obj != null && !a.pi.HasAttribute<IgnoreDirtyAttribute>() && (allHierarchy || !a.pi.HasAttribute<AggregationAttribute>()))
                    .Select(a => a.obj))
                    it.ResetState(allHierarchy);
            }
            finally
            {
                _circularDetectionResetState = false;
            }
        }

        public virtual DirtyAssociationCollection GetAssociationChanges()
        {
            // The result is built for the proxied instance and is given this entity's own
            // association collection.
            var result = new DirtyAssociationCollection((IDirtySupport)ProxifiedVersion, _dirtyAssociations);

            var props = this.GetProperties().Select(pi=>new { pi , obj = pi.GetGetMethod(true).Invoke(ProxifiedVersion, null) as IDirtySupport })
                .Where(a=>a.obj!=null && !a.pi.HasAttribute<AggregationAttribute>() && !a.pi.HasAttribute<IgnoreDirtyAttribute>())
                .Select(a=>new {a.obj,Name= a.pi.Name});
            foreach (var it in props)
            {
                // A list property reports each of its dirty items as ManyToOne; any other value
                // reports itself as OneToOne.
                var asList = it.obj as WrapperIList;
                if (asList == null)
                {
                    if(it.obj.DirtyState!=DirtyState.NonDirty)
                        result.ReportChange(it.Name, it.obj, AssociationChange.None, Cardinality.OneToOne, true);
                }
                else
                    foreach (var m in asList.OfType<IDirtySupport>())
                        if(m.DirtyState!= DirtyState.NonDirty)
                            result.ReportChange(it.Name, m, AssociationChange.None, Cardinality.ManyToOne, true);
            }

            // Callers get a snapshot they cannot alter.
            result.MakeReadOnly();
            return result;
        }
        #endregion

        #region IValidatable Members

        public ValidationResults Validate()
        {
            return Validate(null);
        }

        public virtual ValidationResults Validate(string ruleSet)
        {
            // The validator is looked up by the runtime type, so rules for a derived class apply;
            // Validate() passes a null rule set.
            Microsoft.Practices.EnterpriseLibrary.Validation.Validator validator = ValidationConfiguration.GetValidator(GetType(), ruleSet);
            return new ValidationResults(validator.Validate(this));
        }
        #endregion

        public ValidationResults ValidateProperty(string propertyName)
        {
            return ValidateProperty(propertyName, string.Empty);
        }

        public virtual ValidationResults ValidateProperty(string propertyName, string ruleSet)
        {
            Microsoft.Practices.EnterpriseLibrary.Validation.Validator validator = ValidationConfiguration.GetPropertyValidator(GetType(), propertyName, ruleSet);

            // A property with no validator yields empty results rather than null, so callers can
            // always read the result.
            if (validator == null)
                return new ValidationResults(new Microsoft.Practices.EnterpriseLibrary.Validation.ValidationResults());

            return new ValidationResults(validator.Validate(this));
        }
    }
}
