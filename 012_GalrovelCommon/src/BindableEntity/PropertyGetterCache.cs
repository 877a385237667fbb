/*
 * Builds and caches compiled getters that read a property not from the object passed in but from
 * its OriginalVersion member, cast to the property's declaring type. GetProperty resolves a name
 * to the PropertyInfo of the type that declares it. GetGetter compiles one delegate per
 * PropertyInfo under a lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Text;
using System.Reflection;
using System.Linq.Expressions;

namespace Galrovel.Common.BindableEntity
{
  internal static class PropertyGetterCache
  {
    private static Dictionary<PropertyInfo, Delegate> _internalCache = new Dictionary<PropertyInfo, Delegate>();

    /// <summary>
    /// The type argument is not used, and the cache key is the PropertyInfo alone. Lookup and
    /// creation share one lock, so each property is compiled at most once.
    /// </summary>
    public static Delegate GetGetter(Type type, PropertyInfo pi)
    {
      if (pi == null)
        throw new ArgumentNullException("PropertyInfo", "parameter cannot be null");

      Delegate ret;

      lock (_internalCache)
      {
        if (_internalCache.TryGetValue(pi, out ret))
          return ret;

        ret = CreateGetterForProp(pi);
        _internalCache.Add(pi, ret);
      }

      return ret;
    }

    public static Delegate CreateGetterForProp(PropertyInfo pi)
    {
      // The delegate is Func<ReflectedType, PropertyType>, so callers must invoke it dynamically
      // or cast it to that exact type.
      var paramExpr = Expression.Parameter(pi.ReflectedType, "o");
      var funcDelType = typeof(Func<,>).MakeGenericType(pi.ReflectedType, pi.PropertyType);

      var exprNew = Expression.Lambda(funcDelType,
        Expression.PropertyOrField(
          Expression.Convert(
            Expression.PropertyOrField(paramExpr, "OriginalVersion"), pi.DeclaringType), pi.Name), paramExpr);

      return exprNew.Compile();
    }

    public static PropertyInfo GetProperty(Type type, string propName)
    {
      var pi = type.GetProperty(propName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

      if (pi == null)
        throw new InvalidOperationException(string.Format("Property \"{0}\" could not be found on type:{1}"
            , propName, type));

      // if proxy creation was done correctly ,we should never get here because always there should be a
      // base class that has that property. but in some weird cases, we might get the proxy type itselft!
      if (pi.DeclaringType.Equals(pi.ReflectedType))
        return pi;

      // Fetching again from the declaring type yields a PropertyInfo whose ReflectedType is that
      // declaring type, so a getter built from it takes that type as its parameter.
      return pi.DeclaringType.GetProperty(propName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
    }
  }
}
