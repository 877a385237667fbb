using System;
using System.Collections.Generic;

namespace Galrovel.Common.DynamicExpression
{
    /// <summary>
    /// Serializable state of a dynamic method body. Every field type must stay serializable as
    /// well.
    /// </summary>
    [Serializable]
    public class DynamicMethodState
    {
        public byte[] CodeBytes;
        public bool InitLocals;
        public int MaxStackSize;
        public IDictionary<int, LocalVariable> LocalVariables;
        public TokenOffset TokenOffset;

        /// <summary>
        /// The compiled method itself, in the domain that compiled it.
        /// </summary>
        [NonSerialized]
        public System.Reflection.MethodInfo Method;
    }
}
