/*
 * Helpers for stepping through and picking among four player colors. Each call builds a new list
 * in the fixed order Blue, Red, Green, Yellow, and that order decides which color comes next.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	public static class PlayerColorExtensions
	{
		public static List<PlayerColor> PlayerColors ()
		{
			return new List<PlayerColor> {
				PlayerColor.Blue,
				PlayerColor.Red,
				PlayerColor.Green,
				PlayerColor.Yellow
			};
		}

		public static PlayerColor ColorAfterColor (this PlayerColor color)
		{
			var index = PlayerColors ().IndexOf (color);
			// Wraps around, so Yellow at index 3 gives (3+1)%4 = 0, which is Blue. A color outside
			// the list has IndexOf -1 and so also yields Blue.
			return PlayerColors () [(index + 1) % PlayerColors ().Count];
		}

		public static PlayerColor RandomAvailablePlayerColor (List<PlayerColor> usedColors)
		{
			var availableColors = PlayerColors ().Where (x => !usedColors.Contains (x)).ToList ();
			if (availableColors.Count > 0) {
				return availableColors.GetRandom ();
			}
			// Reached only when all four colors are already in usedColors.
			return PlayerColor.Unselected;
		}

		public static PlayerColor NextAvailablePlayerColor (this List<PlayerColor> usedColors, PlayerColor currentColor)
		{
			var colors = PlayerColors ();
			var currentIndex = colors.IndexOf (currentColor);

			for (int i = 0; i < colors.Count; i++) {
				var nextColorIndex = (currentIndex + 1) % colors.Count;
				var nextColor = colors [nextColorIndex];
				if (!usedColors.Contains (nextColor)) {
					return nextColor;
				}
				currentIndex++;
			}
			// Reached only when every other color is used and the current color is also used or is
			// not in the list.
			return currentColor;
		}
	}
}
