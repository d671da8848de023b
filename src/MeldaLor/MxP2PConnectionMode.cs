/*
 * Transport choice stored in a byte: TCP is 0, UDP is 1.
 */
namespace MeldaLor
{
    public enum MxP2PConnectionMode : byte
    {
        TCP = 0,
        UDP = 1,
    };
}
