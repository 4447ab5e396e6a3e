namespace PlayerIOClient.Internal.MPB
{
	internal static class MpbOutput
	{
		/// <summary>
		/// The other size helpers exclude the tag, so callers add this once per tagged field.
		/// </summary>
		public static int GetTagSize(int fieldNumber)
		{
			return StreamMpbOutputEncoder.ComputeTagSize(fieldNumber);
		}

		public static int GetInt32Size(int value)
		{
			return StreamMpbOutputEncoder.ComputeInt32SizeNoTag(value);
		}

		public static int GetBoolSize(bool value)
		{
			return StreamMpbOutputEncoder.ComputeBoolSizeNoTag(value);
		}
		
		public static int GetStringSize(string value)
		{
			return StreamMpbOutputEncoder.ComputeStringSizeNoTag(value);
		}

	}

	internal class WriteOnlyMpbOutput
	{
		private StreamMpbOutputEncoder output;


		/// <summary>
		/// The encoder writes into this caller-sized array, so it must hold the whole message as
		/// sized by CalculateSize.
		/// </summary>
		public WriteOnlyMpbOutput(byte[] output)
		{
			this.output = StreamMpbOutputEncoder.CreateInstance(output);
		}

		public void Flush()
		{
			output.Flush();
		}

		public void WriteTag(int fieldNumber, WireType type)
		{
			output.WriteTag(fieldNumber, type);
		}

		public void WriteInt32(int value)
		{
			output.WriteInt32NoTag(value);
		}

		public void WriteBool(bool value)
		{
			output.WriteBoolNoTag(value);
		}

		public void WriteString(string value)
		{
			output.WriteStringNoTag(value);
		}
	}
}
