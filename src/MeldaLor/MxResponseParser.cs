/*
 * Turns the text and byte replies of a device protocol into device, channel, playback and event
 * models. Replies are cut up with MxConstants marker characters. The config, playback and event
 * parsers first read the reply code with parseHeaderErrorMsg, then split the body into blocks
 * between start and end markers and into fields between separators. Login parsing chooses a
 * fixed-width layout or a separator-based one and fills the MxDeviceDBModel. It then derives the
 * model category, channel count and feature flags from fields it has just set.
 * parseGetConfigResponse replaces the device's channel list, and parseUserRights then indexes that
 * list by position. Every method catches exceptions from its body, logs them, and returns a
 * failure code or a default value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace MeldaLor
{
    public class MxResponseParser
    {
        /// <summary>
        /// All members are static, so the private constructor stops any instance from being
        /// created.
        /// </summary>
        private MxResponseParser()
        {
        }

        /// <summary>
        /// Returns the numeric code that follows the first separator after the start-of-message
        /// marker, or ERR_FAILED when the reply cannot be read that way.
        /// </summary>
        public static int parseHeaderErrorMsg(string resposeStr)
        {
            int mErrorCode = MxError.ERR_FAILED;

            try
            {
                // If the start marker is missing, IndexOf gives -1 and Substring throws. The catch
                // then leaves the result at ERR_FAILED.
                int startIndex = resposeStr.IndexOf(MxConstants.SOM);
                int endIndex = resposeStr.Length;
                resposeStr = resposeStr.Substring(startIndex, endIndex - startIndex);

                // The split keeps empty fields, so positions stay fixed: index 0 is the marker
                // part and index 1 is the code.
                string[] valueList = resposeStr.Split(new string[] { MxConstants.FSP.ToString() }, StringSplitOptions.None);

                // At least three parts are needed. A reply that ends right after the code, giving
                // only two parts, still returns ERR_FAILED.
                if (valueList != null && valueList.Length > 2)
                {
                    mErrorCode = Int32.Parse(valueList[1]);
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, (string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message)));
            }

            return mErrorCode;
        }


        /// <summary>
        /// Sets playback and monitoring rights on the device's channels from a bitmask per channel.
        /// Channels are matched by position, so the channel list must already be filled (see
        /// parseGetConfigResponse).
        /// </summary>
        public static int parseUserRights(string responseStr, MxDeviceDBModel device)
        {
            int Res = MxError.ERR_FAILED;
            try
            {
                // Each block between the item markers carries one list of per-channel rights
                // values.
                List<string> myList = responseStr.ExtractFromString(MxConstants.SOI.ToString(), MxConstants.EOI.ToString());

                if (myList != null && myList.Count > 0)
                {
                    foreach (string item in myList)
                    {
                        List<string> values = item.ExtractFromString(MxConstants.FSP.ToString(), MxConstants.FSP.ToString());
                        // The first extracted field is not a rights value and is dropped, so
                        // values[0] belongs to the first channel.
                        values.RemoveAt(0);
                        /*Start Parsing Rights From values*/
                        for (int i = 0; i < values.Count; i++)
                        {
                            // The value is a decimal byte. BitArray index 0 is its lowest bit. For
                            // example, "12" (binary 1100) sets bits 2 and 3, which gives both
                            // rights, while "4" gives playback only.
                            byte bt = byte.Parse(values[i]);
                            BitArray b = new BitArray(new byte[] { bt });
                            b.Length = 16;
                            // Index i is also the channel index. If there are more values than
                            // channels, this throws and the catch returns ERR_FAILED, but channels
                            // updated before that keep their new rights. Each block restarts at
                            // channel 0, so a later block overwrites an earlier one.
                            MxChannelDBModel channel = device.mChannelList[i];
                            channel.mHasPlaybackRights = b[2];
                            channel.mHasMonitoringRights = b[3];
                            b.SetAll(false);
                            b = null;

                        }
                        /*End Parsing Rights From values*/
                    }
                }
                // Success is also reported when no item blocks are found and nothing is changed.
                Res = MxError.ERR_NONE;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, (string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message)));
            }
            return Res;
        }

        /// <summary>
        /// Decodes the raw login reply as UTF-8, strips its outer fields, and parses what remains
        /// into the device.
        /// </summary>
        public static int parseLoginResponse(byte[] readByte, MxDeviceDBModel mDevice)
        {
            int Res = MxError.ERR_FAILED;
            try
            {
                String[] recvString = null;
                // The return code of ParseRspStr is ignored. If splitting fails, recvString stays
                // null and the private overload returns ERR_FAILED.
                ParseRspStr(Encoding.UTF8.GetString(readByte, 0, readByte.Length), ref recvString);
                Res = parseLoginResponse(recvString, mDevice);

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, (string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message)));
            }
            return Res;
        }

        /// <summary>
        /// Splits a reply on the field separator and returns the inner fields, dropping the first
        /// and last tokens. For example, a split into 5 tokens yields tokens 1 to 3.
        /// </summary>
        public static int ParseRspStr(string rspStr, ref String[] recvString)
        {
            int Res = MxError.ERR_FAILED;
            try
            {
                string[] strRspArr = rspStr.Split(MxConstants.FSP);
                // With fewer than 2 tokens the array size is negative and this throws. recvString
                // is then left as the caller passed it, and ERR_FAILED is returned.
                recvString = new String[strRspArr.Length - 2];
                Array.Copy(strRspArr, 1, recvString, 0, recvString.Length);
                Res = MxError.ERR_NONE;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, (string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message)));
            }
            return Res;
        }

        /// <summary>
        /// Chooses the login layout. A single inner field of at least 80 characters is the
        /// fixed-width form, and anything else is the field-per-value form.
        /// </summary>
        private static int parseLoginResponse(String[] resValue, MxDeviceDBModel mDevice)
        {
            int Res = MxError.ERR_FAILED;
            try
            {
                if (resValue != null)
                {
                    // The 80-character minimum also covers the highest offset read by the
                    // fixed-width parser (characters 66–67).
                    if (resValue.Length == 1 && resValue[0].Length >= 80)
                    {
                        Res = parseLoginResponseV2(resValue, mDevice);
                    }
                    else
                    {
                        Res = parseLoginResponseV1(resValue, mDevice);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, (string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message)));
            }
            return Res;
        }

        /// <summary>
        /// Reads the fixed-width login record. It holds a 3-digit code at 0, a 6-character session
        /// at 3, then 2-digit fields: software version and revision at 9 and 11, communication
        /// version and revision at 13 and 15, response time at 17, keep-alive time at 19, model at
        /// 21, two device-type counts at 23 and 25, PAL and NTSC input counts at 27 and 29, and the
        /// product variant at 66.
        /// </summary>
        private static int parseLoginResponseV2(String[] resValue, MxDeviceDBModel mDevice)
        {
            int Res = MxError.ERR_FAILED;
            try
            {
                string currValue = resValue[0];
                if (currValue != null)
                {
                    // The code is compared with ERR_NONE. Any other value is returned to the
                    // caller, and the device fields below are left untouched.
                    Res = Int32.Parse(currValue.Substring(0, 3));
                    if (Res != MxError.ERR_NONE)
                    {
                        // For codes 126 and 127 the session is still stored, although the code
                        // itself is returned.
                        if (Res == 126 || Res == 127)
                        {
                            mDevice.mSession = currValue.Substring(3, 6);
                        }
                        return Res;
                    }
                    // These are cleared before parsing so that a failure part-way through does not
                    // leave values from an earlier login.
                    mDevice.mSession = null; mDevice.mModel = null;
                    mDevice.mSWversion = null; mDevice.mCommVersion = null;
                    mDevice.mSession = currValue.Substring(3, 6);
                    string swVersion = currValue.Substring(9, 2);
                    string swRevision = (currValue.Substring(11, 2));
                    // The string and float forms are built from the same digits. For example, "03"
                    // and "05" give "V03R05" and 3 + 0.1×5 = 3.5. The float is what the feature
                    // checks compare against.
                    mDevice.mSWversion = "V" + swVersion + "R" + swRevision;
                    mDevice.mSWversionFlt = Int32.Parse(swVersion) + 0.1f * Int32.Parse(swRevision);
                    string commVersion = currValue.Substring(13, 2);
                    string commRevision = (currValue.Substring(15, 2));
                    mDevice.mCommVersion = "V" + commVersion + "R" + commRevision;
                    mDevice.mCommVersionFlt = Int32.Parse(commVersion) + 0.1f * Int32.Parse(commRevision);
                    string rspsTime = currValue.Substring(17, 2);
                    mDevice.mRspTime = Int32.Parse(rspsTime);
                    string klvTime = currValue.Substring(19, 2);
                    mDevice.mKlvTime = Int32.Parse(klvTime);
                    string modelNo = currValue.Substring(21, 2);
                    string deviceTypeH = currValue.Substring(23, 2);
                    string deviceTypeC = currValue.Substring(25, 2);
                    string inChPal = currValue.Substring(27, 2);
                    string inChNtsc = currValue.Substring(29, 2);

                    int iModel = int.Parse(modelNo);
                    int iDeviceTypeH = int.Parse(deviceTypeH);
                    int iDeviceTypeC = int.Parse(deviceTypeC);
                    int iInChPal = int.Parse(inChPal);
                    int iInChNtsc = int.Parse(inChNtsc);

                    // Only one of these three cases can match. If both type counts are zero,
                    // mModel stays null, the model parse below is skipped, and the model-derived
                    // fields keep their earlier values.
                    if (iDeviceTypeH > 0 && iDeviceTypeC == 0)
                    {
                        mDevice.mModel = "D-L4-" + iModel.ToString();
                        mDevice.mDeviceType = "D";
                    }

                    if (iDeviceTypeC > 0 && iDeviceTypeH == 0)
                    {
                        mDevice.mModel = "D-L4-" + iModel.ToString();
                        mDevice.mDeviceType = "N";
                    }

                    // When both counts are non-zero, the model number is the total of NTSC and PAL
                    // inputs. For example, 8 + 8 gives "D-L4-16".
                    if (iDeviceTypeH > 0 && iDeviceTypeC > 0)
                    {
                        mDevice.mModel = "D-L4-" + (iInChNtsc + iInChPal).ToString();
                        mDevice.mDeviceType = "H";
                    }
                    // Each of the three branches builds a string starting with "D-L4-". The model
                    // parser therefore records type "D" (type number 0), category "L" and catalog
                    // number 4, while mDeviceType keeps the D/N/H letter set above.
                    if (mDevice.mModel != null)
                    {
                        parseDeviceModelString(mDevice.mModel, mDevice);
                    }

                    // In this layout the DVR flag is always set, with no model check. The flags
                    // that follow need the type number and the communication version set above.
                    mDevice.mbIsDVRTiModel = true;
                    mDevice.mbSubStreamSupported = isSubStreamSupported(mDevice);
                    mDevice.mbIsPBKTypeCosecSupported = isPBKTypeCosecSupported(mDevice);
                    mDevice.mbIsPBKTypeMotionSupported = isPBKTypeMotionSupported(mDevice);
                    mDevice.mbIsPlaybackSearchListInAscending = isPlaybackSearchListInAscendingOrder(mDevice);
                    mDevice.mProductVeriant = currValue.Substring(66, 2); ;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, (string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message)));
            }
            return Res;
        }

        /// <summary>
        /// Reads the separator-based login reply. Index 0 is the code, and index 1 onward hold the
        /// session, model string, software version, communication version, keep-alive time and
        /// response time, in that order.
        /// </summary>
        private static int parseLoginResponseV1(String[] resValue, MxDeviceDBModel mDevice)
        {
            int Res = MxError.ERR_FAILED;
            try
            {
                if (resValue != null)
                {
                    // Device fields are written only when the code equals ERR_NONE. Any other code
                    // is returned with the device unchanged.
                    Res = int.Parse(resValue[0]);
                    if (Res == MxError.ERR_NONE)
                    {
                        mDevice.mSession = resValue[1];
                        mDevice.mModel = resValue[2];
                        mDevice.mSWversion = resValue[3];
                        mDevice.mCommVersion = resValue[4];
                        // Keep-alive comes before response time here, which is the reverse of
                        // their order in the fixed-width layout.
                        mDevice.mKlvTime = int.Parse(resValue[5]);
                        mDevice.mRspTime = int.Parse(resValue[6]);
                        // The device type is the part of the model string before the first '-'.
                        // For example, "H-M3-8" gives "H".
                        mDevice.mDeviceType = mDevice.mModel.Split('-')[0];

                        if (mDevice.mModel != null)
                        {
                            parseDeviceModelString(mDevice.mModel, mDevice);
                        }
                        if (mDevice.mCommVersion != null)
                        {
                            // This layout gives no numeric communication version, so the float
                            // used by the feature checks is computed from the string here. It has
                            // to run before the checks below.
                            parseCommunicationVersion(mDevice.mCommVersion, mDevice);
                        }
                        // Unlike the fixed-width layout, the DVR flag here depends on the model
                        // parsed above.
                        mDevice.mbIsDVRTiModel = isDVRTiModel(mDevice);
                        mDevice.mbSubStreamSupported = isSubStreamSupported(mDevice);
                        mDevice.mbIsPBKTypeCosecSupported = isPBKTypeCosecSupported(mDevice);
                        mDevice.mbIsPBKTypeMotionSupported = isPBKTypeMotionSupported(mDevice);
                        mDevice.mbIsPlaybackSearchListInAscending = isPlaybackSearchListInAscendingOrder(mDevice);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, (string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message)));
            }
            return Res;
        }

        /// <summary>
        /// Splits a three-part model string into type letter, category letter with catalog number,
        /// and channel part. It sets type and category numbers used by the feature checks. Strings
        /// that do not split into exactly 3 parts change nothing.
        /// </summary>
        private static void parseDeviceModelString(String deviceModel, MxDeviceDBModel mDevice)
        {
            // devideModel will be in format as below "H-M3-8" or "A-M3-8D1" or "H-M3-804"


            try
            {
                String[] modelInfo = deviceModel.Split('-');
                if (modelInfo.Length == 3)
                {
                    mDevice.mModelDeviceType = modelInfo[0];
                    String modelRollNo = modelInfo[1];
                    String modelCatNo = null;
                    String modelChannelNo = modelInfo[2];

                    // The middle part is one category letter followed by a number. For example,
                    // "M3" gives category "M" and catalog number 3; a non-numeric remainder throws
                    // and is logged.
                    mDevice.mModelDeviceCat = modelRollNo.Substring(0, 1);
                    modelCatNo = modelRollNo.Substring(1);

                    mDevice.mModelCatNo = Int32.Parse(modelCatNo);
                    // These are defaults for types not listed below. For example, "A-M3-8D1" keeps
                    // a channel count of 4 and type number 0.
                    mDevice.mModelChCnt = 4;
                    mDevice.mModelDeviceTypeNo = 0;
                    if (mDevice.mModelDeviceType.Equals("D"))
                    {
                        mDevice.mModelChCnt = Int32.Parse(((String)modelChannelNo).ToString());
                        mDevice.mModelDeviceTypeNo = 0;
                    }
                    else if (mDevice.mModelDeviceType.Equals("N"))
                    {
                        mDevice.mModelChCnt = Int32.Parse(((String)modelChannelNo).ToString());
                        mDevice.mModelDeviceTypeNo = 1;
                    }
                    else if (mDevice.mModelDeviceType.Equals("H"))
                    {
                        // For type H, the channel part is two NTSC digits followed by the PAL
                        // digits. For example, "0808" gives 8 and 8.
                        string NtscCH = modelChannelNo.Substring(0, 2);
                        string PalCH = modelChannelNo.Substring(2);
                        int iNtscCH = int.Parse(NtscCH);
                        int iPalCH = int.Parse(PalCH);

                        // The total is capped by the NTSC count. With 8 or 16 it is capped at 16,
                        // so "1608" gives 16. With 4 it is capped at 8, so "0408" gives 8. Any
                        // other NTSC count keeps the default of 4.
                        if (iNtscCH == 8 || iNtscCH == 16)
                        {
                            mDevice.mModelChCnt = iNtscCH + iPalCH;
                            if (mDevice.mModelChCnt > 16)
                            {
                                mDevice.mModelChCnt = 16;
                            }
                        }
                        else if (iNtscCH == 4)
                        {
                            mDevice.mModelChCnt = iNtscCH + iPalCH;
                            if (mDevice.mModelChCnt > 8)
                            {
                                mDevice.mModelChCnt = 8;
                            }
                        }

                        mDevice.mModelDeviceTypeNo = 2;
                    }

                    // The category letters H, M, L and B map to 0–3. Any other letter leaves
                    // mModelDeviceCatType at its earlier value.
                    if (mDevice.mModelDeviceCat.Equals("H"))
                    {
                        mDevice.mModelDeviceCatType = 0;
                    }
                    else if (mDevice.mModelDeviceCat.Equals("M"))
                    {
                        mDevice.mModelDeviceCatType = 1;
                    }
                    else if (mDevice.mModelDeviceCat.Equals("L"))
                    {
                        mDevice.mModelDeviceCatType = 2;
                    }
                    else if (mDevice.mModelDeviceCat.Equals("B"))
                    {
                        mDevice.mModelDeviceCatType = 3;
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, (string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message)));
            }
        }

        /// <summary>
        /// Sub-streams are supported by every device except type number 1 with a communication
        /// version below 2.1.
        /// </summary>
        private static bool isSubStreamSupported(MxDeviceDBModel mDevice)
        {
            bool IsSupported = false;
            try
            {
                if (mDevice.mModelDeviceTypeNo == 1 && mDevice.mCommVersionFlt < 2.1f)
                {
                    IsSupported = false;
                }
                else
                {
                    IsSupported = true;
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, (string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message)));
            }

            return IsSupported;
        }


        /// <summary>
        /// Motion-type playback is supported only for type number 0. Other type numbers, including
        /// ones not listed, give false.
        /// </summary>
        private static bool isPBKTypeMotionSupported(MxDeviceDBModel mDevice)
        {
            bool IsSupported = false;
            try
            {
                switch (mDevice.mModelDeviceTypeNo)
                {
                    case 0:
                        IsSupported = true;
                        break;
                    case 1:
                        IsSupported = false;
                        break;
                    case 2:
                        IsSupported = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, (string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message)));
            }

            return IsSupported;
        }

        /// <summary>
        /// Type numbers 0 and 2 support this playback type. Type 1 needs a communication version
        /// above 2.0, and unlisted type numbers give false.
        /// </summary>
        private static bool isPBKTypeCosecSupported(MxDeviceDBModel mDevice)
        {
            bool IsSupported = false;
            try
            {
                switch (mDevice.mModelDeviceTypeNo)
                {
                    case 0:
                        IsSupported = true;
                        break;
                    case 1:
                        if (mDevice.mCommVersionFlt > 2f)
                        {
                            IsSupported = true;
                        }
                        else
                        {
                            IsSupported = false;
                        }
                        break;
                    case 2:
                        IsSupported = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, (string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message)));
            }

            return IsSupported;
        }

        /// <summary>
        /// Returns false, meaning the search list is not ascending, only for certain type-0 models
        /// above a version threshold. All other devices return the default, true.
        /// </summary>
        private static bool isPlaybackSearchListInAscendingOrder(MxDeviceDBModel mDevice)
        {
            bool isSearchListInAscending = true;
            try
            {
                // Type-0 models fall into two groups by category, catalog number and channel
                // count. The first group covers category 2 with catalog 1 and 8 or 16 channels, or
                // catalog 2 and 4 channels. The second group covers category 1 with catalog 1,
                // category 2 with catalog 3, and category 3 with catalog 1, each with the channel
                // counts listed.
                if (mDevice.mModelDeviceTypeNo == 0)
                {
                    bool IsAscending16 = false;
                    bool IsDescending8 = false;
                    if (mDevice.mModelDeviceCatType == 2 && mDevice.mModelCatNo == 1 && mDevice.mModelChCnt == 8)
                    {
                        IsAscending16 = true;
                    }
                    if (mDevice.mModelDeviceCatType == 2 && mDevice.mModelCatNo == 1 && mDevice.mModelChCnt == 16)
                    {
                        IsAscending16 = true;
                    }
                    if (mDevice.mModelDeviceCatType == 2 && mDevice.mModelCatNo == 2 && mDevice.mModelChCnt == 4)
                    {
                        IsAscending16 = true;
                    }
                    if (mDevice.mModelDeviceCatType == 1 && mDevice.mModelCatNo == 1 && mDevice.mModelChCnt == 8)
                    {
                        IsDescending8 = true;
                    }
                    if (mDevice.mModelDeviceCatType == 1 && mDevice.mModelCatNo == 1 && mDevice.mModelChCnt == 16)
                    {
                        IsDescending8 = true;
                    }
                    if (mDevice.mModelDeviceCatType == 2 && mDevice.mModelCatNo == 3 && mDevice.mModelChCnt == 8)
                    {
                        IsDescending8 = true;
                    }
                    if (mDevice.mModelDeviceCatType == 2 && mDevice.mModelCatNo == 3 && mDevice.mModelChCnt == 16)
                    {
                        IsDescending8 = true;
                    }
                    if (mDevice.mModelDeviceCatType == 3 && mDevice.mModelCatNo == 1 && mDevice.mModelChCnt == 4)
                    {
                        IsDescending8 = true;
                    }
                    if (mDevice.mModelDeviceCatType == 3 && mDevice.mModelCatNo == 1 && mDevice.mModelChCnt == 8)
                    {
                        IsDescending8 = true;
                    }

                    // The first group switches order above communication version 2.0 and the
                    // second above 2.1. For example, catalog 1 in category 2 with 16 channels at
                    // version 2.5 returns false. The first group is checked first if both flags
                    // are set.
                    if (IsAscending16)
                    {
                        if (mDevice.mCommVersionFlt > 2f)
                        {
                            isSearchListInAscending = false;
                        }
                    }
                    else if (IsDescending8)
                    {
                        if (mDevice.mCommVersionFlt > 2.1)
                        {
                            isSearchListInAscending = false;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, (string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message)));
            }
            return isSearchListInAscending;
        }


        /// <summary>
        /// Converts a "V&lt;major&gt;R&lt;minor&gt;" string, in any case, into major + 0.1×minor
        /// and stores it in mCommVersionFlt. Parse failures are logged, and the field keeps its
        /// earlier value.
        /// </summary>
        private static void parseCommunicationVersion(String communicationVersion, MxDeviceDBModel mDevice)
        {
            // communicationVersion will be in format as below "v1r0" or "v1r1"

            try
            {
                string firstNo = null;

                String tempCommVersion = communicationVersion.ToUpper();

                int startMajorVerIndex = tempCommVersion.IndexOf("V", StringComparison.Ordinal);
                int rVerIndex = tempCommVersion.IndexOf("R", StringComparison.Ordinal);
                int totalLen = tempCommVersion.Length;
                // The major digits are taken as rVerIndex − 1 characters after the V. For example,
                // "V1R0" gives V at 0, R at 2, major "1" and minor "0", so the result is 1.0.
                firstNo = tempCommVersion.Substring(startMajorVerIndex + 1, rVerIndex - 1);
                string midNo = tempCommVersion.Substring(rVerIndex + 1, totalLen - (rVerIndex + 1));

                int majorNo = Int32.Parse(firstNo);
                int minorNo = Int32.Parse(midNo);

                mDevice.mCommVersionFlt = majorNo + 0.1f * minorNo;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, (string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message)));
            }
        }


        /// <summary>
        /// Returns true only for type-0 devices in category 2 with catalog number 4, or in category
        /// 1 with catalog number 2, each with 8 or 16 channels.
        /// </summary>
        private static bool isDVRTiModel(MxDeviceDBModel mDevice)
        {
            try
            {
                if (mDevice.mModelDeviceTypeNo == 0)
                {

                    if (mDevice.mModelDeviceCatType == 2 && mDevice.mModelCatNo == 4 && mDevice.mModelChCnt == 8)
                    {
                        return true;
                    }
                    if (mDevice.mModelDeviceCatType == 2 && mDevice.mModelCatNo == 4 && mDevice.mModelChCnt == 16)
                    {
                        return true;
                    }
                    if (mDevice.mModelDeviceCatType == 1 && mDevice.mModelCatNo == 2 && mDevice.mModelChCnt == 8)
                    {
                        return true;
                    }
                    if (mDevice.mModelDeviceCatType == 1 && mDevice.mModelCatNo == 2 && mDevice.mModelChCnt == 16)
                    {
                        return true;
                    }
                }


            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, (string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message)));
            }
            return false;
        }



        /// <summary>
        /// Parses the configuration reply into a three-level pair tree and builds a fresh channel
        /// list for the device. The top level maps block key to item pairs, the items map item key
        /// to field pairs, and each field pair maps key to string value. Both outputs are assigned
        /// only if the whole parse succeeds.
        /// </summary>
        public static int parseGetConfigResponse(string resposeStr, ref List<MxPair> pairList, MxDeviceDBModel mDevice)
        {
            int errResId = MxError.ERR_FAILED;
            try
            {
                // A non-success header code is returned at once, and the outputs are left
                // unchanged.
                errResId = parseHeaderErrorMsg(resposeStr);
                if (errResId != MxError.ERR_NONE)
                {
                    return errResId;
                }

                // Blocks sit between the text start and end markers. Each block is a key, a
                // separator, then item blocks.
                List<string> valueList = resposeStr.ExtractFromString(MxConstants.SOT.ToString(), MxConstants.EOT.ToString());
                List<MxPair> newPairList = new List<MxPair>();
                List<MxChannelDBModel> ChannelList = new List<MxChannelDBModel>();
                // Channel IDs are numbered in order across all blocks, starting at "1".
                int channelIndex = 0;
                if (valueList != null && valueList.Count > 0)
                {
                    foreach (string item in valueList)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            // A block or item without a separator makes IndexOf return -1. The
                            // Substring call then throws, which fails the whole parse with
                            // ERR_FAILED.
                            int indexPosition = item.IndexOf(MxConstants.FSP);

                            string firstKey = item.Substring(0, indexPosition);
                            string trimmedItem = item.Substring(indexPosition + 1, item.Length - (indexPosition + 1));
                            List<MxPair> subList = new List<MxPair>();
                            List<string> valueSubList = trimmedItem.ExtractFromString(MxConstants.SOI.ToString(), MxConstants.EOI.ToString());

                            if (valueSubList != null && valueSubList.Count > 0)
                            {
                                foreach (string subItem in valueSubList)
                                {
                                    if (!string.IsNullOrEmpty(item))
                                    {
                                        int subIndexPosition = subItem.IndexOf(MxConstants.FSP);

                                        string subFirstKey = subItem.Substring(0, subIndexPosition);
                                        // Unlike the outer level, the remainder here starts at the
                                        // separator itself rather than after it. The fields are
                                        // then extracted from separator to separator.
                                        string subTrimmedItem = subItem.Substring(subIndexPosition, subItem.Length - subIndexPosition);
                                        List<MxPair> subValueList = new List<MxPair>();
                                        List<string> valueSubValueList = subTrimmedItem.ExtractFromString(MxConstants.FSP.ToString(), MxConstants.FSP.ToString());

                                        if (valueSubValueList != null && valueSubValueList.Count > 0)
                                        {
                                            foreach (string subValueItem in valueSubValueList)
                                            {
                                                if (!string.IsNullOrEmpty(subValueItem))
                                                {
                                                    // Each field is a key and a value split at the first
                                                    // FVS character. A field without FVS throws, which
                                                    // fails the parse.
                                                    int subValueIndexPosition = subValueItem.IndexOf(MxConstants.FVS);

                                                    string subValueFirstKey = subValueItem.Substring(0, subValueIndexPosition);
                                                    string subValueTrimmedItem = subValueItem.Substring(subValueIndexPosition + 1);

                                                    MxPair newSubValuePair = new MxPair(subValueFirstKey, subValueTrimmedItem);
                                                    MxChannelDBModel channel = new MxChannelDBModel();
                                                    // Each parsed field becomes a channel whose name is
                                                    // the field value and whose ID is the next running
                                                    // number.
                                                    channel.mChannelID = (++channelIndex).ToString();
                                                    channel.mDeviceUUID = mDevice.mDeviceUUID;
                                                    channel.mChannelName = subValueTrimmedItem;
                                                    ChannelList.Add(channel);
                                                    subValueList.Add(newSubValuePair);
                                                    // With two or more fields, only the first field
                                                    // becomes a channel. The last character of the
                                                    // second field sets its camera type: "1" is IP, "2"
                                                    // is auto-added, and anything else is analog. The
                                                    // loop then stops, and the camera type is left unset
                                                    // if the second field is empty.
                                                    if (valueSubValueList.Count > 1)
                                                    {
                                                        string CamTypeBt = ((String)valueSubValueList[1]).ToString();
                                                        if (!string.IsNullOrEmpty(CamTypeBt))
                                                        {
                                                            string lastNoStr = CamTypeBt.Substring(CamTypeBt.Length - 1);
                                                            if (!string.IsNullOrEmpty(lastNoStr))
                                                            {
                                                                switch (lastNoStr)
                                                                {
                                                                    case "1":
                                                                        channel.mCameraType = MxConstants.MXCamera_Type.IP_CAMERA;
                                                                        break;
                                                                    case "2":
                                                                        channel.mCameraType = MxConstants.MXCamera_Type.AUTO_ADDED_CAMERA;
                                                                        break;
                                                                    default:
                                                                        channel.mCameraType = MxConstants.MXCamera_Type.ANALOG_CAMERA;
                                                                        break;
                                                                }
                                                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Channel Name : {0} and Type {1}", channel.mChannelName, channel.mCameraType);
                                                            }
                                                        }
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        // The item's pair holds the list of field pairs, which is
                                        // empty if no fields were found.
                                        MxPair mypair = new MxPair(subFirstKey, subValueList);
                                        subList.Add(mypair);
                                    }
                                }
                            }

                            MxPair mainPair = new MxPair(firstKey, subList);
                            newPairList.Add(mainPair);
                        }
                    }
                }

                // This replaces any earlier channel list. Rights from parseUserRights must be
                // applied again after this call.
                pairList = newPairList;
                mDevice.mChannelList = ChannelList;
            }
            catch (Exception ex)
            {
                errResId = MxError.ERR_FAILED;
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, (string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message)));
            }
            return errResId;
        }

        /// <summary>
        /// Splits the playback search reply on the item marker. The first piece holds the header,
        /// and each later piece is passed to one MxPlayBackInfoModel.
        /// </summary>
        public static int parseSearchPlayBackResponse(string resposeParam, ref List<MxPlayBackInfoModel> playbackInfoList, MxDeviceDBModel mDevice)
        {

            int res = MxError.ERR_FAILED;
            try
            {
                String[] strSoundTokSplitArr = resposeParam.Split(MxConstants.SOI);
                if (strSoundTokSplitArr == null || strSoundTokSplitArr.Length == 0)
                {
                    return res;
                }

                // Only the header piece is checked. Both plain success and the more-data code let
                // the items be parsed, and that code is what gets returned.
                res = parseHeaderErrorMsg(strSoundTokSplitArr[0]);
                if (res != MxError.ERR_NONE && res != MxConstants.ERROR_MORE_DATA_AVAILABLE)
                {
                    return res;
                }

                // The output list is replaced only after the header passes. If an item's
                // constructor throws, the list keeps the items built before it, and the header
                // code is still returned.
                playbackInfoList = new List<MxPlayBackInfoModel>();
                for (int i = 1; i < strSoundTokSplitArr.Length; i++)
                {
                    MxPlayBackInfoModel playbackInfoItem = new MxPlayBackInfoModel(strSoundTokSplitArr[i], mDevice);
                    playbackInfoList.Add(playbackInfoItem);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, (string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message)));
            }
            return res;
        }

        /// <summary>
        /// Builds events from each item block. Field 0 is a date-time (day, month, year, hour,
        /// minute, second), then come type, event number, details, state and advance details. Every
        /// event is marked as new.
        /// </summary>
        public static int parseReceiveEventResponse(Byte[] recBytes,
                                                            MxDeviceDBModel device,
                                                            ref List<MxEventsDBModel> eventsList)// This function is used to parse event data received as response of SendEvent CMD
        {
            int result = MxError.ERR_FAILED;
            try
            {
                string rspStr = Encoding.UTF8.GetString(recBytes, 0, recBytes.Length);
                result = parseHeaderErrorMsg(rspStr);
                // The more-events code counts as success for parsing, and that code is returned to
                // the caller.
                if (result != MxError.ERR_NONE && result != MxConstants.ERROR_MORE_EVENT_AVAILABLE)
                {
                    return result;
                }


                List<string> myNewList = MxStringExtensionMethods.ExtractFromString(rspStr, MxConstants.SOI.ToString(), MxConstants.EOI.ToString());

                // With no item blocks, eventsList is left as the caller passed it.
                if (myNewList == null || myNewList.Count == 0)
                {
                    return result;
                }



                eventsList = new List<MxEventsDBModel>();
                foreach (var tempStr in myNewList)
                {
                    MxEventsDBModel eventItem = new MxEventsDBModel();
                    // Each item needs at least six fields. A shorter item throws, and the list
                    // keeps the events already added.
                    string[] tokenArray = tempStr.Split(MxConstants.FSP);
                    eventItem.mStartDateTime = MxDateTimeUtil.getDateTime(tokenArray[0], "ddMMyyyyHHmmss");
                    // The type is read as a 16-bit number and narrowed to a byte before the enum
                    // cast. Prefixing "" turns a null token into an empty string.
                    eventItem.mEventType = (MxEventType)(byte)Convert.ToInt16(("" + tokenArray[1]).ToString());
                    eventItem.mEvent = Convert.ToInt32(("" + tokenArray[2]).ToString());
                    eventItem.mDetails = ("" + tokenArray[3]).ToString();
                    eventItem.mState = Convert.ToByte(("" + tokenArray[4]).ToString());
                    eventItem.mAdvanceDetail = ("" + tokenArray[5]).ToString();
                    eventItem.mDeviceUUID = device.mDeviceUUID;
                    eventItem.isNewEvent = "1";
                    eventsList.Add(eventItem);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, (string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message)));
            }

            return result;
        }



        /// <summary>
        /// Same event layout as parseReceiveEventResponse, but shifted one field to the right, and
        /// events are not marked as new.
        /// </summary>
        public static int parseSearchEventResponse(Byte[] recBytes,
                                                        MxDeviceDBModel device,
                                                        ref List<MxEventsDBModel> eventsList)// This function is used to parse event data received as response of EventSearch CMD
        {
            int result = MxError.ERR_FAILED;
            try
            {
                string rspStr = Encoding.UTF8.GetString(recBytes, 0, recBytes.Length);
                result = parseHeaderErrorMsg(rspStr);
                if (result != MxError.ERR_NONE && result != MxConstants.ERROR_MORE_EVENT_AVAILABLE)
                {
                    return result;
                }


                List<string> myNewList = MxStringExtensionMethods.ExtractFromString(rspStr, MxConstants.SOI.ToString(), MxConstants.EOI.ToString());

                if (myNewList == null || myNewList.Count == 0)
                {
                    return result;
                }



                eventsList = new List<MxEventsDBModel>();
                foreach (var tempStr in myNewList)
                {
                    MxEventsDBModel eventItem = new MxEventsDBModel();
                    string[] tokenArray = tempStr.Split(MxConstants.FSP);
                    // Field 0 of a search result is skipped, so the date-time is in field 1, and
                    // each item needs at least seven fields.
                    eventItem.mStartDateTime = MxDateTimeUtil.getDateTime(tokenArray[1], "ddMMyyyyHHmmss");
                    eventItem.mEventType = (MxEventType)(byte)Convert.ToInt16(("" + tokenArray[2]).ToString());
                    eventItem.mEvent = Convert.ToInt32(("" + tokenArray[3]).ToString());
                    eventItem.mDetails = ("" + tokenArray[4]).ToString();
                    eventItem.mState = Convert.ToByte(("" + tokenArray[5]).ToString());
                    eventItem.mAdvanceDetail = ("" + tokenArray[6]).ToString();
                    eventItem.mDeviceUUID = device.mDeviceUUID;
                    eventsList.Add(eventItem);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, (string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message)));
            }

            return result;
        }



    }
}
