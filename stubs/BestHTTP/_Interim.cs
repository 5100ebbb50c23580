// Stand-in for the BestHTTP plug-in: the request and response types named by the game's logging, until the full stand-in replaces this file.
namespace BestHTTP
{
	public class HTTPRequest { }
	public class HTTPResponse { }
}
