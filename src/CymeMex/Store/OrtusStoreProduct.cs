namespace CymeMex.Store
{
	/// <summary>
	/// A product of the in-game store, as the store's purchase events report it.
	/// </summary>
	public class OrtusStoreProduct
	{
	}
}
