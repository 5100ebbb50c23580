/*
 * Plain data holder for one card's name, type, attack, defense, detail lines and related card
 * types.
 */
using System.Collections.Generic;
using CymeMex.Models.v1;

namespace CymeMex.Utilities.Shared
{
	public class InformationalStringData
	{
		public string cardName;
		public string cardType;
		public int attack;
		public int defense;
		public string[] details;
		public List<CardType> relatedCards;
	}
}
