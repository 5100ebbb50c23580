/*
 * Contract for an object that reports its WebSocket frame type and produces that frame as a byte
 * array.
 */
namespace BestHTTP.WebSocket.Frames
{
	public interface IWebSocketFrameWriter
	{
		WebSocketFrameTypes Type { get; }

		byte[] Get();
	}
}
