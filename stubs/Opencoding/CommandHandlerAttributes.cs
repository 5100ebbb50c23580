// Stand-in for the in-game console plug-in's attributes (Opencoding.CommandHandlerSystem): they only mark console commands; no console runs.
using System;

namespace Opencoding.CommandHandlerSystem
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class CommandHandlerAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class AutocompleteAttribute : Attribute
	{
		public Type Type { get; }
		public string MethodName { get; }
		public AutocompleteAttribute(Type type, string methodName) { Type = type; MethodName = methodName; }
	}
}
