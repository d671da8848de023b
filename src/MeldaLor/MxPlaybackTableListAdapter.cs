/*
 * Supplies display strings for a table of one device's playback recordings, reading row data from
 * an MxPlaybackInfoListHelperModel. Each row accessor indexes the helper's mPlaybackInfoList by
 * row number. Every accessor catches its own exceptions, logs them and returns what it holds so
 * far. That value starts as an empty string for row text, null for the date and the record, and
 * zero for the count. getTypeOfPlayback turns the row's numeric record type into readable labels,
 * choosing among them by the device's capability flags. dispose, which the finalizer also runs,
 * empties and detaches the helper's list and device; after that every accessor falls back to its
 * starting value.
 */
using System;

using Android.Content;
using Android.Views;
using Android.Widget;


namespace MeldaLor
{
    public class MxPlaybackTableListAdapter : MxBaseAdapter
    {
        /// <summary>
        /// Shared helper model. dispose clears its list in place, so any other holder of the same
        /// helper or list sees it emptied.
        /// </summary>
        MxPlaybackInfoListHelperModel mPlaybackinfoModel;
        /// <summary>
        /// Stays empty when the constructor fails, for example when the helper or its device is
        /// null.
        /// </summary>
        public string mPageTitle = string.Empty;

        public MxPlaybackTableListAdapter(MxApplication _app, MxPlaybackInfoListHelperModel playbackinfoModel) : base(_app)
        {
            try
            {
                this.mPlaybackinfoModel = playbackinfoModel;
                // Built as "Device: " followed by the device name, so a device named Gate gives
                // "Device: Gate".
                this.mPageTitle = string.Format("Device: {0}", 
                    this.mPlaybackinfoModel.mDeviceInfo.mDeviceName);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Like the other row accessors, this returns an empty string for a negative or too-large
        /// row number, a null list or a disposed adapter, because the indexer's exception is caught
        /// and logged.
        /// </summary>
        public string getStartTime(int rowNo)
        {
            string starttime = "";
            try
            {
                starttime = this.mPlaybackinfoModel.mPlaybackInfoList[rowNo].mStartTime;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
            return starttime;
        }
        public string getEndTime(int rowNo)
        {
            string endtime = "";
            try
            {
                endtime = this.mPlaybackinfoModel.mPlaybackInfoList[rowNo].mEndTime;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
            return endtime;
        }
        public string getCamera(int rowNo)
        {
            string cameraname = "";
            try
            {
                // Reads the channel name through the row's channel model; a null channel model
                // also yields the empty string.
                cameraname = this.mPlaybackinfoModel.mPlaybackInfoList[rowNo].mchannelModel.mChannelName;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
            return cameraname;
        }
        /// <summary>
        /// Maps the row's numeric record type to a label made of MxPlaybackRecordType_e member
        /// names joined with " + ". The label depends on whether the device has model type 0 with
        /// mbIsDVRTiModel false, and for the higher codes on mbIsPBKTypeCosecSupported. Where no
        /// branch applies, the raw code text is returned unchanged.
        /// </summary>
        public string getTypeOfPlayback(int rowNo)
        {
            string typeofplayback = "";
            try
            {
                // The raw text is stored before parsing, so a non-numeric type makes int.Parse
                // throw and the method returns that raw text; a null type throws in the same way
                // and returns null.
                typeofplayback = this.mPlaybackinfoModel.mPlaybackInfoList[rowNo].mType;

                MxDeviceDBModel deviceDBModel = this.mPlaybackinfoModel.mDeviceInfo;

                // Enum ToString yields the member name. For example, code 3 on a device with model
                // type 2 becomes "Manual + Alarm", while on a model-type-0 device with
                // mbIsDVRTiModel false it becomes "Schedule".
                switch (int.Parse(typeofplayback))
                {
                    // Code 0 is relabelled only for model-type-0 devices with mbIsDVRTiModel
                    // false; any other device gets "0" back.
                    case 0:
                        if (deviceDBModel.mModelDeviceTypeNo == 0 && !deviceDBModel.mbIsDVRTiModel)
                        {
                            typeofplayback = MxPlaybackRecordType_e.All.ToString();
                        }
                        break;
                    case 1:
                        typeofplayback = MxPlaybackRecordType_e.Manual.ToString();
                        break;
                    // Code 2 yields Alarm whichever branch runs.
                    case 2:
                        if (deviceDBModel.mModelDeviceTypeNo == 0 && !deviceDBModel.mbIsDVRTiModel)
                        {
                            typeofplayback = MxPlaybackRecordType_e.Alarm.ToString();
                        }
                        else
                        {
                            typeofplayback = MxPlaybackRecordType_e.Alarm.ToString();
                        }
                        break;
                    case 3:
                        if (deviceDBModel.mModelDeviceTypeNo == 0 && !deviceDBModel.mbIsDVRTiModel)
                        {
                            typeofplayback = MxPlaybackRecordType_e.Schedule.ToString();
                        }
                        else
                        {
                            typeofplayback = string.Format("{0} + {1}", MxPlaybackRecordType_e.Manual.ToString(), MxPlaybackRecordType_e.Alarm.ToString());
                        }
                        break;
                    // Code 4 gives Motion on model-type-0 devices with mbIsDVRTiModel false and
                    // Schedule on all others.
                    case 4:
                        if (deviceDBModel.mModelDeviceTypeNo == 0 && !deviceDBModel.mbIsDVRTiModel)
                        {
                            typeofplayback = MxPlaybackRecordType_e.Motion.ToString();
                        }
                        else
                        {
                            typeofplayback = MxPlaybackRecordType_e.Schedule.ToString();
                        }
                        break;
                    // Codes 5 and 6 give the same combined label whether or not
                    // mbIsPBKTypeCosecSupported is set.
                    case 5:
                        if (deviceDBModel.mbIsPBKTypeCosecSupported)
                        {
                            typeofplayback = string.Format("{0} + {1}",
                                MxPlaybackRecordType_e.Manual.ToString(), MxPlaybackRecordType_e.Schedule.ToString());
                        }
                        else
                        {
                            typeofplayback = string.Format("{0} + {1}",
                                MxPlaybackRecordType_e.Manual.ToString(), MxPlaybackRecordType_e.Schedule.ToString());
                        }
                        break;
                    case 6:
                        if (deviceDBModel.mbIsPBKTypeCosecSupported)
                        {
                            typeofplayback = string.Format("{0} + {1}",
                                MxPlaybackRecordType_e.Alarm.ToString(), MxPlaybackRecordType_e.Schedule.ToString());
                        }
                        else
                        {
                            typeofplayback = string.Format("{0} + {1}",
                                MxPlaybackRecordType_e.Alarm.ToString(), MxPlaybackRecordType_e.Schedule.ToString());
                        }
                        break;
                    // Code 7 spells out Manual + Alarm + Schedule when Cosec is supported, and
                    // collapses to All otherwise.
                    case 7:
                        if (deviceDBModel.mbIsPBKTypeCosecSupported)
                        {
                            typeofplayback = string.Format("{0} + {1} + {2}",
                                MxPlaybackRecordType_e.Manual.ToString(), MxPlaybackRecordType_e.Alarm.ToString(), MxPlaybackRecordType_e.Schedule.ToString());
                        }
                        else
                        {
                            typeofplayback = MxPlaybackRecordType_e.All.ToString();
                        }
                        break;
                    // Codes 8 through 15 are relabelled only when mbIsPBKTypeCosecSupported is
                    // set; otherwise the raw code, such as "9", is returned.
                    case 8:
                        if (deviceDBModel.mbIsPBKTypeCosecSupported)
                        {
                            typeofplayback = MxPlaybackRecordType_e.Cosec.ToString();
                        }
                        break;
                    case 9:
                        if (deviceDBModel.mbIsPBKTypeCosecSupported)
                        {
                            typeofplayback = string.Format("{0} + {1}",
                                MxPlaybackRecordType_e.Cosec.ToString(), MxPlaybackRecordType_e.Manual.ToString());
                        }
                        break;
                    case 10:
                        if (deviceDBModel.mbIsPBKTypeCosecSupported)
                        {
                            typeofplayback = string.Format("{0} + {1}",
                                MxPlaybackRecordType_e.Cosec.ToString(), MxPlaybackRecordType_e.Alarm.ToString());
                        }
                        break;
                    case 11:
                        if (deviceDBModel.mbIsPBKTypeCosecSupported)
                        {
                            typeofplayback = string.Format("{0} + {1} + {2}",
                                MxPlaybackRecordType_e.Cosec.ToString(), MxPlaybackRecordType_e.Alarm.ToString(), MxPlaybackRecordType_e.Manual.ToString());
                        }
                        break;
                    case 12:
                        if (deviceDBModel.mbIsPBKTypeCosecSupported)
                        {
                            typeofplayback = string.Format("{0} + {1}",
                                MxPlaybackRecordType_e.Cosec.ToString(), MxPlaybackRecordType_e.Schedule.ToString());
                        }
                        break;
                    case 13:
                        if (deviceDBModel.mbIsPBKTypeCosecSupported)
                        {
                            typeofplayback = string.Format("{0} + {1} + {2}",
                                MxPlaybackRecordType_e.Cosec.ToString(), MxPlaybackRecordType_e.Schedule.ToString(), MxPlaybackRecordType_e.Manual.ToString());
                        }
                        break;
                    case 14:
                        if (deviceDBModel.mbIsPBKTypeCosecSupported)
                        {
                            typeofplayback = string.Format("{0} + {1} + {2}",
                                MxPlaybackRecordType_e.Cosec.ToString(), MxPlaybackRecordType_e.Schedule.ToString(), MxPlaybackRecordType_e.Alarm.ToString());
                        }
                        break;
                    // Among codes 8 to 15, only 15 maps to All.
                    case 15:
                        if (deviceDBModel.mbIsPBKTypeCosecSupported)
                        {
                            typeofplayback = MxPlaybackRecordType_e.All.ToString();
                        }
                        break;
                    // Any other code, such as 16 or a negative value, becomes Cosec on
                    // model-type-0 devices with mbIsDVRTiModel false and stays raw elsewhere.
                    default:
                        if (deviceDBModel.mModelDeviceTypeNo == 0 && !deviceDBModel.mbIsDVRTiModel)
                        {
                            typeofplayback = MxPlaybackRecordType_e.Cosec.ToString();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
            return typeofplayback;
        }

        /// <summary>
        /// Formats the helper's playback date with the dd_MMM_yyyy format choice. It returns null
        /// if formatting throws or the adapter was disposed.
        /// </summary>
        public string getPlaybackDate()
        {
            string playbackdate = null;
            try
            {
                playbackdate = MxDateTimeUtil.getStringFromDateWithFormate(this.mPlaybackinfoModel.mPlaybackDate, MxDateTimeUtil.Mx_DateTime_Formate_e.dd_MMM_yyyy);
            }
            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, exp.Message));
            }
            return playbackdate;
        }
        /// <summary>
        /// Returns 0 when the list is null or the adapter has been disposed, so callers see an
        /// empty table instead of an exception.
        /// </summary>
        public int getTotalPlaybackRecordCount()
        {
            int totalRecordCount = 0;
            try
            {
                totalRecordCount = this.mPlaybackinfoModel.mPlaybackInfoList.Count;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
            return totalRecordCount;
        }
        /// <summary>
        /// Returns the stored entry at the index, or null for a bad index or a disposed adapter.
        /// </summary>
        public MxPlayBackInfoModel getPlaybackInfoOfIndex(int index)
        {
            MxPlayBackInfoModel playbackInfoModel = null;

            try
            {
                playbackInfoModel = this.mPlaybackinfoModel.mPlaybackInfoList[index];
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
            return playbackInfoModel;
        }

        /// <summary>
        /// Runs dispose during finalization, which also clears the helper's list even if nothing
        /// called dispose explicitly.
        /// </summary>
        ~MxPlaybackTableListAdapter()
        {
            try
            {
                this.dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        public override void dispose()
        {
            try
            {
                base.dispose();
                if (this.mPlaybackinfoModel != null)
                {
                    if (this.mPlaybackinfoModel.mPlaybackInfoList != null)
                    {
                        // The list is cleared in place before the reference is dropped, so any
                        // other holder of the same list object also sees it empty.
                        this.mPlaybackinfoModel.mPlaybackInfoList.Clear();
                    }
                    this.mPlaybackinfoModel.mPlaybackInfoList = null;
                    this.mPlaybackinfoModel.mDeviceInfo = null;
                }
                // After this, every accessor above takes its exception path and returns its
                // starting value.
                this.mPlaybackinfoModel = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
