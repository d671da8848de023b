/*
 * Declares an empty interface, so implementing it requires no members.
 */
namespace MeldaLor
{
    public interface IMxCameraSearchAdapter
    {
    }
}
