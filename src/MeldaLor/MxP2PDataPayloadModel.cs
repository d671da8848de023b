/*
 * An empty type with no fields, so it carries no data.
 */
namespace MeldaLor
{
    public class MxP2PDataPayloadModel
    {
        public MxP2PDataPayloadModel() { }
    }
}
