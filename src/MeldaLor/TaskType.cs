/*
 * Its one member takes the byte value of the POLL device command.
 */
namespace MeldaLor
{
    public enum TaskType : byte
    {
        BOTH_SEND_RECV = (byte)MxCommandBuilder.MxDeviceCommand.POLL
    }
}
