/*
 * Attribute that records a Type on any kind of target. It is allowed once per target and is not
 * inherited.
 */
using System;

namespace BackupService.Managers
{
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
    internal sealed class QueryInterceptorAttribute : Attribute
    {
        private readonly Type _type;

        public QueryInterceptorAttribute(Type type)
        {
            _type = type;
        }

        /// <summary>
        /// Returns the Type given to the constructor.
        /// </summary>
        public Type Type1
        {
            get { return _type; }
        }
    }
}
