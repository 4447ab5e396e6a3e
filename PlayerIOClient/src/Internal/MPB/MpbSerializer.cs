/*
 * Turns messages into bytes and back. Serialize allocates exactly CalculateSize bytes, then writes
 * the message into them.
 */
using System.IO;

namespace PlayerIOClient.Internal.MPB
{
    internal class MpbSerializer
    {
        public static T Deserialize<T>(Stream stream) where T : IMpbMessage, new()
        {
	        T tm = new T();
	        Deserialize(stream, tm);
	        return tm;
        }

        public static void Deserialize(Stream stream, IMpbMessage message)
        {
            message.Deserialize(new MpbInput(stream));
        }

	    public static byte[] Serialize(IMpbMessage msg)
        {
            // The same object goes to CalculateSize and Serialize, so any sizes a message caches
            // are tied to this one call.
            var cache = new object();
            byte[] data = new byte[msg.CalculateSize(cache)];
            var output = new WriteOnlyMpbOutput(data);
            msg.Serialize(output, cache);
            output.Flush();
            return data;
        }
    }
}
