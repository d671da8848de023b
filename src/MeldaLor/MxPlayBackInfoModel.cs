/*
 * This class contain the playback info model to be used to search the HDD recorder for playback also this model includes the device and channel model 
 * used to search the playback recording in the HDD.
 */

using System;

namespace MeldaLor
{
    /// <summary>
    /// Fields stay null for any parts the response does not contain, and the parameterless
    /// constructor leaves every field unset.
    /// </summary>
    public class MxPlayBackInfoModel
    {
        public  string mIndex { get; set; }
        public string mStartTime { get; set; }
        public string mStartTimeCmd { get; set; }
        public string mEndTime { get; set; }
        public string mEndTimeCmd { get; set; }
        public string mType { get; set; }
        public MxChannelDBModel mchannelModel { get; set; }
        public string mOverlapIndicator { get; set; }
        public string mHDDIndicator { get; set; }
        public string mHDDPartitionIndicator { get; set; }
        public string mPlaybackSource { get; set; }
        /// <summary>
        /// Holds the device type number; parsing reads the overlap and HDD fields only for types 1
        /// and 2 or for DVRTi devices.
        /// </summary>
        public int mDeviceModel { get; set; }
        public Boolean mIsDVRTiModel { get; set; }
        /// <summary>
        /// Device type and DVRTi flag are copied before parsing, so they are set even if parsing
        /// fails partway.
        /// </summary>
        public MxPlayBackInfoModel(string rspVal,MxDeviceDBModel deviceInfo)
        {
            mDeviceModel = deviceInfo.mModelDeviceTypeNo;
            mIsDVRTiModel = deviceInfo.mbIsDVRTiModel;
            parsePlaybackInfo(rspVal, deviceInfo);
        }
        public MxPlayBackInfoModel()
        {
        }
 
        private void parsePlaybackInfo(string rspVal,MxDeviceDBModel deviceInfo)
        {
            try
            {
                // StringSplitOptions.None keeps empty parts, so each field stays at its fixed
                // position.
                string[] responseValueArr = rspVal.Split(MxConstants.FSP, StringSplitOptions.None);
                for (int count = 0; count < responseValueArr.Length; count++)
                {
                   string responseValue = responseValueArr[count];
                    // Parts 0 to 4 map to index, start, end, channel and type. Later parts are
                    // handled by the device-dependent check below.
                    switch (count)
                    {
                        case 0: // Index
                                mIndex = responseValue;
                                break;
                        case 1: // StartTime
                        case 2: // EndTime
                            if (count == 1)
                            {
                                mStartTimeCmd = responseValue;
                            }else
                            {
                                mEndTimeCmd = responseValue;
                            }
                            // The raw value is kept in the Cmd field. The display form drops the
                            // first eight characters and puts colons after the second and fourth
                            // remaining ones. Example: abcdefgh123045 becomes 12:30:45. A value
                            // under twelve characters throws here and ends parsing.
                            responseValue = responseValue.Substring(8);
                            responseValue = responseValue.Insert(2, ":");
                            responseValue = responseValue.Insert(5, ":");
                            if (count == 1)
                            {
                                mStartTime = responseValue;
                            }else
                            {
                                mEndTime = responseValue;
                            }
                            break;
                        case 3: // Ch No
                            // The channel is matched by id in the device's channel list; null when
                            // none matches.
                            mchannelModel = deviceInfo.mChannelList.Find(channelDBmodel => { return channelDBmodel.mChannelID.Equals(responseValueArr[count]); });
                            break;
                        case 4: // Type
                            mType = responseValueArr[count];
                            break;

                    }
                    // Checked for every part, but only indices 5, 6 and 7 set anything, and index
                    // 7 also needs a DVRTi device.
                    if (deviceInfo.mModelDeviceTypeNo == 1 || deviceInfo.mModelDeviceTypeNo == 2 || deviceInfo.mbIsDVRTiModel)
                    {
                        if (count == 5)
                        {
                            mOverlapIndicator = responseValueArr[count];
                        }
                        if(count == 6)
                        {
                            mHDDIndicator = responseValueArr[count];
                        }
                        if (count == 7 && deviceInfo.mbIsDVRTiModel)
                        {
                            mHDDPartitionIndicator = responseValueArr[count];

                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure stops parsing; fields set earlier keep their values.
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
    }
}
