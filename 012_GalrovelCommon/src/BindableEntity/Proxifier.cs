/*
 * Wraps ProxiableEntity instances in a transparent proxy built from ProxifierRealProxy, and maps
 * back to the unwrapped object through the entity's OriginalVersion. The proxy is stored on the
 * entity's ProxifiedVersion, so later calls reuse it rather than build a second one. ProxifyNew
 * creates the instance by reflection and then proxifies it.
 */
using System;
using System.Runtime.Remoting;

namespace Galrovel.Common.BindableEntity
{
    public static class Proxifier
    {
        public static T Unproxify<T>(T entity) where T : ProxiableEntity
        {
            return (T)(ProxiableEntity)Unproxify((ProxiableEntity)entity);
        }

        public static ProxiableEntity Unproxify(ProxiableEntity entity)
        {
            return entity.OriginalVersion;
        }

        public static T Proxify<T>(T entity) where T : ProxiableEntity
        {
            return (T)(ProxiableEntity)Proxify((ProxiableEntity)entity);
        }

        public static ProxiableEntity Proxify(ProxiableEntity entity)
        {
            // Return the proxy stored on the entity, so repeated calls for the same entity give
            // back the same transparent proxy.
            if (entity.ProxifiedVersion != null)
                return entity.ProxifiedVersion;

            ProxifierRealProxy realProxy = new ProxifierRealProxy(entity.GetType(), entity);
            entity.ProxifiedVersion = (ProxiableEntity)realProxy.GetTransparentProxy();
            return entity.ProxifiedVersion;
        }

        public static object ProxifyNew(Type type, params object[] constructorParams)
        {
            if (!CanProxifyType(type))
                throw new InvalidOperationException("Cannot create an instance of a non-ISupportsBaseEntityProxy.");

            ProxiableEntity entity = (ProxiableEntity)Activator.CreateInstance(type, constructorParams);
            return Proxify(entity);
        }

        public static T ProxifyNew<T>(params object[] constructorParams) where T : ProxiableEntity
        {
            return (T)ProxifyNew(typeof(T), constructorParams);
        }

        public static bool CanProxifyType(Type type)
        {
            return typeof(ProxiableEntity).IsAssignableFrom(type);
        }
    }
}
