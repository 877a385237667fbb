using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Galrovel.Common.BindableEntity
{
    partial class BaseEntity
    {
        /// <summary>
        /// the formatter used for saving, loading and cloning instances
        /// </summary>
        static BinaryFormatter formatter;

        // this is to minimize allocation
        static WeakReference wRef;

        // since formatter does not support parallel requests
        static Object cloneLock;

        static BaseEntity()
        {
            cloneLock = new Object();
            formatter = new BinaryFormatter();
            formatter.SurrogateSelector = new ProxiableEntitySurrogateSelector();
            formatter.Context = new StreamingContext(StreamingContextStates.File);
            formatter.Binder = new ProxiableEntitySerializationBinder();
        }
        /// <summary>
        /// Gets the default file location for saving/loading instance.
        /// </summary>
        /// <param name="entityType">Type of the entity.</param>
        /// <returns></returns>
        public static String GetDefaultSavePath(Type entityType)
        {
            var entityAssembly = System.Reflection.Assembly.GetEntryAssembly();
            return Path.Combine(Path.GetDirectoryName(entityAssembly.Location), Path.GetFileNameWithoutExtension(entityAssembly.Location)) + "." + entityType.Name + ".setting";
        }

        public static void Serialize(Stream destination, BaseEntity entity)
        {
            lock (formatter)
                formatter.Serialize(destination, entity.OriginalVersion);
        }

        /// <summary>
        /// Saves the provided entity to the default save path of its type.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public static void Save(BaseEntity entity)
        {
            Save(entity, GetDefaultSavePath(entity.GetType()));
        }

        /// <summary>
        /// Saves the provided entity to the specifed path.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="path">The path.</param>
        public static void Save(BaseEntity entity, String path)
        {
            using (var stream = File.Create(path))
                Serialize(stream, entity);
        }

        /// <summary>
        /// converts a stream into specifies type
        /// </summary>
        /// <param name="source">source stream to convert from</param>
        /// <returns>deseialized instance</returns>
        public static T Deserialize<T>(Stream source) where T : BaseEntity
        {
            lock (formatter)
                return (T)formatter.Deserialize(source);
        }

        /// <summary>
        /// loads an instance from the default save path of type T
        /// </summary>
        /// <returns>the loaded entity</returns>
        public static T Load<T>() where T : BaseEntity
        {
            return Load<T>(GetDefaultSavePath(typeof(T)));
        }

        /// <summary>
        /// convert a save file into instance of type T
        /// </summary>
        /// <param name="path">path to the file to load from </param>
        /// <returns>the loaded entity</returns>
        public static T Load<T>(String path) where T : BaseEntity
        {
            using (var fs = File.OpenRead(path))
                return Deserialize<T>(fs);
        }

        /// <summary>
        /// Returns an unproxified version of <see cref="T"/> so it's no longer bindable
        /// </summary>
        /// <param name="entity">the type to convert from</param>
        /// <returns></returns>
        public static BaseEntity UnWrapBindable(BaseEntity entity)
        {
            return Proxifier.Unproxify<BaseEntity>(entity);
        }

        /// <summary>
        /// Returns a proxified version of <see cref="T"/> which could be used for data-binding.
        /// <para><see cref="T" /> should be serializable to be able to create <see cref="IBindingList" /> of this type or call <see cref="Clone" />.</para>
        /// </summary>
        /// <param name="entity">the type to convert from</param>
        /// <returns><see cref="T"/> that is bindable</returns>
        public static BaseEntity WrapAsBindable(BaseEntity entity)
        {
            return Proxifier.Proxify<BaseEntity>(entity);
        }

        public static BaseEntity Create(Type type)
        {
            if (!typeof(BaseEntity).IsAssignableFrom(type))
                throw new ArgumentException("Cannot create instance of type {0}\r\n Type does not inherit from BaseEntity. For creating wrapped instances of arbitrary types use BaseEntityProxy.Create", "type");

            var _new = (BaseEntity)Proxifier.ProxifyNew(type);
            return _new;
        }
        /// <summary>
        /// Copies this instance.
        /// </summary>
        /// <returns>a deep-copy of current instance and its associated references which DirtySupport.</returns>
        public virtual ProxiableEntity Clone()
        {
            MemoryStream mStream;
            lock (cloneLock)
            {
                if(wRef == null)
                {
                    mStream = new MemoryStream();
                    wRef = new WeakReference(mStream);
                }
                else if((mStream= (MemoryStream)wRef.Target) == null)
                    mStream = new MemoryStream();
                
                mStream.SetLength(0);
                Serialize(mStream, this);
                mStream.Position = 0;
                return Deserialize<BaseEntity>(mStream);
            }
        }

        #region INotifyPropertyChanged
        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                throw new InvalidOperationException("An attempt was made to register in the PropertyChanged event of an unwrapped entity of type {0}.".F(GetType()) +
                    "This is an indication that this instance is created using new operator rather that the specific instance creation static methods. Either use the static methods or wrap the object using appropriate methods.");
            }
            remove
            {
                throw new InvalidOperationException("An attempt was made to unregister in the PropertyChanged event of an unwrapped entity of type {0}.".F(GetType()) +
                    "This is an indication that this instance is created using new operator rather that the specific instance creation static methods. Either use the static methods or wrap the object using appropriate methods.");
            }
        }
        event System.ComponentModel.PropertyChangingEventHandler System.ComponentModel.INotifyPropertyChanging.PropertyChanging
        {
            add
            {
                throw new InvalidOperationException("An attempt was made to register in the PropertyChanging event of an unwrapped entity of type {0}.".F(GetType()) +
                    "This is an indication that this instance is created using new operator rather that the specific instance creation static methods. Either use the static methods or wrap the object using appropriate methods.");
            }
            remove
            {
                new InvalidOperationException("An attempt was made to unregister in the PropertyChanging event of an unwrapped entity of type {0}.".F(GetType()) +
                    "This is an indication that this instance is created using new operator rather that the specific instance creation static methods. Either use the static methods or wrap the object using appropriate methods.");
            }
        }
        #endregion

        #region ICloneable
        Object ICloneable.Clone()
        {
            return Clone();
        }
        #endregion

        void IProxyDirtySupportIntegrate.SetState(DirtyState state)
        {
            DirtyState = state;
        }

        DirtyAssociationCollection IProxyDirtySupportIntegrate.DirtyAssociations
        {
            get { return _dirtyAssociations; }
        }
    }
}
