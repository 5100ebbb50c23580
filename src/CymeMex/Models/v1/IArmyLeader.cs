/*
 * Declares an archivable holder of one anchor card and a slotted army list. The anchor changes
 * through SetAnchor and the armies through SlotArmy and RemoveArmy.
 */
using System.Collections.ObjectModel;

namespace CymeMex.Models.v1
{
	public interface IArmyLeader : IGloballyIdentifiable, IMinimizable, IModelArchivable
	{
		// Anchor
		int MaxSlottedArmies();
		
		ICard Anchor { get; }
		
		void SetAnchor(ICard card);

		// Slotted Leaders
		bool CanSlotArmy();
		
		ReadOnlyCollection<ICard> SlottedArmies { get; }
		
		void SlotArmy(ICard army);
		
		void RemoveArmy(ICard army);
	}
}
