/*
 * Keeps one dynamic module per access-and-name pair in a static dictionary. Within each builder,
 * generated types are cached under a signature string built from every input of CreateType.
 * CreateType emits the fields, optional wrapping properties, and a constructor that calls the
 * parent's parameterless constructor and then stores its arguments into the InitInConstructor
 * fields in declaration order. Both caches are read and filled under a lock, so concurrent callers
 * never define the same assembly or signature twice.
 */
namespace GALROVEL.Utility.Dynamic {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Reflection.Emit;

    /// <summary>
    /// Builds types at run time in a transient dynamic assembly. A type is built once for each field
    /// signature: asking again with the same fields, attributes, parent and interfaces gives the same
    /// type, so expressions built apart from each other agree on their row types.
    /// </summary>
    public class TransientAssemblyBuilder {
        /// <summary>
        /// Keyed by access and name only, so a later call with another directory gets the builder
        /// created first.
        /// </summary>
        private static readonly Dictionary<string, TransientAssemblyBuilder> Builders = new Dictionary<string, TransientAssemblyBuilder>();

        private readonly ModuleBuilder _moduleBuilder;
        private readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        private TransientAssemblyBuilder(ModuleBuilder moduleBuilder) {
            _moduleBuilder = moduleBuilder;
        }

        /// <summary>
        /// The builder of the dynamic assembly with this name and access, created on first use.
        /// </summary>
        public static TransientAssemblyBuilder CreateInstance(AssemblyBuilderAccess access, string directory, string name) {
            lock (Builders) {
                string key = access + "|" + name;
                if (!Builders.TryGetValue(key, out var builder)) {
                    var assemblyBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), access, directory);
                    builder = new TransientAssemblyBuilder(assemblyBuilder.DefineDynamicModule(name));
                    Builders.Add(key, builder);
                }
                return builder;
            }
        }

        /// <summary>
        /// The type with these fields: private or given-attribute fields, a public get/set property for each
        /// encapsulated field, and one public constructor taking the InitInConstructor fields in order.
        /// </summary>
        public Type CreateType(TransientFields[] fields, TypeAttributes typeAttributes, Type parent, Type[] interfaces) {
            // Field order is part of the signature, so the same fields in another order give a new
            // type. The parent enters through its ToString and the interfaces through their
            // assembly-qualified names.
            string signature = typeAttributes + "|" + parent + "|" + string.Join(",", (interfaces ?? Type.EmptyTypes).Select(o => o.AssemblyQualifiedName))
                + "|" + string.Join(";", fields.Select(o => o.Name + ":" + o.Type.AssemblyQualifiedName + ":" + o.FieldAttributes + ":" + o.EncapsulateFieldOrNot + ":" + o.InitInConstructor + ":" + o.PropertyName));
            lock (_types) {
                if (_types.TryGetValue(signature, out var type))
                    return type;
                // Names come from the cache count (TransientType0, TransientType1, ...). The count
                // only grows under the lock, which keeps the names distinct within the module.
                var typeBuilder = _moduleBuilder.DefineType("TransientType" + _types.Count, typeAttributes, parent, interfaces);
                var builtFields = new List<FieldBuilder>();
                foreach (var field in fields) {
                    var fieldBuilder = typeBuilder.DefineField(field.Name, field.Type, field.FieldAttributes);
                    if (field.InitInConstructor)
                        builtFields.Add(fieldBuilder);
                    if (field.EncapsulateFieldOrNot)
                        DefineProperty(typeBuilder, fieldBuilder, field.PropertyName);
                }
                // Any parameterless instance constructor of the parent is accepted, public or not;
                // object is used when no parent is given.
                var baseConstructor = (parent ?? typeof(object)).GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
                // The constructor's parameter types follow the InitInConstructor fields in order.
                var constructor = typeBuilder.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, builtFields.Select(o => o.FieldType).ToArray());
                var il = constructor.GetILGenerator();
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Call, baseConstructor);
                for (int i = 0; i < builtFields.Count; i++) {
                    il.Emit(OpCodes.Ldarg_0);
                    // Argument 0 is this, so field i comes from argument i + 1. For example, the
                    // second such field is stored from argument 2.
                    il.Emit(OpCodes.Ldarg, (short)(i + 1));
                    il.Emit(OpCodes.Stfld, builtFields[i]);
                }
                il.Emit(OpCodes.Ret);
                type = typeBuilder.CreateType();
                // The type is cached only after CreateType succeeds, so a failed build leaves no
                // entry behind.
                _types.Add(signature, type);
                return type;
            }
        }

        /// <summary>
        /// The get_ and set_ names with SpecialName and HideBySig make reflection and data binding
        /// see an ordinary public property over the field.
        /// </summary>
        private static void DefineProperty(TypeBuilder typeBuilder, FieldBuilder field, string name) {
            const MethodAttributes accessor = MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig;
            var property = typeBuilder.DefineProperty(name, PropertyAttributes.None, field.FieldType, null);
            var getter = typeBuilder.DefineMethod("get_" + name, accessor, field.FieldType, Type.EmptyTypes);
            var il = getter.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldfld, field);
            il.Emit(OpCodes.Ret);
            property.SetGetMethod(getter);
            var setter = typeBuilder.DefineMethod("set_" + name, accessor, null, new[] { field.FieldType });
            il = setter.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Stfld, field);
            il.Emit(OpCodes.Ret);
            property.SetSetMethod(setter);
        }
    }
}
