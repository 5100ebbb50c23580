/*
 * Enumerations for a connection's life-cycle states, the supported request verbs, and the
 * protocols a connection can carry.
 */
namespace BestHTTP
{
	internal enum HTTPConnectionStates
	{
		Initial,
		Processing,
		Redirected,
		Upgraded,
		WaitForProtocolShutdown,
		WaitForRecycle,
		Free,
		Closed
	}

	public enum HTTPMethods
	{
		Get,
		Head,
		Post,
		Put,
		Delete,
		Patch
	}

	internal enum SupportedProtocols
	{
		HTTP,
		WebSocket
	}
}
