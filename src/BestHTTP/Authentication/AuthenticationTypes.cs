/*
 * Lists the HTTP authentication schemes; Unknown is zero, so it is the enum's default value.
 */
namespace BestHTTP.Authentication
{
	public enum AuthenticationTypes
	{
		Unknown,
		Basic,
		Digest
	}
}
