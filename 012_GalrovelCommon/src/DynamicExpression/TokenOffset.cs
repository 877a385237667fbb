/*
 * Serializable holder of four integer-keyed maps: field handles, methods, type handles and literal
 * strings. Each map starts null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Galrovel.Common.DynamicExpression
{
	[Serializable]
	public class TokenOffset
	{
		public IDictionary<int, RuntimeFieldHandle> Fields;
		public IDictionary<int, MethodBase> Methods;
		public IDictionary<int, RuntimeTypeHandle> Types;
		public IDictionary<int, string> LiteralStrings;
	}
}
