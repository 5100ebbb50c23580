/*
 * An EmptyKeyStore with nothing added; ExceptionConverter reads exception JSON into it.
 */
namespace CymeMex.Models.DTO.v1.Converters.Internal.ExceptionConverter
{
    internal class LitJsonKeyStore : CymeMex.Models.DTO.v1.Converters.ExceptionConverter.EmptyKeyStore
    {
    }
}
