/*
 * Wraps one string so it can travel as a DTO, serialized under the JSON key "string" and exposed
 * in code as Value.
 */
using System;

using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	 [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class StringParameter : IDTO
	{
		[JsonProperty(PropertyName = "string")]
		private String parameter;

		public StringParameter() { }

		public String Value
		{
			get
			{
				return parameter;
			}
			set
			{
				parameter = value;
			}
		}

        public string ModelType 
		{
                get { return this.GetType().Name; }
    	 }
	}
}
