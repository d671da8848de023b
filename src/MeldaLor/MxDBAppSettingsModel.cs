/*
 * Holds app-wide settings stored as a database model: a device UUID, the latest local port, a
 * logging switch and a notification token.
 */
using System;

namespace MeldaLor
{
    public class MxDBAppSettingsModel : MxBaseDBClass
    {
        public String mDeviceUUID { get; set; }
        public int mLatestLocalPort { get; set; }
        public bool enableLog { get; set; }
        public String mNotificationToken { get; set; }

        public MxDBAppSettingsModel()
        {
        }
    }
}
