using System;

namespace Galrovel.Common.BindableEntity
{
	/// <summary>
	/// Clarifies if WrapList method (of FeatureData entity) 
	/// must ignore the property or not.
	/// If the property has this attribute WrapList will ignore it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, Inherited=false)]
	public class IgnoreWrapListAttribute : Attribute
	{
	}
}
