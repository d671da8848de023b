/*
 * Declares two byte enums whose only members take their values from MxP2PConnectionMode and
 * MxCommandBuilder.MxChannelCommand.
 */
namespace MeldaLor
{
    public enum MxP2PConnectionMode_e : byte
    {
        MX_P2P_CONN_MODE_UDP = (byte)MxP2PConnectionMode.UDP
    }

    public enum MxTCPTaskResult : byte
    {
        TASK_RESULT_CHANGE_LIVE_STREAM = (byte)MxCommandBuilder.MxChannelCommand.CHANGE_LIVE_STREAM
    }
}
