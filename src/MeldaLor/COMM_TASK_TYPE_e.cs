namespace MeldaLor
{
    // Task type ids of the PTZ/RPB tasks; values follow MxCommandBuilder.MxChannelCommand / MxRPBCommand
    public static class COMM_TASK_TYPE_e
    {
        /// <summary>
        /// Each cast must fit a byte; a command value outside 0 to 255 stops these constants from
        /// compiling.
        /// </summary>
        public const byte DVRIP_PTZ_SET_PANTILT = (byte)MxCommandBuilder.MxChannelCommand.SET_PAN_TILT;
        public const byte DVRIP_PTZ_SET_ZOOM = (byte)MxCommandBuilder.MxChannelCommand.SET_ZOOM;
        public const byte DVRIP_RPB_PLAY_STREAM_ID = (byte)MxCommandBuilder.MxRPBCommand.GET_PLAY_STREAM_ID;
    }
}
