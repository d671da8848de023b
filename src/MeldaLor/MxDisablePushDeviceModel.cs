/*
 * Carries one entry of the disable-push list by pairing a device UUID with its MxDeviceDBModel.
 * MxDisablePushManager reads mDeviceDbModel to process the entry and passes failed entries back to
 * the database helper.
 */
using System;
using System.Reflection;

namespace MeldaLor
{
    public class MxDisablePushDeviceModel : MxBaseDBClass
    {
        public String mDeviceUUID;
        public MxDeviceDBModel mDeviceDbModel;

        public MxDisablePushDeviceModel() { }

        public MxDisablePushDeviceModel(String deviceUUID, MxDeviceDBModel device)
        {
            try
            {
                mDeviceUUID = deviceUUID;
                mDeviceDbModel = device;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
    }
}
