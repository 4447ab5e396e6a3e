/*
 * Messages size, write and read themselves; Serialize receives the object CalculateSize received.
 */
namespace PlayerIOClient.Internal.MPB
{
    internal interface IMpbMessage 
    {
        void Serialize(WriteOnlyMpbOutput writer, object sizeCacheId); // Write
        void Deserialize(MpbInput reader); // Read
        int CalculateSize(object cacheId); // Size
    }
}
