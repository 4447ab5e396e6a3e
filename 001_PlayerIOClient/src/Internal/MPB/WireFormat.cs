namespace PlayerIOClient.Internal.MPB
{
	internal static class WireFormat
	{
		public static uint MakeTag(int fieldNumber, WireType wireType)
		{
			return Google.Protobuf.WireFormat.MakeTag(fieldNumber, (Google.Protobuf.WireFormat.WireType)wireType);
		}
	}
}
