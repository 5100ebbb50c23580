/*
 * Declares a settable string GUID that identifies a model object.
 */
namespace CymeMex.Models.v1
{
	public interface IGloballyIdentifiable
	{
		string GUID { get; set; } 
	}
}
