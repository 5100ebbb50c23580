/*
 * Base attribute for classes or interfaces that carries an optional Id, Title, Description and
 * item converter type; subclasses set Id through the protected constructor.
 */
using System;

namespace CymeMex.Models.JsonCompat
{
	[AttributeUsage(
		AttributeTargets.Class |
		AttributeTargets.Interface,
		AllowMultiple=false)]
	public abstract class JsonContainerAttribute : Attribute
	{
		protected JsonContainerAttribute()
		{
		}

		protected JsonContainerAttribute (string id)
		{
			this.Id = id;
		}

		public string Id { get; set; }
		
		public string Title { get; set; }
		
		public string Description { get; set; }

		public Type ItemConverterType { get; set;}
	}
}
