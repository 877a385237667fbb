/*
 * Serializes entities field by field and writes the underlying object instead of its proxy, so the
 * proxy is not stored. GetObjectData gathers the fields of the type and its base types. When the
 * object is a transparent proxy, it stores the original object's fields along with that object's
 * assembly-qualified type name. SetObjectData uses that name when the binder has mapped the type
 * to MarkerClass. It then fills fields by name and wraps any ProxiableEntity again with Proxifier
 * before returning it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Reflection;
using Galrovel.Common.BindableEntity;
using System.Runtime.Remoting;

namespace Galrovel.Common.BindableEntity
{
  internal class ProxiableEntitySerializationSurrogate : ISerializationSurrogate
  {
    /// <summary>
    /// Each level adds only its own fields because of DeclaredOnly, so no field appears twice.
    /// Recursion stops before MarshalByRefObject or object, so the fields of those two types are
    /// never included.
    /// </summary>
    private IEnumerable<FieldInfo> FindFields(Type t)
    {
      IEnumerable<FieldInfo> founds = t.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);

      if (t.BaseType != typeof(MarshalByRefObject) && t.BaseType != typeof(object))
        founds = founds.Concat(FindFields(t.BaseType));

      return founds;
    }

    /// <summary>
    /// Walks up from t until some level has a field with this name, because GetField does not
    /// return private fields of base types. Returns null when no level matches.
    /// </summary>
    private FieldInfo FindField(string name, Type t)
    {
      FieldInfo fi = null;

      for (; fi == null && t != null; t = t.BaseType)
      {
        fi = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
      }

      return fi;
    }

    /// <summary>
    /// Key of the entry that carries the real type name; SetObjectData reads it only when it has
    /// received a MarkerClass.
    /// </summary>
    private static readonly string _randomString = "ObjectType___sd23423412341jlas12"; // just assuming this name cannot collied with class names.

    public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
    {
      // get all fields of the object.
      FieldInfo[] fis = FindFields(obj.GetType()).ToArray();

      // The type-name entry is written only in the proxy case, and obj is swapped for the
      // underlying object before fields are read.
      if (RemotingServices.IsTransparentProxy(obj) && obj is ProxiableEntity)
      {
        obj = (obj as ProxiableEntity).OriginalVersion;
        info.AddValue(_randomString, obj.GetType().FullName + "," + obj.GetType().Assembly.FullName);
      }

      foreach (FieldInfo original_fi in fis)
      {
        // no need to serialize non serialized ones.
        if (original_fi.GetCustomAttributes(typeof(NonSerializedAttribute), true).Length > 0)
          continue;

        var value = original_fi.GetValue(obj);
        var proxies = value as ProxiableEntity;

        // A field holding a proxified entity is stored as its original version, so nested proxies
        // are unwrapped too.
        if (proxies != null)
          if (proxies.IsProxified)
            value = proxies.OriginalVersion;

        info.AddValue(original_fi.Name, value);
      }
    }

    public object SetObjectData(object obj, SerializationInfo info,
        StreamingContext context, ISurrogateSelector selector)
    {
      var type = obj.GetType();

      if (type.Equals(typeof(ProxiableEntitySerializationBinder.MarkerClass)))
      {
        // The stored name joins the full type name and the assembly name with a comma. Activator
        // needs a public parameterless constructor on that type.
        type = Type.GetType(info.GetString(_randomString));
        obj = Activator.CreateInstance(type);
      }

      foreach (SerializationEntry entry in info)
      {
        // Fields are looked up on the real type, so entries whose names no longer exist are
        // dropped.
        FieldInfo original_fi = FindField(entry.Name, type);

        // if the class has changed
        if (original_fi == null)
          continue;

        original_fi.SetValue(obj, entry.Value);
      }

      var pe = obj as ProxiableEntity;

      // Deserialized entities come back wrapped again, matching how they were before
      // serialization.
      if (pe != null)
        if (!pe.IsProxified)
          obj = Proxifier.Proxify(pe);

      return obj;
    }
  }
}
