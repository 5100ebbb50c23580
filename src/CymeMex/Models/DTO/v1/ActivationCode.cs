/*
 * Carries one code string under the JSON key "code"; with opt-in serialization only the attributed
 * private field reaches the JSON, not the PayPalCode or ModelType properties.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;
using CymeMex.Models.v1;

namespace CymeMex.Models.DTO.v1
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class ActivationCode : IDTO
    {
        [JsonProperty(PropertyName = "code")]
        private string payPalCode;

        public ActivationCode()
        {
        }

        public string PayPalCode
        {
            get { return payPalCode; }
            set { payPalCode = value; }
        }

        public string ModelType
        {
            get { return GetType().Name; }
        }
    }
}
