/*
 * Static helpers used across the app: exact type checks for List<T> and Dictionary<K,V>, timeline
 * start times, running work on Android's main looper, version text, SHA-256 hex hashing, filter
 * and event lists, and feature checks from version and variant strings. The device and event list
 * builders read the shared device list on MxApplication.mSharedInstance, and the event builder
 * also reads MxConstants.EventTypeEventNameDict, so both must be filled before those builders are
 * called. Many helpers log exceptions through MxLogger and return a default such as an empty
 * string, an empty list or false.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Text;
using Java.Security;
using Xamarin.Essentials;
using System.Text;
using System.Security.Cryptography;
using System.Linq;
using Activity = Android.App.Activity;
using Android.Media;
using Encoding = System.Text.Encoding;

namespace MeldaLor
{
    internal static class MxUtils
    {
        public enum MxModel_DeviceType_e
        {
            MX_DVR_MODEL = 0,
            MX_NVR_MODEL = 1,
            MX_AUTO_MODEL = 2
        }
        #region - Static Function -
        /// <summary>
        /// When no argument is passed, C# fills callerName with the calling member's name, so a
        /// call made inside OnResume returns "OnResume"; an explicit argument is returned as given.
        /// </summary>
        public static string getCallerName([System.Runtime.CompilerServices.CallerMemberName] string callerName = "")
        {
            return callerName;
        }

        /// <summary>
        /// Returns true only when the runtime type is exactly a constructed List&lt;T&gt;.
        /// List&lt;int&gt; passes, while int[] (an IList but not generic) and a non-generic class
        /// deriving from List&lt;int&gt; fail.
        /// </summary>
        public static bool IsList(Object o)
        {
            if (o == null) return false;

            return o is System.Collections.IList &&
                   o.GetType().IsConstructedGenericType &&
                   o.GetType().GetGenericTypeDefinition() == typeof(List<>);
        }

        /// <summary>
        /// Follows the same exact-type rule as IsList: Dictionary&lt;string,int&gt; passes, while
        /// Hashtable and SortedDictionary fail because their generic definition is not
        /// Dictionary&lt;,&gt;.
        /// </summary>
        public static bool IsDictionary(Object o)
        {
            if (o == null) return false;

            return o is System.Collections.IDictionary &&
                   o.GetType().IsConstructedGenericType &&
                   o.GetType().GetGenericTypeDefinition() == typeof(Dictionary<,>);
        }

        /// <summary>
        /// Getting the oldest time from the array, to draw the timeline.
        /// </summary>
        /// <param name="firstArray">First array list</param>
        /// <param name="secondArray">Second array list</param>
        /// <returns></returns>
        public static Double getOldestTimeFromArrays(List<Double> firstArray, List<Double> secondArray)
        {
            // Only element 0 of each list is read, so each list must already be in ascending time
            // order. The result is 0.0 when neither list has an element, including when both are
            // null.
            Double time = 0.0;
            // When both lists have elements, the smaller head wins: heads 120.5 and 100.0 give
            // 100.0. The final else is reached only when both lists exist and at least one is
            // empty.
            if (firstArray != null && firstArray.Count > 0 && secondArray != null && secondArray.Count > 0)
            {
                time = firstArray[0] > secondArray[0] ? secondArray[0] : firstArray[0];
            }
            else if (firstArray == null)
            {
                if (secondArray != null)
                {
                    //we will not get any 1st array (main stream) , while playing sub stream
                    //so if we have any values from 2nd array , we are taking start time from 2nd array
                    time = secondArray.Count > 0 ? secondArray[0] : 0.0;
                }
            }
            else if (secondArray == null)
            {
                //we will not get any 2nd array (sub stream) , while playing main stream
                //so if we have any values from 1st array , we are taking start time from 1st array
                if (firstArray != null)
                {
                    time = firstArray.Count > 0 ? firstArray[0] : 0.0;
                }
            }
            else
            {
                //If above both conditions fail, it may be 2 conditions
                //1) first it tries to update from main stream etc (first array)
                //2) we might have got record list response which means first array is empty and had value in 2nd array
                //   so we will check if have any values in 1st array, then timestamp will be at 0th index, other wise 2nd array
                time = firstArray.Count > 0 ? firstArray[0] : (secondArray.Count > 0 ? secondArray[0] : 0.0);
            }

            return time;
        }

        /// <summary>
        /// When already on the main thread, the action runs inline. Otherwise it is posted to the
        /// main looper and this method returns before it runs. Passing true for
        /// isForcefullyWantToEnque posts even from the main thread, so the action waits until the
        /// current message finishes. Exceptions from the action are logged and never reach the
        /// caller.
        /// </summary>
        public static void runOnMainUIThread(Action action, bool isForcefullyWantToEnque = false)
        {
            try
            {
                bool isMainThread = Looper.MainLooper.Thread == Java.Lang.Thread.CurrentThread();
                if (!isMainThread || isForcefullyWantToEnque)
                {
                    using (Android.OS.Handler mainHandler = new Handler(Looper.MainLooper))
                    {
                        mainHandler.Post(new Action(() =>
                        {
                            try
                            {
                                action();
                            }
                            catch (Exception ex)
                            {
                                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, MethodBase.GetCurrentMethod().DeclaringType + " - " + MethodBase.GetCurrentMethod().Name + ", " + ex.Message);
                            }
                        }));
                    }
                    // Returning here keeps a posted action from also running inline on this
                    // thread.
                    return;
                }
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, MethodBase.GetCurrentMethod().DeclaringType + " - " + MethodBase.GetCurrentMethod().Name + ", " + ex.Message);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, MethodBase.GetCurrentMethod().DeclaringType + " - " + MethodBase.GetCurrentMethod().Name + ", " + ex.Message);
            }
        }

        public static string generateVersionNameText(string version)
        {
            // The prefix is assigned before the try, so it is still returned if formatting throws.
            String stringVersion = "Version : ";
            try
            {
                string[] tokens = null;
                if (!string.IsNullOrEmpty(version))
                {
                    tokens = version.Split('.');
                }    
                if (tokens != null && tokens.Length > 2)
                {
                    stringVersion = stringVersion + "V" + tokens[0] + "R" + tokens[1] + "." + tokens[2];
                }
                else
                {
                    stringVersion = stringVersion + version;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, MethodBase.GetCurrentMethod().DeclaringType + " - " + MethodBase.GetCurrentMethod().Name + ", " + ex.Message);
            }
            return stringVersion;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes and returns 64 lowercase hex characters, two per byte from the
        /// "x2" format. There is no catch here, so a null input throws from GetBytes to the caller.
        /// </summary>
        public static string getHashSHA256(string inputString)
        {
            using (SHA256 mC_SHA256 = SHA256.Create())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(inputString);
                byte[] hash = mC_SHA256.ComputeHash(bytes);
                string computedHash = String.Empty;
                foreach (byte b in hash)
                {
                    computedHash += b.ToString("x2");
                }
                return computedHash;
            }
        }

        /// <summary>
        /// Get event list with device name and event name assigned , sort with newest first
        /// </summary>
        /// <param name="list">List of events </param>
        /// <param name="device">device</param>
        /// <returns></returns>
        public static List<MxEventsDBModel> getProcessedEventList(List<MxEventsDBModel> list, MxDeviceDBModel device = null)
        {
            // An event is kept only when a device in the shared list has a matching mDeviceUUID
            // and the event's type maps to a definition whose mEventID equals mEvent. Every other
            // event is left out of the result.
            List<MxEventsDBModel> tempList = new List<MxEventsDBModel>();
            try
            {
                if (list != null && list.Count > 0)
                {
                    MxEvent evt1 = null;
                    // An exception on any event, such as an out-of-range status or channel index,
                    // ends the whole loop. The catch then returns the events gathered so far,
                    // unsorted.
                    foreach (var evt in list)
                    {
                        evt1 = null;
                        device = MxApplication.mSharedInstance.mDeviceList.Find(dvc => dvc.mDeviceUUID == evt.mDeviceUUID);
                        if (device != null)
                        {
                            MxConstants.EventTypeEventNameDict.TryGetValue(evt.mEventType, out var eventList);
                            if (eventList != null)
                            {
                                evt1 = eventList.Find(e => e.mEventID == evt.mEvent);
                            }

                            if (evt1 != null)
                            {
                                evt.mEventName = evt1.getEventNameWithStatus(evt.mState);
                                // For CAMERA events, mDetails holds a 1-based channel number, so
                                // "1" selects mChannelList[0]; other event types get their label
                                // from getEventSource.
                                if (evt.mEventType == MxEventType.CAMERA)
                                {
                                    //Converting to 0 index count
                                    evt.mDeviceName = device.mChannelList[Convert.ToInt32(evt.mDetails) - 1].mChannelName;
                                }
                                else
                                {
                                    evt.mDeviceName = evt1.getEventSource(evt.mDetails);
                                }
                                evt.mNvrName = device.mDeviceName;
                                tempList.Add(evt);
                            }
                        }
                    }
                    // Comparing (y, x) reverses the order, so later mStartDateTime values come
                    // first.
                    tempList.Sort((x, y) => DateTime.Compare(y.mStartDateTime, x.mStartDateTime));
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, MethodBase.GetCurrentMethod().DeclaringType + " - " + MethodBase.GetCurrentMethod().Name + ", " + ex.Message);
            }
            return tempList;
        }

        public static string getDeviceModelName()
        {
            string deviceModelName = "";
            try
            {
                // Joins DeviceInfo's manufacturer and model with a space; if reading them throws,
                // the empty string is returned.
                deviceModelName = String.Format("{0} {1}", DeviceInfo.Manufacturer, DeviceInfo.Model);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, MethodBase.GetCurrentMethod().DeclaringType + " - " + MethodBase.GetCurrentMethod().Name + ", " + ex.Message);
            }
            return deviceModelName;
        }

        public static List<MxFilterDialogModel> getDeviceNameList()
        {
            List<MxFilterDialogModel> deviceList = new List<MxFilterDialogModel>();
            try
            {
                // Adds one entry per device, keyed by UUID and labelled with the device name.
                List<MxDeviceDBModel> tempList = MxApplication.mSharedInstance.mDeviceList;
                if (tempList != null && tempList.Count > 0)
                {
                    foreach (var vrr in tempList)
                    {
                        deviceList.Add(new MxFilterDialogModel(vrr.mDeviceUUID, vrr.mDeviceName));
                    }
                }
                // "ALL" with id "-1" is put first only when at least one device exists, so with no
                // devices the list stays empty.
                if (deviceList.Any())
                    deviceList.Insert(0, new MxFilterDialogModel("-1", "ALL"));

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, MethodBase.GetCurrentMethod().DeclaringType + " - " + MethodBase.GetCurrentMethod().Name + ", " + ex.Message);
            }
            return deviceList;
        }

        public static List<MxFilterDialogModel> getEventTypeList()
        {
            List<MxFilterDialogModel> evtList = new List<MxFilterDialogModel>();
            try
            {
                // Adds one entry per MxEventType member, in Enum.GetValues order; each tuple's
                // value and name are read back as Item2 and Item1.
                foreach (var type in (from MxEventType n in Enum.GetValues(typeof(MxEventType))
                                     select (name: n.ToString(), value: (int)n)).ToList() )
                {
                    evtList.Add(new MxFilterDialogModel(type.Item2, -1, type.Item1));
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, MethodBase.GetCurrentMethod().DeclaringType + " - " + MethodBase.GetCurrentMethod().Name + ", " + ex.Message);
            }
            return evtList;
        }

        public static bool isCommVrsnCompatibleForPushNotificationSupport(string commVrsn)
        {
            try
            {
                if (!string.IsNullOrEmpty(commVrsn))
                {
                    // Reads characters 1–2 as the major number and 4–5 as the minor number.
                    // "V04R16" gives 4 and 16, which is true; "V04R15" is false; "V05R00" is true.
                    // Input shorter than six characters, or with non-digits there, throws; the
                    // error is logged and false is returned.
                    int tempMajor = Int32.Parse(commVrsn.Substring(1, 2));
                    int tempMinor = Int32.Parse(commVrsn.Substring(4, 2));
                    if (tempMajor > 4 ||
                            (tempMajor == 4 && tempMinor >= 16))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, MethodBase.GetCurrentMethod().DeclaringType + " - " + MethodBase.GetCurrentMethod().Name + ", " + ex.Message);
            }
            return false;
        }

        public static bool isProductVeriantForNVRXSP2Support(string proVariant)
        {
            try
            {
                if(!string.IsNullOrEmpty(proVariant))
                {
                    // Returns true only for NVR_32_SP2, NVR_16_SP2 and NVR_08_SP2. An empty string
                    // gives false directly, and a non-numeric one gives false after its parse
                    // error is logged.
                    int tempPV = Int32.Parse(proVariant);
                    if(tempPV == (int)ProductVarient.NVR_32_SP2 ||
                        tempPV == (int)ProductVarient.NVR_16_SP2 ||
                        tempPV == (int)ProductVarient.NVR_08_SP2)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, MethodBase.GetCurrentMethod().DeclaringType + " - " + MethodBase.GetCurrentMethod().Name + ", " + ex.Message);
            }
            return false;
        }
        #endregion
    }
}
