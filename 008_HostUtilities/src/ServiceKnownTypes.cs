/*
 * Copies the types that ServiceKnownTypeAttribute names on a contract's type and on each
 * operation's method into that operation's known types. It then replaces the operation's data
 * contract serializer behavior with a subclass that adds those types to every serializer it
 * creates. Fill changes the description in place, so it has to run before serializers are built
 * from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace HostUtilities
{
    /// <summary>
    /// Mono's WCF neither reads [ServiceKnownType] nor hands an operation's known types to the
    /// serializer of a synchronous operation: this copies the types named on a contract and on its
    /// operations into each operation, and has its serializers take them, for hosts and clients.
    /// </summary>
    internal static class ServiceKnownTypes
    {
        public static void Fill(ContractDescription contract)
        {
            foreach (OperationDescription operation in contract.Operations)
            {
                // An operation with no synchronous method falls back to its Begin method; when
                // both are null, only the contract-level attributes count.
                MethodInfo method = operation.SyncMethod ?? operation.BeginMethod;
                // Contract-level types come first, then the method's. Attributes whose Type is
                // null are dropped, and a type named on both may appear twice here.
                var types = contract.ContractType.GetCustomAttributes(typeof(ServiceKnownTypeAttribute), true)
                    .Concat(method == null ? new object[0] : method.GetCustomAttributes(typeof(ServiceKnownTypeAttribute), true))
                    .Cast<ServiceKnownTypeAttribute>().Select(o => o.Type).Where(o => o != null).ToList();
                // Operations with no named types keep their existing serializer behavior
                // untouched.
                if (types.Count == 0)
                    continue;
                foreach (Type type in types)
                {
                    // The Contains check keeps KnownTypes free of duplicates, both within one call
                    // and across repeated calls.
                    if (!operation.KnownTypes.Contains(type))
                        operation.KnownTypes.Add(type);
                }
                var behavior = operation.Behaviors.Find<DataContractSerializerOperationBehavior>();
                // On a second call the replacement is already in place, so only the known types
                // are topped up.
                if (behavior is KnownTypesSerializerBehavior)
                    continue;
                // The replacement is built fresh from the operation, so settings on the removed
                // behavior are not copied over.
                if (behavior != null)
                    operation.Behaviors.Remove(behavior);
                operation.Behaviors.Add(new KnownTypesSerializerBehavior(operation, types));
            }
        }

        /// <summary>
        /// Both CreateSerializer overloads are overridden, so the extra types reach the serializer
        /// whichever overload is called.
        /// </summary>
        private class KnownTypesSerializerBehavior : DataContractSerializerOperationBehavior
        {
            private readonly List<Type> _types;

            public KnownTypesSerializerBehavior(OperationDescription operation, List<Type> types) : base(operation)
            {
                _types = types;
            }

            public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
            {
                // A null list counts as empty, and Union drops duplicates while keeping order:
                // knownTypes [A] with _types [A, B] gives [A, B].
                return base.CreateSerializer(type, name, ns, (knownTypes ?? new Type[0]).Union(_types).ToList());
            }

            public override XmlObjectSerializer CreateSerializer(Type type, System.Xml.XmlDictionaryString name, System.Xml.XmlDictionaryString ns, IList<Type> knownTypes)
            {
                return base.CreateSerializer(type, name, ns, (knownTypes ?? new Type[0]).Union(_types).ToList());
            }
        }
    }
}
