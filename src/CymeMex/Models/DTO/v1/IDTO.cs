using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
    // DTOs are Data Transport Objects - that is object specialized to carry data
    public interface IDTO
    {
        /// <summary>
        /// Serialized under the key "##type", so the JSON carries the model's type name.
        /// </summary>
        [JsonProperty(PropertyName = "##type")]
        string ModelType { get; }
    }
}
