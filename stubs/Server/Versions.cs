// Stand-in for the game's web server: dotted version numbers compared part by part.
namespace Server
{
	internal static class Versions
	{
		/// <summary>
		/// False for a missing or non-numeric version; a missing part counts as 0.
		/// </summary>
		public static bool AtLeast(string version, string minimum)
		{
			if (version == null) {
				return false;
			}
			string[] parts = version.Split('.');
			string[] minimumParts = minimum.Split('.');
			for (int i = 0; i < System.Math.Max(parts.Length, minimumParts.Length); i++) {
				int part = 0, minimumPart = 0;
				if (i < parts.Length && !int.TryParse(parts[i], out part)) {
					return false;
				}
				if (i < minimumParts.Length) {
					int.TryParse(minimumParts[i], out minimumPart);
				}
				if (part != minimumPart) {
					return part > minimumPart;
				}
			}
			return true;
		}
	}
}
