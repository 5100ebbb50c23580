namespace CymeMex.Webservice
{
	/// <summary>
	/// The web service host used when CymeMexSettings.CustomServerURL is not set: the stand-in
	/// server's default address on this machine. ActiveHostTag follows the version on the About
	/// panel, naming the host in use.
	/// </summary>
	public static class Constants
	{
		public const string ActiveHost = "http://localhost:5080/";
		public const string ActiveHostTag = " (local)";
	}
}
