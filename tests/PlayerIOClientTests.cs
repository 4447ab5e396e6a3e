using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using PlayerIOClient;
using PlayerIOClient.Internal;
using PlayerIOClient.Internal.MPB;
using UnityEngine;
using Xunit;

// The engine stand-in, the event manager and the game's managers are static, as in one player.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlayerIOClientTests : IDisposable
{
	public PlayerIOClientTests()
	{
		EngineHost.Reset();
		PlayerIO.UnityInit(new GameObject("owner").AddComponent<MonoBehaviour>());
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("PLAYERIO_API", null);
	}

	private static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>
	/// Connects to the API at port and runs frames until a callback; returns the client or error.
	/// </summary>
	private static object Connect(int port, string gameId)
	{
		Environment.SetEnvironmentVariable("PLAYERIO_API", "http://127.0.0.1:" + port + "/api");
		object result = null;
		PlayerIO.Connect(gameId, "public", "user1", null, "partner", c => result = c, e => result = e);
		// Fails the test if neither callback has fired within the limit passed to RunUntil.
		Assert.True(EngineHost.RunUntil(() => result != null, 20000));
		return result;
	}

	[Fact]
	public void ConnectHandsOnAClientWhoseGameFSUsesTheServersMap()
	{
		int port = FreePort();
		// With this map, /a.swf is served from the v2 path on the plain host, and other files from
		// the secure host when secure is asked for.
		PlayerIOServer.StandInServer server = new PlayerIOServer.StandInServer(port, "cdnmap|http://cdn/g|/a.swf|/v2/a.swf|cdnmapsecure|https://cdn/g");
		try
		{
			Client client = Assert.IsAssignableFrom<Client>(Connect(port, "mapped-game"));
			Assert.Equal("http://cdn/g/v2/a.swf", client.GameFS.GetUrl("/a.swf"));
			Assert.Equal("https://cdn/g/b.png", client.GameFS.GetUrl("/b.png", true));
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void AnErrorReplyReachesTheErrorCallbackAsCodeAndText()
	{
		int port = FreePort();
		PlayerIOServer.StandInServer server = new PlayerIOServer.StandInServer(port, null);
		try
		{
			// The empty game id draws an error reply, which arrives as "code; text".
			PlayerIOError error = Assert.IsType<PlayerIOError>(Connect(port, ""));
			Assert.Equal("GeneralError; No game id was given", error.Message);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void AnUnreachableServerGivesGeneralError()
	{
		PlayerIOError error = Assert.IsType<PlayerIOError>(Connect(FreePort(), "g"));
		Assert.StartsWith("GeneralError; ", error.Message);

		// A call whose failures are registration errors gets one, not null.
		object result = null;
		// A null error becomes the string "null", so the wait still ends and IsType then fails
		// instead of timing out.
		PlayerIO.GetChannel().Call<PlayerIOChannel.ConnectArgs, PlayerIOChannel.ConnectOutput, PlayerIORegistrationError>(10, new PlayerIOChannel.ConnectArgs(), null, e => result = e ?? (object)"null");
		Assert.True(EngineHost.RunUntil(() => result != null, 20000));
		Assert.StartsWith("GeneralError; ", Assert.IsType<PlayerIORegistrationError>(result).Message);
	}

	[Fact]
	public void ConnectBeforeUnityInitThrows()
	{
		// Clears the owner set in the constructor.
		PlayerIO.UnityInit(null);
		PlayerIOError error = Assert.Throws<PlayerIOError>(() => PlayerIO.Connect("g", "c", "u", null, null, null, null));
		Assert.StartsWith("GeneralError; ", error.Message);
	}

	[Fact]
	public void GameFSWithoutAMapUsesTheDefaultHostAndNeedsALeadingSlash()
	{
		PlayerIOClient.Internal.GameFS gameFS = new PlayerIOClient.Internal.GameFS(null, "unmapped-game");
		Assert.Equal("http://r.playerio.com/r/unmapped-game/x.png", gameFS.GetUrl("/x.png"));
		Assert.Equal("https://r.playerio.com/r/unmapped-game/x.png", gameFS.GetUrl("/x.png", true));
		Assert.Throws<PlayerIOError>(() => gameFS.GetUrl("x.png"));
	}

	[Fact]
	public void TheCodecSkipsUnknownFieldsAndRefusesAWrongWireType()
	{
		PlayerIOChannel.ErrorMessage error = new PlayerIOChannel.ErrorMessage { ErrorCode = 7, Message = "text" };
		byte[] known = MpbSerializer.Serialize(error);
		// Field 9, a varint 150, then the known fields.
		byte[] withUnknown = new byte[known.Length + 3];
		// Tag for field 9 with wire type 0 (varint); 0x96 0x01 decodes as 0x16 + 1*128 = 150.
		withUnknown[0] = 9 << 3;
		withUnknown[1] = 0x96;
		withUnknown[2] = 0x01;
		known.CopyTo(withUnknown, 3);
		PlayerIOChannel.ErrorMessage read = MpbSerializer.Deserialize<PlayerIOChannel.ErrorMessage>(new MemoryStream(withUnknown));
		Assert.Equal(7, read.ErrorCode);
		Assert.Equal("text", read.Message);

		// Field 1 (the code) sent as a string.
		byte[] wrong = { 1 << 3 | 2, 1, (byte)'x' };
		Assert.Throws<MpbException.WrongWireTypeException>(() => MpbSerializer.Deserialize<PlayerIOChannel.ErrorMessage>(new MemoryStream(wrong)));
	}
}
