/*
 * Receive strategy: EOM is 0, and LEN is implicitly 1.
 */
namespace MeldaLor
{
    public enum SOCKET_RECEIVE_TYPE_e
    {
        SOCKET_RECEIVE_EOM = 0,
        SOCKET_RECEIVE_LEN
    }
}
