/*
 * Declares paired calls to encode an object into, or decode it from, a ModelArchive.
 */
namespace CymeMex.Models.v1
{
	public interface IModelArchivable
	{
		void DecodeWithArchive(ModelArchive archive);

		void EncodeWithArchive(ModelArchive archive); 
	}
}
