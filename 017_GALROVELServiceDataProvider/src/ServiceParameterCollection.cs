using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace GALROVEL.ServiceDataProvider
{
    /// <summary>
    /// ServiceParameterCollection provides implementation for the DbParameterCollection
    /// </summary>
    public class ServiceParameterCollection : DbParameterCollection
    {
        // List of ServiceParameters
        private List<DbParameter> arrayList = new List<DbParameter>();

        /// <summary>
        /// Add method
        /// </summary>
        /// <param name="value">Value to be passed</param>
        /// <returns>returns the index value</returns>
        public override int Add(object value)
        {
            // IndexOf finds the first equal entry, so adding the same parameter twice returns the
            // earlier index, not the new one.
            arrayList.Add((DbParameter)value);
            return arrayList.IndexOf((DbParameter)value);
        }

        /// <summary>
        /// Adds the ArraList content to list
        /// </summary>
        /// <param name="values"> to be passed</param>
        public override void AddRange(Array values)
        {
            // OfType silently drops any element that is not a DbParameter, including nulls.
            arrayList.AddRange(values.OfType<DbParameter>());
        }

        /// <summary>
        /// Clears the arrayList inside the collection
        /// </summary>
        public override void Clear()
        {
            arrayList.Clear();
        }

        /// <summary> Not Supported </summary>
        /// <param name="value"> parameter value </param>
        /// <returns></returns>
        public override bool Contains(string value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Contains method inside the IDataParameterCollection interface
        /// </summary>
        /// <param name="value">parameter value</param>
        /// <returns>returns boolean value</returns>
        public override bool Contains(object value)
        {
            return arrayList.Contains(value);
        }

        /// <summary>
        /// Not Supported
        /// </summary>
        /// <param name="array"> array to be passed </param>
        /// <param name="index"> index to be passed </param>
        public override void CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the no of arrayList in the collection
        /// </summary>
        public override int Count
        {
            get { return arrayList.Count; }
        }

        /// <summary>
        /// Gets the Enumerator
        /// </summary>
        /// <returns>returns Enumerator object</returns>
        public override IEnumerator GetEnumerator()
        {
            return arrayList.GetEnumerator();
        }

        /// <summary>
        /// Gets a parameter by name
        /// </summary>
        /// <param name="parameterName">parameter name</param>
        /// <returns>returns the parameter object</returns>
        protected override DbParameter GetParameter(string parameterName)
        {
            // Throws when no parameter or more than one parameter has this name, rather than
            // returning null.
            return arrayList.Single(o => o.ParameterName == parameterName);
        }

        /// <summary>
        /// Gets a ServiceParameter
        /// </summary>
        /// <param name="index">index of the parameter to be retrieved</param>
        /// <returns></returns>
        protected override DbParameter GetParameter(int index)
        {
            return (DbParameter)arrayList[index];
        }

        /// <summary>
        /// Gets the index of a ServiceParameter
        /// </summary>
        /// <param name="parameterName">System.String: The name of the ServiceParameter object to retrieve.</param>
        /// <returns>Returns: The index of the ServiceParameter object with the specified name.</returns>
        public override int IndexOf(string parameterName)
        {
            // A missing name returns -1; when names are duplicated the first match is returned.
            return arrayList.FindIndex(o => o.ParameterName == parameterName);
        }

        /// <summary>
        /// Gets the index of a ServiceParameter
        /// </summary>
        /// <param name="value">parameter to retrieve</param>
        /// <returns></returns>
        public override int IndexOf(object value)
        {
            return arrayList.IndexOf((DbParameter)value);
        }

        /// <summary>
        /// Inserts a value at the specific index inside the ServiceParameterCollection
        /// </summary>
        /// <param name="index">to be passed</param>
        /// <param name="value">value to be passed</param>
        public override void Insert(int index, object value)
        {
            arrayList.Insert(index, (DbParameter)value);
        }

        /// <summary>
        /// Specifies whether the collection is Fixed size
        /// </summary>
        public override bool IsFixedSize
        {
            get { return false; }
        }

        /// <summary>
        /// Specifies whether the collection is read only
        /// </summary>
        public override bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Specifies whether the collection is synchronized
        /// </summary>
        public override bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Removes the object value inside the ServiceParameterCollection
        /// </summary>
        /// <param name="value">to be removed</param>
        public override void Remove(object value)
        {
            arrayList.Remove((DbParameter)value);
        }

        /// <summary>
        /// Removes the parameter  with the specified name inside the ServiceParameterCollection
        /// </summary>
        /// <param name="parameterName">parameter name</param>
        public override void RemoveAt(string parameterName)
        {
            arrayList.RemoveAt(IndexOf(parameterName));
        }

        /// <summary>
        /// Removes the object value at the specific index inside the ServiceParameterCollection
        /// </summary>
        /// <param name="index">index value to be passed</param>
        public override void RemoveAt(int index)
        {
            arrayList.RemoveAt(index);
        }

        /// <summary>
        /// Sets an value with the specific name value
        /// </summary>
        /// <param name="parameterName">parameter name </param>
        /// <param name="value">value to be passed </param>
        protected override void SetParameter(string parameterName, DbParameter value)
        {
            // SingleOrDefault still throws when two parameters share the name.
            if (arrayList.SingleOrDefault(o => o.ParameterName == parameterName) != null)
            {
                // Replacing by name removes then appends, so the replacement moves to the end of
                // the list instead of keeping its position.
                RemoveAt(parameterName);
                Add(value);
            }
            else
            {
                Add(value);
            }
        }

        /// <summary>
        /// Sets an value with the specific index value
        /// </summary>
        /// <param name="index">index to be passed </param>
        /// <param name="value">value to be passed </param>
        protected override void SetParameter(int index, DbParameter value)
        {
            // Remove then insert keeps the parameter at the same position; an index out of range
            // throws before anything is inserted.
            RemoveAt(index);
            Insert(index, value);
        }

        /// <summary>
        /// Gets the object value of the ServiceParameterCollection 
        /// </summary>
        public override object SyncRoot
        {
            get { return this; }
        }
    }
}
