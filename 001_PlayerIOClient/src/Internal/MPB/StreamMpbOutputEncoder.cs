using Google.Protobuf;

namespace PlayerIOClient.Internal.MPB
{
	/// <summary>
	/// Writes the protocol-buffers wire format into a caller-sized array through Google.Protobuf.
	/// </summary>
	internal class StreamMpbOutputEncoder
	{
		private readonly CodedOutputStream output;

		private StreamMpbOutputEncoder(CodedOutputStream output)
		{
			this.output = output;
		}

		public static StreamMpbOutputEncoder CreateInstance(byte[] buffer)
		{
			return new StreamMpbOutputEncoder(new CodedOutputStream(buffer));
		}

		public void Flush()
		{
			output.Flush();
		}

		public void WriteTag(int fieldNumber, WireType type)
		{
			output.WriteTag(fieldNumber, (Google.Protobuf.WireFormat.WireType)type);
		}

		public void WriteInt32NoTag(int value)
		{
			output.WriteInt32(value);
		}

		public void WriteBoolNoTag(bool value)
		{
			output.WriteBool(value);
		}

		public void WriteStringNoTag(string value)
		{
			output.WriteString(value);
		}

		public static int ComputeTagSize(int fieldNumber)
		{
			return CodedOutputStream.ComputeTagSize(fieldNumber);
		}

		public static int ComputeInt32SizeNoTag(int value)
		{
			return CodedOutputStream.ComputeInt32Size(value);
		}

		public static int ComputeBoolSizeNoTag(bool value)
		{
			return CodedOutputStream.ComputeBoolSize(value);
		}

		public static int ComputeStringSizeNoTag(string value)
		{
			return CodedOutputStream.ComputeStringSize(value);
		}
	}
}
