/*
 * Three-state result in which a field that has never been assigned reads as NONE.
 */
namespace MeldaLor
{
    public enum NetworkAvailableState
    {
        NONE,
        SUCCESS,
        FAILURE
    };
}
