/*
 * Returns the difficulty mode after the given one, wrapping from High back to Low.
 */
namespace CymeMex.Models.v1
{
	public static class AIDifficultyModeExtensions
	{
		public static AIDifficultyMode NextDifficultyMode (this AIDifficultyMode mode)
		{
			if (mode == AIDifficultyMode.High) {
				return AIDifficultyMode.Low;
			}
			
			return (AIDifficultyMode)((int)mode + 1);
		}
	}
}
