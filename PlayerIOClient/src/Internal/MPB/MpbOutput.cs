/*
 * Size helpers and a writer over Google.Protobuf's CodedOutputStream. Message code sums tag and
 * value sizes to size a byte array, then writes tags and values into it.
 */
using Google.Protobuf;

namespace PlayerIOClient.Internal.MPB
{
	internal static class MpbOutput
	{
		public static int GetTagSize(int fieldNumber)
		{
			return CodedOutputStream.ComputeTagSize(fieldNumber);
		}

		public static int GetInt32Size(int value)
		{
			return CodedOutputStream.ComputeInt32Size(value);
		}

		public static int GetBoolSize(bool value)
		{
			return CodedOutputStream.ComputeBoolSize(value);
		}
		
		public static int GetStringSize(string value)
		{
			return CodedOutputStream.ComputeStringSize(value);
		}

	}

	internal class WriteOnlyMpbOutput
	{
		private CodedOutputStream output;


		/// <summary>
		/// The array has a fixed length, so it must be sized to hold every write before any writing
		/// starts.
		/// </summary>
		public WriteOnlyMpbOutput(byte[] output)
		{
			this.output = new CodedOutputStream(output);
		}

		public void Flush()
		{
			output.Flush();
		}

		public void WriteTag(int fieldNumber, WireType type)
		{
			// The cast holds because the enum values match the protobuf wire-type numbers 0 to 5.
			output.WriteTag(fieldNumber, (WireFormat.WireType)type);
		}

		public void WriteInt32(int value)
		{
			output.WriteInt32(value);
		}

		public void WriteBool(bool value)
		{
			output.WriteBool(value);
		}

		public void WriteString(string value)
		{
			output.WriteString(value);
		}
	}
}
