/*
 * Declares an abstract multiplayer base holding an endpoint, which stores an address and port.
 */
namespace PlayerIOClient
{
	public abstract class Multiplayer
	{
		private readonly ServerEndpoint connectionEndpoint;
	}

	public sealed class ServerEndpoint
	{
		private readonly string address;
		private readonly int port;
	}
}
