/*
 * Reads protobuf fields from a stream through Google.Protobuf's CodedInputStream. Callers loop on
 * ReadHeader to get each field number and wire type, then read the value with a typed method or
 * Skip it.
 */
using System.IO;
using Google.Protobuf;

namespace PlayerIOClient.Internal.MPB
{
	internal class MpbInput
	{
		private const int TagTypeBits = 3;
		private const uint TagTypeMask = (1U << TagTypeBits) - 1;
		
		//Input decoder
		private readonly CodedInputStream input;
		
		//Recursion limit
		private int recursionDepth = 0;
		private int recursionLimit = 100;
		
		
		//Constructor:
		//************
		
		public MpbInput(Stream input)
		{
			this.input = new CodedInputStream(input, true);
		}
		
		
		//Methods:
		//********
		
		public bool ReadHeader(out int fieldNumber, out WireType wireType)
		{
			uint tag = input.ReadTag();
			// ReadTag returns 0 at end of input, which ends the caller's field loop.
			if (tag != 0)
			{
				// Example: tag 18 gives field 18 >> 3 = 2 and wire type 18 & 7 = 2.
				fieldNumber = (int)tag >> TagTypeBits;
				wireType = (WireType)(tag & TagTypeMask);
				return true;
			}
			else
			{
				fieldNumber = 0;
				wireType = WireType.Varint;
				return false;
			}
		}
		
		public void Skip(int fieldNumber, WireType wireType)
		{
			// Skip always follows the ReadHeader that read this field's tag.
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
