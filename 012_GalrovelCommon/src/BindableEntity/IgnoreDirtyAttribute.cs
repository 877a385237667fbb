using System;

namespace Galrovel.Common.BindableEntity
{
	/// <summary>
	/// Clarifies if IsDirty method (of FeatureData entity) 
	/// must ignore the property or not.
	/// If the property has this attribute IsDirty will ignore it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class IgnoreDirtyAttribute : Attribute
	{
	}

	/// <summary>
	/// Clarifies the target entity can be associated with another entity (AssociateWith)
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
	public class AssociatableTypeAttribute : Attribute
	{
	}
}
