/*
 * Declares a card with a settable card type and deck reference.
 */
using System;

namespace CymeMex.Models.v1
{
	public interface ICard : IGloballyIdentifiable, IMinimizable, IModelArchivable
	{
		CardType Type { get; set; }
		
		IDeck Deck { get; set; }
	}
}
