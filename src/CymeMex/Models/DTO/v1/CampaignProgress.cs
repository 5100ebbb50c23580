/*
 * Carries one integer progress value under the key "progress"; an unset value serializes as 0, and
 * ModelType gives the runtime class name.
 */
using System;
using CymeMex.Models;
using CymeMex.Models.JsonCompat;
using CymeMex.Models.v1;

namespace CymeMex.Models.DTO.v1
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class CampaignProgress : IDTO
    {
        [JsonProperty(PropertyName = "progress")]
        private int progress;

        public CampaignProgress()
        {
        }

        public int Progress
        {
            get { return progress; }
            set { progress = value; }
        }

        public string ModelType
        {
            get { return GetType().Name; }
        }
    }
}
