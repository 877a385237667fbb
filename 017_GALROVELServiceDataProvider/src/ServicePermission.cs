/*
 * Defines a code access permission that keeps the PermissionState given at construction.
 * Serialization, copying, intersection and subset checks throw NotSupportedException, while the
 * string form, union, equality and hash code come from CodeAccessPermission.
 */
using System;
using System.Security;
using System.Security.Permissions;

namespace GALROVEL.ServiceDataProvider
{
    public class ServicePermission : CodeAccessPermission
    {
        /// <summary>
        /// Set once by the constructor and readonly, so it never changes afterwards.
        /// </summary>
        private readonly PermissionState _state;

        public ServicePermission(PermissionState state)
        {
            _state = state;
        }

        /// <summary>
        /// ToXml and FromXml both throw, so this permission cannot be saved to or restored from a
        /// SecurityElement.
        /// </summary>
        public override SecurityElement ToXml()
        {
            throw new NotSupportedException();
        }

        public override void FromXml(SecurityElement elem)
        {
            throw new NotSupportedException();
        }

        public override string ToString()
        {
            return base.ToString();
        }

        public override IPermission Copy()
        {
            throw new NotSupportedException();
        }

        public override IPermission Union(IPermission other)
        {
            return base.Union(other);
        }

        public override IPermission Intersect(IPermission target)
        {
            throw new NotSupportedException();
        }

        public override bool IsSubsetOf(IPermission target)
        {
            throw new NotSupportedException();
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
