using System;

namespace Galrovel.Common.BindableEntity
{
	/// <summary>
	/// Clarifies if AggregateWith and DeaggregateWith methods (of FeatureData entity) 
	/// must process the property or not.
	/// Only the properties that are FeatureData type and have this attribute will be processed.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = true)]
	public class AggregationAttribute : Attribute
	{
	}
}
