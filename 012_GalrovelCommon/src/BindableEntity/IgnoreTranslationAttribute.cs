using System;

namespace Galrovel.Common.BindableEntity
{
	/// <summary>
	/// Clarifies if Translate method (of FeatureData entity) 
	/// must ignore the property or not.
	/// If the property has this attribute Translate will ignore it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false)]
	public class IgnoreTranslationAttribute : Attribute
	{
	}
}
