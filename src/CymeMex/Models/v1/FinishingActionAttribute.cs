/*
 * Data-free marker attribute, applied at most once per class and inherited by subclasses.
 */
using System;

namespace CymeMex.Models.v1
{
	[AttributeUsageAttribute(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	[Serializable]
  	public class FinishingActionAttribute : Attribute
  	{
  	}
}
