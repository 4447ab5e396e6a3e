/*
 * Protobuf wire types with their encoded numbers, held in a tag's low three bits.
 */
namespace PlayerIOClient.Internal.MPB
{
	internal enum WireType : uint
	{
		Varint = 0,
		Fixed64 = 1,
		LengthDelimited = 2,
		StartGroup = 3,
		EndGroup = 4,
		Fixed32 = 5
	}
}
