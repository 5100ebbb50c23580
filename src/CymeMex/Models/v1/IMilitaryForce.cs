/*
 * Declares one player's force as read-only card and origin pairs, changed through Add and Remove.
 * Add takes an isForced flag that defaults to false. The force also reports its damage and how
 * many properties it can steal.
 */
using System.Collections.ObjectModel;

namespace CymeMex.Models.v1
{
	public interface IMilitaryForce : IMatchLinkable, IModelArchivable
	{
		IMatch Match { get; }
		
		IPlayer Owner { get; }

		ReadOnlyCollection<CardOriginPair> CardOriginPairs { get; }

		bool ContainsCard(ICard card);

		bool CanAdd(ICard card, OrtusLocation origin);

		void Add(ICard card, OrtusLocation origin, bool isForced = false);

		void Remove(ICard card, OrtusLocation origin);

		void MusterForces();

		int Damage();

		int NumberOfPropertiesForceCanSteal();
	}
}
