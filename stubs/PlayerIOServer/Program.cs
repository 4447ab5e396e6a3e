// Stand-in for the PlayerIO web API. It listens on 127.0.0.1 and answers POST <endpoint>/10
// (connect) in the reply format that the client library reads: a token block (byte 1, the length
// in two bytes, high first, the token), then status byte 1 and the connect reply, or a flag byte 0,
// status byte 0 and an error message. Every answer is computed from the request.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Google.Protobuf;

namespace PlayerIOServer
{
	public class StandInServer
	{
		private const int ConnectMethod = 10;
		private readonly HttpListener listener = new HttpListener();
		private readonly string redirectMap;

		/// <summary>
		/// Starts answering on 127.0.0.1:port; redirectMap is the GameFS map handed to every client.
		/// </summary>
		public StandInServer(int port, string redirectMap)
		{
			this.redirectMap = redirectMap;
			this.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			this.listener.Start();
			new Thread(this.Serve) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			this.listener.Close();
		}

		public static void Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: PlayerIOServer <port> [gameFS redirect map]");
				Environment.Exit(2);
			}
			new StandInServer(int.Parse(args[0]), args.Length > 1 ? args[1] : null);
			Console.WriteLine("PlayerIO stand-in listening on http://127.0.0.1:" + args[0] + "/api");
			Thread.Sleep(Timeout.Infinite);
		}

		private void Serve()
		{
			while (this.listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = this.listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				MemoryStream body = new MemoryStream();
				context.Request.InputStream.CopyTo(body);
				byte[] reply = this.Answer(context.Request.Url.AbsolutePath, body.ToArray());
				context.Response.OutputStream.Write(reply, 0, reply.Length);
				context.Response.Close();
			}
		}

		private byte[] Answer(string path, byte[] request)
		{
			if (!path.EndsWith("/" + ConnectMethod))
			{
				return Error("Unknown method: " + path);
			}
			string[] fields = new string[6];
			CodedInputStream input = new CodedInputStream(request);
			uint tag;
			while ((tag = input.ReadTag()) != 0)
			{
				int number = WireFormat.GetTagFieldNumber(tag);
				if (number < fields.Length && WireFormat.GetTagWireType(tag) == WireFormat.WireType.LengthDelimited)
				{
					fields[number] = input.ReadString();
				}
				else
				{
					input.SkipLastField();
				}
			}
			if (string.IsNullOrEmpty(fields[1]))
			{
				return Error("No game id was given");
			}
			byte[] token = Encoding.UTF8.GetBytes(Guid.NewGuid().ToString("N"));
			MemoryStream reply = new MemoryStream();
			reply.Write(new byte[] { 1, (byte)(token.Length >> 8), (byte)token.Length }, 0, 3);
			reply.Write(token, 0, token.Length);
			reply.WriteByte(1);
			CodedOutputStream output = new CodedOutputStream(reply);
			WriteString(output, 1, Encoding.UTF8.GetString(token));
			WriteString(output, 2, fields[3]);
			WriteString(output, 4, this.redirectMap);
			WriteString(output, 5, fields[5]);
			output.Flush();
			return reply.ToArray();
		}

		private static byte[] Error(string message)
		{
			MemoryStream reply = new MemoryStream();
			reply.Write(new byte[] { 0, 0 }, 0, 2);
			CodedOutputStream output = new CodedOutputStream(reply);
			// Field 1, the code, is GeneralError (0) and so left out.
			WriteString(output, 2, message);
			output.Flush();
			return reply.ToArray();
		}

		private static void WriteString(CodedOutputStream output, int field, string value)
		{
			if (value != null)
			{
				output.WriteTag(field, WireFormat.WireType.LengthDelimited);
				output.WriteString(value);
			}
		}
	}
}
