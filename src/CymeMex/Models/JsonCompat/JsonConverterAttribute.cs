/*
 * Attribute that records one converter type on a type, member or parameter; the type is fixed at
 * construction and exposed read-only.
 */
using System;

namespace CymeMex.Models.JsonCompat
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Parameter, AllowMultiple=false)]
	public sealed class JsonConverterAttribute : Attribute
	{
		private Type converterType;

		public JsonConverterAttribute(Type converterType)
		{
			this.converterType = converterType;
		}

		public Type ConverterType
		{
			get
			{
				return converterType;
			}
		}
	}
}
