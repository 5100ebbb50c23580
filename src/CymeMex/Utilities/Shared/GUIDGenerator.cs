/*
 * Returns a new random GUID as its default hyphenated string.
 */
using System;

namespace CymeMex.Utilities.Shared
{
	public class GUIDGenerator
	{
		public GUIDGenerator() {}

		public static String NewGuid()
		{
			return Guid.NewGuid().ToString();
		}
	}
}
