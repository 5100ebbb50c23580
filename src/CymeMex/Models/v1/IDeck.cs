namespace CymeMex.Models.v1
{
	/// <summary>
	/// Decks draw through PopCard; RandomGenerator exposes the deck's random source so shuffles can
	/// be reproduced.
	/// </summary>
	public interface IDeck : IGloballyIdentifiable, IMinimizable, IModelArchivable
	{
		ICard PopCard();
		
		// Classes that implement this interface are required to
		// provide read-only public access to their random number
		// instances
		OrtusRandom RandomGenerator { get; }
	}
}
