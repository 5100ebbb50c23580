/*
 * Extension helpers for lists: an in-place Fisher–Yates shuffle and a lookup for the first card of
 * a given type.
 */
using CymeMex.Models.v1;
using System;
using System.Collections.Generic;

namespace CymeMex.Utilities.Shared
{
	public static class ListExtension
	{
        public static void Shuffle<T>(this List<T> input)
        {
            Shuffle(input, new OrtusRandom());
        }

        /// <summary>
        /// Swaps elements from the end backward, so lists with zero or one element are left
        /// unchanged.
        /// </summary>
        public static void Shuffle<T>(this List<T> input, OrtusRandom random)
        {
            int n = input.Count;
            while (n > 1)
            {
                n--;
                int k = random.Next(n + 1);
                T temp = input[k];
                input[k] = input[n];
                input[n] = temp;
            }
        }

        /// <summary>
        /// Returns null when no card has that type.
        /// </summary>
        public static ICard FirstCardOfType(this IEnumerable<ICard> cards, CardType type)
        {
            return cards.FirstOrDefault(x => x.Type.Equals(type));
        }
	}
}
