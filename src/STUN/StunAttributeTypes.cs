/*
 * Names the 16-bit STUN attribute type codes, numbered consecutively from 0x0000 (MappedAddress)
 * to 0x000A (ReflectedFrom).
 */
namespace STUN
{
    public enum StunAttributeTypes : ushort
    {
        MappedAddress = 0x0000,
        ResponseAddress = 0x0001,
        ChangeRequest = 0x0002,
        SourceAddress = 0x0003,
        ChangedAddress = 0x0004,
        Username = 0x0005,
        Password = 0x0006,
        MessageIntegrity = 0x0007,
        ErrorCode = 0x0008,
        UnknownAttributes = 0x0009,
        ReflectedFrom = 0x000A
    }
}
