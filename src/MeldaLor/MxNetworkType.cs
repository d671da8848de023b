/*
 * Int-backed network kind: PUBLIC is 0, PRIVATE is 1, NONE is 2.
 */
namespace MeldaLor
{
    public enum MxNetworkType
    {
        PUBLIC,
        PRIVATE,
        NONE
    };
}
