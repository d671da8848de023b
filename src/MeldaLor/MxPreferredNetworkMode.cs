/*
 * Like MxNetworkType but with AUTO at 0, which moves PUBLIC, PRIVATE and NONE up by one, so
 * casting between the two changes meaning.
 */
namespace MeldaLor
{
    public enum MxPreferredNetworkMode
    {
        AUTO,
        PUBLIC,
        PRIVATE,
        NONE
    };

}
