/*
 * Declares a sub-action that gathers ransomed lords and properties. Each kind has can-add and
 * can-remove checks, add and remove calls and a read-only list, and a balance check covers the
 * whole set.
 */
using System.Collections.ObjectModel;


namespace CymeMex.Models.v1
{
	public interface IMilitaryRansomAction : IOrtusAction, ISubAction
	{
		bool IsBalanced();
		
		bool CanRansomLord(ICard card);
		
		bool CanUnransomLord(ICard card);
		
		void AddRansomedLord(ICard card);
		
		void RemoveRansomedLord(ICard card);
		
		ReadOnlyCollection<ICard> RansomedLords { get; }

		bool CanRansomProperty(ICard card);

		bool CanUnransomProperty(ICard card);

		void AddRansomedProperty(ICard card);

		void RemoveRansomedProperty(ICard card);

		ReadOnlyCollection<ICard> RansomedProperties { get; }

	}
}
