/*
 * Declares a fief with an anchor card, a lord card and read-only holdings and properties. The
 * anchor, lord and properties change only through their setter, add and remove calls.
 */
using System.Collections.ObjectModel;

namespace CymeMex.Models.v1
{
	public interface IFief : IGloballyIdentifiable, IMinimizable, IModelArchivable
	{
		ICard Anchor { get; }
		
		void SetAnchor(ICard card);

		ReadOnlyCollection<ICard> Holdings { get; }

		ReadOnlyCollection<ICard> Properties { get; }

		void AddProperty(ICard card);

		void RemoveProperty(ICard card);

		ICard Lord { get; }

		void SetLord(ICard card);
		
		int FieldableArmyCount();
	}
}
