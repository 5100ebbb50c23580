/*
 * Returns a new list of the cards that pass the filter, in their original order, and leaves the
 * input list unchanged.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable()]
	public class ModelUtils
	{
		public ModelUtils ()
		{
		}

		public static List <ICard> FilteredCards (List<ICard> list, Func <ICard, bool> filter)
		{
			List <ICard> filteredList = new List<ICard> ();

			foreach (ICard card in list) 
			{
				if (filter (card))
				{
					filteredList.Add (card);
				}
			}

			return filteredList;
		}
	}
}
