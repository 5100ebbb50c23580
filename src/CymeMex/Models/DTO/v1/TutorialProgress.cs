/*
 * Carries a single integer tutorial progress value under the JSON key progress; it is zero on a
 * new instance and is not range-checked.
 */
using System;

using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	 [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class TutorialProgress : IDTO
	{
		[JsonProperty(PropertyName = "progress")]
		private int progress;

		public TutorialProgress()
		{ }

		public int Progress
		{
			get { return this.progress; }
			set { this.progress = value; }
		}

        public string ModelType 
		{
                get { return this.GetType().Name; }
    	 }
	}
}
