/*
 * Declares MxEventsLRCDBModel as a subclass of MxEventsDBModel that adds no members.
 */
namespace MeldaLor
{
    public class MxEventsLRCDBModel : MxEventsDBModel
    {
    }
}
