/*
 * Intercepts method calls made through a transparent remoting proxy around a ProxiableEntity and
 * forwards them to the wrapped entity. Along the way it adds change notification,
 * dirty-association reporting, list wrapping and keyed edit snapshots. Invoke is the single entry
 * point. Notification, editing and binding-list interface calls run on this proxy itself. Property
 * setters are bracketed by PropertyChanging and PropertyChanged plus dirty reports, two specially
 * named methods raise events directly, and every other call goes through CallMethod, which
 * replaces IList results with cached wrappers. State shared across calls is the current entity
 * _obj (swapped by CancelEdit), the snapshot table and the per-property wrapper cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Reflection.Emit;
using System.Diagnostics;

namespace   Galrovel.Common.BindableEntity
{
    /// <summary>
    /// In the debugger the proxy is shown through RealProxyViewer, which exposes the real entity
    /// behind it.
    /// </summary>
    [DebuggerTypeProxy(typeof(ProxifierRealProxy.RealProxyViewer))]
    internal class ProxifierRealProxy : RealProxy, IRemotingTypeInfo, IEditableObject, System.ComponentModel.IEditableObject, IBindingList, INotifyPropertyChanged, INotifyPropertyChanging
    {
        /// <summary>
        /// Edit snapshots by key; each value is a clone taken by BeginEdit and becomes the live
        /// entity again if that key is cancelled.
        /// </summary>
        System.Collections.Generic.Dictionary<string, ProxiableEntity> _snapshots = new Dictionary<string, ProxiableEntity>();
        /// <summary>
        /// The real entity that forwarded calls run on; CancelEdit replaces it with a snapshot
        /// clone.
        /// </summary>
        private ProxiableEntity _obj;
        /// <summary>
        /// Types CanCastTo accepts, fixed at construction.
        /// </summary>
        private readonly Type[] _castableTypes;
        /// <summary>
        /// One key per process for the parameterless BeginEdit, CancelEdit and EndEdit, so they
        /// share a single snapshot slot kept apart from caller-chosen keys.
        /// </summary>
        private readonly static string _randomKeyForDefaultSnapshot = Guid.NewGuid().ToString();
        /// <summary>
        /// One wrapper per list property, so repeated getter calls hand back the same wrapper
        /// object.
        /// </summary>
        Dictionary<PropertyInfo, WrapperIList> _wrapperCache = new Dictionary<PropertyInfo, WrapperIList>();

        public ProxifierRealProxy(Type t, ProxiableEntity obj)
            : base(t)
        {
            _obj = obj;

            // IEditableObject is advertised only for ICloneable entities because BeginEdit
            // snapshots by cloning.
            var castableTypesList = new List<Type>{typeof (INotifyPropertyChanged),
                                                        typeof (INotifyPropertyChanging),
                                                        typeof (IBindingList),
                                                        obj.GetType()};

            if (_obj is ICloneable)
                castableTypesList.Add(typeof (IEditableObject));

            _castableTypes = castableTypesList.ToArray();
        }


        /// <summary>
        /// Dispatches every intercepted call in a fixed order: notification interface methods, then
        /// editable, notification or binding-list members run on this proxy, then property setters
        /// with change tracking, then the two forced-notification hooks, and finally a plain
        /// forward to the entity.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            var mcm = msg as IMethodCallMessage;
            
            // Messages that are not method calls get no reply message.
            if (mcm == null) return null;

            // Under Mono a call on INotifyPropertyChanged/Changing through the transparent proxy
            // arrives as the entity's own implementation; it is handled here as on the interface.
            var notificationMethod = GetNotificationInterfaceMethod(mcm.MethodBase);
            if (notificationMethod != null)
                return new ReturnMessage(notificationMethod.Invoke(this, mcm.Args), mcm.Args, mcm.ArgCount, mcm.LogicalCallContext, mcm);

            #region RealProxy Hacks
            // two ugly hacks to pipe propertychanging through real proxy and also to know when
            // inotifypropertychanged is raised.
            if (mcm.MethodBase.ReflectedType != typeof(object) && mcm.MethodBase.ReflectedType.IsAssignableFrom(typeof(IEditableObject)) ||
                (mcm.MethodBase.ReflectedType.Equals(typeof(INotifyPropertyChanged)) || mcm.MethodBase.ReflectedType.Equals(typeof(INotifyPropertyChanging))) ||
                (mcm.MethodBase.ReflectedType != typeof(object) && mcm.MethodBase.ReflectedType.IsAssignableFrom(typeof(IBindingList))))
            {
                // Runs the member on the proxy rather than the entity, so subscriptions, edits and
                // list queries use the proxy's own state. The typeof(object) checks matter: object
                // is assignable from every interface, so without them ToString or GetHashCode
                // would be routed here too.
                object res = mcm.MethodBase.Invoke(this, mcm.Args);
                return new ReturnMessage(res, mcm.Args, mcm.ArgCount, mcm.LogicalCallContext, mcm);
            }
            #endregion

            // Setter path. For "set_Name" the property name is "Name".
            if (mcm.MethodBase.IsSpecialName && mcm.MethodName.StartsWith("set_"))
            {
                var propName = mcm.MethodName.Substring(4); // remove "set_"
                // Matches a non-indexed property whose type equals the setter's single parameter
                // type, public or not.
                var propInfo = mcm.MethodBase.DeclaringType.GetProperty(
                                                                propName, 
                                                                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, 
                                                                null, 
                                                                mcm.MethodBase.GetParameters()[0].ParameterType, 
                                                                new Type[] { },
                                                                new ParameterModifier[] { });


                // Without a readable property the old value cannot be read, so the call is
                // forwarded with no events or dirty reports.
                if (propInfo == null || propInfo.GetGetMethod(true) == null) return CallMethod(mcm, mcm.Args);
                
                object oldValue = propInfo.GetValue(_obj, null);
                var isOneToMany = IsOneToManyType(mcm.MethodBase.GetParameters()[0].ParameterType);

                // let other get chance to handle their logic before firing propertychanging event
                var newArgs = mcm.Args;
                // A wrapper handed back to a setter is replaced by the list it wraps, so the
                // entity never stores a wrapper. newArgs is the same array as mcm.Args, so the
                // message sees the unwrapped value as well.
                newArgs[0] = UnwrapArgIfNecessary(newArgs[0]);
                // PropertyChanging is raised only when Equals says the value differs; assigning 5
                // over 5 raises nothing.
                if (!Equals(oldValue, newArgs[0]))
                    OnPropertyChanging(new PropertyChangingEventArgs(propName));

                //call the original put method for the property.
                var rm = CallMethod(mcm, newArgs);
                // The value is read back through the getter because the setter may store something
                // other than the argument.
                object newValue = propInfo.GetValue(_obj, null);
                
                // Reference types are compared by reference: a new but equal instance still counts
                // as a change and is reported. Value types are compared by value.
                if(!(ReferenceEquals(oldValue, newValue)) && !(oldValue is ValueType && Equals(oldValue, newValue)))
                {
                    // Dirty reporting needs the entity to implement IProxyDirtySupportIntegrate
                    // and the property to lack IgnoreDirtyAttribute; notification below happens
                    // either way.
                    var dirtySupport = _obj as IProxyDirtySupportIntegrate;
                    
                    if (dirtySupport != null && !(propInfo.HasAttribute<IgnoreDirtyAttribute>()))
                    {
                        // The flag passed as the last ReportChange argument is true unless the
                        // property carries AggregationAttribute.
                        bool IsAggregration = !propInfo.HasAttribute<AggregationAttribute>();
                        // For list properties every old item is reported Deleted and every new
                        // item Added. For example, old [a, b] and new [b, c] give four reports: a
                        // and b Deleted, then b and c Added.
                        if (isOneToMany)
                        {

                            // For a generic list the element type is checked once; otherwise, or
                            // when that check fails, each item is checked on its own.
                            bool shouldProcessItemsInCollection = propInfo.PropertyType.IsGenericType && 
                                                                    Utils.ShouldProcessDirtyAssociation(propInfo.PropertyType.GetGenericArguments()[0]);

                            // A null old or new list simply contributes no reports.
                            if (oldValue != null)
                            {
                                foreach (object item in (IEnumerable)oldValue)
                                    if (shouldProcessItemsInCollection || Utils.ShouldProcessDirtyAssociation(item))
                                        dirtySupport.DirtyAssociations.ReportChange(propInfo.Name, item, AssociationChange.Deleted, Cardinality.ManyToOne, IsAggregration);
                            }

                            if (newValue != null)
                            {
                                foreach (object item in (IEnumerable)newValue)
                                    if (shouldProcessItemsInCollection || Utils.ShouldProcessDirtyAssociation(item))
                                        dirtySupport.DirtyAssociations.ReportChange(propInfo.Name, item, AssociationChange.Added, Cardinality.ManyToOne,IsAggregration);
                            }

                        }
                        else
                        {
                            
                            // Associated single references report the old value as Deleted and the
                            // new one as Added; other property types only mark the owner Modified.
                            if (Utils.ShouldProcessDirtyAssociation(propInfo.PropertyType))
                            {
                                dirtySupport.DirtyAssociations.ReportChange(propInfo.Name, oldValue, AssociationChange.Deleted, Cardinality.OneToOne, IsAggregration);
                                dirtySupport.DirtyAssociations.ReportChange(propInfo.Name, newValue, AssociationChange.Added, Cardinality.OneToOne, IsAggregration);
                            }
                            else
                            {
                                //بایست روی مدل پراپرتي ویرایش خورده باشد DirtyState.Modified مقدار 
                                dirtySupport.SetState( DirtyState.Modified);
                            }
                        }
                    }
                    // Raised after the dirty reports, so handlers see the updated dirty state.
                    Notify(propName, oldValue, newValue);
                }

                // The setter's own reply is returned, including any exception it carried.
                return rm;
            }
            else
            {
                // The forced-notification hooks are tried first; anything else is forwarded to the
                // entity.
                var tmp = InterceptMethodCall(mcm);
                if (tmp == null)
                {
                    tmp = CallMethod(mcm, mcm.Args);
                }
                return tmp;
            }
	    }

        

        /// <summary>
        /// Finds the INotifyPropertyChanged or INotifyPropertyChanging method that a class method
        /// implements, by comparing method handles in the type's interface map. It returns null for
        /// interface methods, for a missing declaring type and for methods implementing neither
        /// interface.
        /// </summary>
        private static MethodBase GetNotificationInterfaceMethod(MethodBase method)
        {
            var type = method.DeclaringType;
            if (type == null || type.IsInterface) return null;
            foreach (var itf in new[] { typeof(INotifyPropertyChanged), typeof(INotifyPropertyChanging) })
            {
                if (!itf.IsAssignableFrom(type)) continue;
                var map = type.GetInterfaceMap(itf);
                for (int i = 0; i < map.TargetMethods.Length; i++)
                    if (map.TargetMethods[i].MethodHandle == method.MethodHandle)
                        return map.InterfaceMethods[i];
            }
            return null;
        }

        /// <summary>
        /// Two reserved method names raise this proxy's events with the event args passed in, and
        /// the entity's own method body is not run. For any other name null tells the caller to
        /// forward the call.
        /// </summary>
        private ReturnMessage InterceptMethodCall(IMethodCallMessage mcm)
        {
            switch (mcm.MethodName)
            {
                case ("ForceNotifyPropertyChanging_X324092384"):
                    OnPropertyChanging((PropertyChangingEventArgs)mcm.Args[0]);
                    return new ReturnMessage(null, mcm.Args, mcm.ArgCount, mcm.LogicalCallContext, mcm);
                case ("ForceNotifyPropertyChanged_X324092384"):
                    OnPropertyChanged((PropertyChangedEventArgs)mcm.Args[0]);
                    return new ReturnMessage(null, mcm.Args, mcm.ArgCount, mcm.LogicalCallContext, mcm);
            };

            return null;
        }

        /// <summary>
        /// Invokes the call on the real entity and returns its result in a reply message. A
        /// ProxiableEntity IsProxified getter is answered true. Results of methods declared to
        /// return IList&lt;T&gt; or IList are swapped for wrappers unless IgnoreWrapListAttribute
        /// is present.
        /// </summary>
        private ReturnMessage CallMethod(IMethodCallMessage mcm, params object[] args)
        {
            object result;

            try
            {
                result = mcm.MethodBase.Invoke(_obj, args);
            }
            catch (TargetInvocationException ex)
            {
                // The target's own exception is put in the reply, so the caller sees it instead of
                // a TargetInvocationException.
                return new ReturnMessage(ex.InnerException, mcm);
            }


            //check to see wether to convert properties that return IList<> or IList to an adapter class deriving from ObserableCollection<>/BindingList<>.
            if(mcm.MethodName== "get_IsProxified" && mcm.MethodBase.DeclaringType.Equals(typeof(ProxiableEntity)))
                result = true;

            else if (result != null && !(result is WrapperIList))
            {
                // Results that are already wrappers are passed through unchanged.
                var returnType = ((MethodInfo)mcm.MethodBase).ReturnType;

                if (returnType != null && (!mcm.MethodBase.HasAttribute<IgnoreWrapListAttribute>()))
                {
                    var propName = mcm.MethodName.SubstringAfter("get_");
                    // Only special-name accessors keep a property name; an ordinary method gets an
                    // empty name and is wrapped without a property.
                    propName = (!propName.IsEmpty() && mcm.MethodBase.IsSpecialName) ? propName : string.Empty;
                    var propInfo = mcm.MethodBase.DeclaringType.GetProperty(propName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    // IgnoreWrapListAttribute may sit on either the getter method or the property.
                    bool ignoreWrapping =  mcm.MethodBase.HasAttribute<IgnoreWrapListAttribute>() || (propInfo != null && propInfo.HasAttribute<IgnoreWrapListAttribute>());
                    // Composition is assumed for a found property without AggregationAttribute;
                    // results of ordinary methods count as non-composition.
                    bool isComposition = (propInfo != null && !propInfo.HasAttribute<AggregationAttribute>());
                    if (!ignoreWrapping)
                    {
                        var ignoreCountingInDirty = (propInfo != null && propInfo.HasAttribute<IgnoreDirtyAttribute>());
                        var type = result.GetType();
                        // Only the declared return type decides wrapping, so a property declared
                        // as List<T> is returned unwrapped.
                        if (returnType.IsGenericType &&
                                returnType.GetGenericTypeDefinition().Equals(typeof(IList<>)))
                        {
                            // Non-property methods get a one-off wrapper without dirty reporting;
                            // property getters get the cached property wrapper, which reports to the
                            // owner unless the property is marked IgnoreDirty.
                            if (propName.IsEmpty())
                                result = CreateGenericWrapper(returnType.GetGenericArguments()[0], result, null, isComposition);
                            else
                                result = CreateListWrapperOnProperty(_obj.GetType(), propName, isComposition, !ignoreCountingInDirty);
                        }
                        else if (returnType.Equals(typeof(IList)))
                            if (propName.IsEmpty())
                                result = new WrapperIList((IList)result,null, null, isComposition, null);
                            else
                                result = CreateListWrapperOnProperty(_obj.GetType(), propName, isComposition, !ignoreCountingInDirty);
                    }
                }
            }

            // The args array is returned so ref and out values reach the caller.
            return new ReturnMessage(result, args, mcm.ArgCount, mcm.LogicalCallContext, mcm);
        }

        /// <summary>
        /// True only for exactly IList&lt;T&gt; or non-generic IList; List&lt;T&gt; or
        /// ICollection&lt;T&gt; do not count.
        /// </summary>
        bool IsOneToManyType(Type t)
        {
            return (t.IsGenericType &&
                        (t.GetGenericTypeDefinition().Equals(typeof(IList<>)))
                   ||
                    t.Equals(typeof(IList)));
        }

        /// <summary>
        /// Turns a wrapper back into what it wraps. When that is a delegate-backed property
        /// wrapper, the property's current value is taken instead. So writing entity.Items back to
        /// itself stores the real list and raises no PropertyChanging.
        /// </summary>
        object UnwrapArgIfNecessary(object arg)
        {
            WrapperIList wlArg = arg as WrapperIList;
            if (wlArg == null) return arg;

            object originalArg = wlArg.OriginalList;

            var dynamicWrapperList = originalArg as IPropertyWrapperByDelegate;
            if (dynamicWrapperList != null) return dynamicWrapperList.GetCurrentValue();
            return originalArg;


        }

        /// <summary>
        /// Builds the wrapper from the property's getter delegate rather than from the list object
        /// just returned, and caches it by PropertyInfo. Only the first call's isComposition and
        /// reportDirty take effect; later calls return the cached wrapper whatever they pass.
        /// </summary>
        WrapperIList CreateListWrapperOnProperty(Type type, string propertyName, bool isComposition, bool reportDirty)
        {
            var pi = PropertyGetterCache.GetProperty(type, propertyName);
            
            WrapperIList retVal;
            if (_wrapperCache.TryGetValue(pi, out retVal)) return retVal;

            var getterDel = PropertyGetterCache.GetGetter(type, pi);
            object dynamicWrapperList;

            // Generic list properties get a typed wrapper built from the element type; others get
            // the non-generic WrapperIList.
            if (pi.PropertyType.IsGenericType)
            {
                var genericArgType = pi.PropertyType.GetGenericArguments()[0];
                var dWrapType = typeof (WrapperIListProperty<,>).MakeGenericType(type, genericArgType);
                dynamicWrapperList = Activator.CreateInstance(dWrapType, getterDel, _obj.ProxifiedVersion);
                retVal = CreateGenericWrapper(genericArgType, dynamicWrapperList, reportDirty ? propertyName : null, isComposition);
            }
            else
            {
                var dWrapType = typeof(WrapperIListProperty<>).MakeGenericType(type);
                dynamicWrapperList = Activator.CreateInstance(dWrapType, getterDel , _obj.ProxifiedVersion);
                retVal = new WrapperIList((IList)dynamicWrapperList, reportDirty ? _obj.ProxifiedVersion as IProxyDirtySupportIntegrate : null, reportDirty ? propertyName : null, isComposition, null);
            }
            _wrapperCache.Add(pi, retVal);
            return retVal;
        }


        /// <summary>
        /// Creates WrapperIList&lt;T&gt; for the element type. The owner is passed for dirty
        /// reporting only when a property name is given.
        /// </summary>
        WrapperIList CreateGenericWrapper(Type genericArgType, object objectToWrap, string propertyName, bool isComposition)
        {
            var wType = typeof(WrapperIList<>).MakeGenericType(genericArgType);
            return (WrapperIList)Activator.CreateInstance(wType, objectToWrap, (propertyName.IsEmpty() ? null : _obj.ProxifiedVersion as IProxyDirtySupportIntegrate), propertyName, isComposition);
        }

        #region Implementation of IEditableObject

        /// <summary>
        /// Uses the shared default key.
        /// </summary>
        public void BeginEdit()
        {
            BeginEdit(_randomKeyForDefaultSnapshot);
        }

        /// <summary>
        /// A second BeginEdit with a key already present keeps the first snapshot. A null entity
        /// takes no snapshot.
        /// </summary>
        public void BeginEdit(string key)
        {
            var cloneable = _obj as ICloneable;

            if (_snapshots.ContainsKey(key) || _obj == null)
                return;

            _snapshots.Add(key, (ProxiableEntity)cloneable.Clone());
        }

        public void CancelEdit()
        {
            CancelEdit(_randomKeyForDefaultSnapshot);
        }

        /// <summary>
        /// Unknown keys are ignored. The clone takes over the current ProxifiedVersion so events
        /// keep the same sender, becomes the live entity, and bound lists are told the item
        /// changed.
        /// </summary>
        public void CancelEdit(string key) 
        {
            if (!_snapshots.ContainsKey(key))
                return;

            _snapshots[key].ProxifiedVersion = _obj.ProxifiedVersion;
            _obj = _snapshots[key];
            _snapshots.Remove(key);
            OnListChanged();
        }

        /// <summary>
        /// Reports an ItemChanged at index 0, the only item of the proxy's one-item list view.
        /// </summary>
        private void OnListChanged()
        {
            if (ListChanged != null)
                Utils.TryBeginInvoke(ListChanged, _obj.ProxifiedVersion, new ListChangedEventArgs(ListChangedType.ItemChanged, 0));
        }

        public void EndEdit()
        {
            EndEdit(_randomKeyForDefaultSnapshot);
        }

        /// <summary>
        /// Keeps the current state by dropping the snapshot; removing an unknown key does nothing.
        /// </summary>
        public void EndEdit(string key)
        {
            _snapshots.Remove(key);
        }

        #endregion

        /// <summary>
        /// True when the requested type is assignable from any advertised type, so base classes and
        /// interfaces of the entity's runtime type pass too.
        /// </summary>
        public bool CanCastTo(Type fromType, object o)
        {
            return _castableTypes.Any(t => fromType.IsAssignableFrom(t));
        }

        /// <summary>
        /// Reports the entity's short type name; assignments are ignored.
        /// </summary>
        public string TypeName
        {
            get
            {
                return _obj.GetType().Name;
            }
            set
            {
            }
        }

        #region Wellformed IBinding
        /// <summary>
        /// The IBindingList members present the proxy as a fixed-size, read-only list holding one
        /// item, the proxified entity, with no sorting or searching; every mutator does nothing.
        /// </summary>
        public void AddIndex(PropertyDescriptor property)
        {
        }

        public object AddNew()
        {
            return null;
        }

        public bool AllowEdit
        {
            get { return false; }
        }

        public bool AllowNew
        {
            get { return false; }
        }

        public bool AllowRemove
        {
            get { return false; }
        }

        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            return;
        }

        public int Find(PropertyDescriptor property, object key)
        {
            return 0;
        }

        public bool IsSorted
        {
            get { return false; }
        }

        /// <summary>
        /// Raised after tracked property changes and after CancelEdit.
        /// </summary>
        public event ListChangedEventHandler ListChanged;

        public void RemoveIndex(PropertyDescriptor property)
        {
        }

        public void RemoveSort()
        {
        }

        public ListSortDirection SortDirection
        {
            get { return ListSortDirection.Ascending; }
        }

        public PropertyDescriptor SortProperty
        {
            get { return null; }
        }

        public bool SupportsChangeNotification
        {
            get { return true; }
        }

        public bool SupportsSearching
        {
            get { return false; }
        }

        public bool SupportsSorting
        {
            get { return false; }
        }

        public int Add(object value)
        {
            return 0;
        }

        public void Clear()
        {
        }

        public bool Contains(object value)
        {
            return false;
        }

        public int IndexOf(object value)
        {
            return -1;
        }

        public void Insert(int index, object value)
        {
        }

        public bool IsFixedSize
        {
            get { return true; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public void Remove(object value)
        {
        }

        public void RemoveAt(int index)
        {
        }

        /// <summary>
        /// Index 0 yields the proxified entity and any other index yields null.
        /// </summary>
        public object this[int index]
        {
            get
            {
                if (index == 0) return _obj.ProxifiedVersion;
                return null;
            }
            set
            {
            }
        }

        public void CopyTo(Array array, int index)
        {
        }

        public int Count
        {
            get { return 1; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return null; }
        }

        public IEnumerator GetEnumerator()
        {
            return null;
        }
        #endregion

        /// <summary>
        /// Raises PropertyChanged and then ListChanged for the same change.
        /// </summary>
        void Notify(string propertyName, object oldObject, object newObject)
        {            
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
            OnListChanged();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The sender is ProxifiedVersion, so handlers get the proxy rather than the raw entity.
        /// </summary>
        void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                Utils.TryBeginInvoke(PropertyChanged, _obj.ProxifiedVersion, e);
        }

        public event PropertyChangingEventHandler PropertyChanging;

        private void OnPropertyChanging(System.ComponentModel.PropertyChangingEventArgs e)
        {
            if (PropertyChanging != null)
                Utils.TryBeginInvoke(PropertyChanging, _obj.ProxifiedVersion, e);
        }

        /// <summary>
        /// Debugger view that shows the real entity behind the proxy.
        /// </summary>
        private class RealProxyViewer
        {
            private readonly ProxifierRealProxy _rp;
            public RealProxyViewer(ProxifierRealProxy rp) { _rp = rp; }
            public object OriginalObject { get { return _rp._obj; } }
        }
    }

}
