namespace MeldaLor
{
    // MxDeviceDBModel.mModelDeviceTypeNo values (D = 0, N = 1, H = 2 from the login model string)
    public enum MxProductType : int
    {
        /// <summary>
        /// Dvr and Nvr reuse the device-type enum values, so they track any change to it.
        /// </summary>
        Dvr = (int)MxDeviceDBModel.MxDeviceType_e.DEVICE_TYPE_DVR,
        Nvr = (int)MxDeviceDBModel.MxDeviceType_e.DEVICE_TYPE_NVR,
        IpCam = 3
    }

    public static class MxResultCodeDefs
    {
        public static readonly sbyte RESULT_ERR_SENDODEVICEFAIL = MxError.ERR_SEND_TO_SOCK;
    }
}
