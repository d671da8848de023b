/*
 * Integer failure codes: 1 stands alone, 101 to 107 run consecutively, and 300 to 302 form a
 * separate band. Casting any other number gives an unnamed value.
 */
namespace MeldaLor
{
    public enum MxP2PConnectionFailureMsgType
    {
        INCOMPLETE_DATA = 1,
        INVALID_DEVICE_ID = 101,
        DEVICE_OFFLINE = 102,
        INVALID_DATA = 103,
        CLIENT_NOT_ACTIVE = 104,
        SESSION_NOT_AVAILABLE = 105,
        RESOURCE_NOT_AVAILABLE = 106,
        STUN_NOT_RESOLVE = 107,
        RELAY_FALLBACK_FAIL = 300,
        ALLOCATION_QUOTA_REACHED = 301,
        INSUFFICIENT_CAPACITY = 302
    };
}
