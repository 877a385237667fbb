using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;

namespace Galrovel.Common.BindableEntity
{
    public abstract class BaseEntity<T> : BaseEntity where T : BaseEntity<T>
    {
        #region IBaseObject<T> Members

        /// <summary>
        /// Convert a stream into a T
        /// </summary>
        /// <param name="source">source stream where serialized object is stored</param>
        /// <returns>the deserialized instance</returns>
        public new static T Deserialize(Stream source)
        {
            return BaseEntity.Deserialize<T>(source);
        }
        /// <summary>
        /// Create a <see cref="IBindingListView" /> from the give <see cref="BaseEntity{T}" />
        /// </summary>
        /// <returns>A strong-typed <see cref="IBindingListView" /> which is empty.</returns>
        public static IBindingListView<T> CreateListView()
        {
            return Utils.ToView<T>(new List<T>());
        }

        /// <summary>
        /// loads an instance from the default save path of type T
        /// </summary>
        /// <returns>the loaded entity</returns>
        public static new T Load()
        {
            return BaseEntity.Load<T>();
        }

        /// <summary>
        /// convert a save file into instance of type T
        /// </summary>
        /// <param name="path">path to the file to load from </param>
        /// <returns>the loaded entity</returns>
        public static new T Load(string path)
        {
            return BaseEntity.Load<T>(path);
        }


        #endregion

        /// <summary>
        /// Creates a bindable instance of <see cref="T" /> using <see cref="Proxifier" />
        /// </summary>
        /// <returns></returns>
        public static new T Create()
        {
            return Proxifier.ProxifyNew<T>();
        }

        /// <summary>
        /// creates a bindable version of the provided entity.
        /// </summary>
        /// <param name="entity">original copy</param>
        /// <returns>the bindable version of the specified instance</returns>
        public static new T WrapAsBindable(T entity)
        {
            return Proxifier.Proxify<T>(entity);
        }

        public static new T UnWrapBindable(T entity)
        {
            return Proxifier.Unproxify<T>(entity);
        }

        public static new String GetDefaultSavePath()
        {
            return GetDefaultSavePath(typeof(T));
        }

        public DirtyAssociationCollection<T> GetDirtyAssociations()
        {
            var underlyingAssociation = GetAssociationChanges();
            var result = new DirtyAssociationCollection<T>((T)ProxifiedVersion);

            result.CopyFrom(underlyingAssociation);

            result.MakeReadOnly();

            return result;
        }
        #region ICloneable<T> Members

        public new virtual T Clone()
        {
            return (T)base.Clone();
        }
        #endregion
    }
}
