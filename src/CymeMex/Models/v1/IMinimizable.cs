namespace CymeMex.Models.v1
{
	/// <summary>
	/// A model that a minimized archive writes as its type and GUID only, to be linked back to the
	/// match's own object on decoding.
	/// </summary>
	public interface IMinimizable : IGloballyIdentifiable, IModelArchivable
	{
	}
}
