/*
 * Serializable record of one local variable: whether it is pinned and the runtime handle of its
 * type.
 */
using System;

namespace Galrovel.Common.DynamicExpression
{
	[Serializable]
	public class LocalVariable
	{
		public bool IsPinned;
		public RuntimeTypeHandle LocalType;
		public LocalVariable(bool isPinned, RuntimeTypeHandle localType)
		{
			IsPinned = isPinned;
			LocalType = localType;
		}
	}
}
