using System.IO;
using Google.Protobuf;

namespace PlayerIOClient.Internal.MPB
{
	/// <summary>
	/// Reads the protocol-buffers wire format through Google.Protobuf.
	/// </summary>
	internal class StreamMpbInputDecoder
	{
		private readonly CodedInputStream input;

		private StreamMpbInputDecoder(CodedInputStream input)
		{
			this.input = input;
		}

		public static StreamMpbInputDecoder CreateInstance(Stream stream)
		{
			return new StreamMpbInputDecoder(new CodedInputStream(stream, true));
		}

		public uint ReadTag()
		{
			return input.ReadTag();
		}

		/// <summary>
		/// Skips the field whose tag was read last, which MpbInput.Skip passes back.
		/// </summary>
		public void SkipField(uint tag)
		{
			input.SkipLastField();
		}

		public int ReadInt32()
		{
			return input.ReadInt32();
		}

		public bool ReadBool()
		{
			return input.ReadBool();
		}

		public string ReadString()
		{
			return input.ReadString();
		}
	}
}
