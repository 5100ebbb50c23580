/*
 * Holds one messaging preference, a BooleanSetting for the language filter, exchanged under the
 * JSON key langFilter.
 */
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	public class MessagingSettings : IDTO
	{
		[JsonProperty(PropertyName = "langFilter")]
		private BooleanSetting languageFilter;

		public MessagingSettings() { }

		public BooleanSetting LanguageFilter
		{
			get
			{
				return this.languageFilter;
			}
			set
			{
				this.languageFilter = value;
			}
		}

        public string ModelType 
		{
            get { return this.GetType().Name; }
    	 }
	}
}
