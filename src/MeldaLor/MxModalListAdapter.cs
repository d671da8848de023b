/*
 * Builds the lists shown in a modal picker, passes their display strings to a listener and keeps
 * the underlying objects so a picked row can be mapped back. Each get method fills mModalList with
 * items and sends their names to the listener's onDataPrepare. getObjectFromIndex then returns the
 * item at a picked position from whichever list was prepared last. Device and camera lists come
 * from the application's device list, which getAllDevice cuts down to devices with at least one
 * channel. Every method catches and logs its own exceptions instead of passing them to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace MeldaLor
{
    public class MxModalListAdapter : MxBaseAdapter
    {
        /// <summary>
        /// Receives the display strings from each get method; if it is null, calls on it throw and
        /// the method's catch block logs the exception.
        /// </summary>
        private IMxModalListAdapter mModalListner;
        private WeakReference mWeak;

        private List<MxDeviceDBModel> mDeviceList;
        /// <summary>
        /// Items behind the rows last sent to the listener, in the same order, so a row index maps
        /// to its object; it holds strings, MxDeviceDBModel or MxChannelDBModel depending on which
        /// get method ran last.
        /// </summary>
        private IEnumerable<object> mModalList { get; set; }

        public MxModalListAdapter(IMxModalListAdapter listner, MxApplication _app)
            : base(_app)
        {
            try
            {
                mWeak = new WeakReference(listner);
                mModalListner = mWeak.Target as IMxModalListAdapter;
            }
            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod()?.DeclaringType, MethodInfo.GetCurrentMethod()?.Name, exp.Message));
            }
        }

        /// <summary>
        /// Offers the two fixed stream choices; afterwards index 0 maps to "Main Stream" and index
        /// 1 to "Sub Stream".
        /// </summary>
        public void getListOfStream()
        {
            try
            {
                List<string> allStreamList = new List<string>() { "Main Stream", "Sub Stream" };
                mModalListner.onDataPrepare(allStreamList);
                mModalList = allStreamList.OfType<Object>();
            }
            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod()?.DeclaringType, MethodInfo.GetCurrentMethod()?.Name, exp.Message));
            }
        }

        /// <summary>
        /// Being async void, this cannot be awaited and its failures stay inside it, so the
        /// listener callback is the only sign that the list is ready; names are sent in
        /// filtered-list order.
        /// </summary>
        public async void getDevicelist()
        {
            try
            {
                //Wait until result is ready
                await getAllDevice();
                mModalList = mDeviceList.OfType<Object>();
                if (mDeviceList != null)
                {
                    mModalListner.onDataPrepare(mDeviceList.Select(r => r.mDeviceName).ToList());
                }
            }
            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod()?.DeclaringType, MethodInfo.GetCurrentMethod()?.Name, exp.Message));
            }
        }

        /// <summary>
        /// RSIndex is a position in the filtered device list, in the same order getDevicelist
        /// sends, so RSIndex 1 picks the second listed device. Only channels with
        /// mHasMonitoringRights set are offered. An index outside the list throws, is logged and
        /// leaves mModalList unchanged.
        /// </summary>
        public async void getListOfCameras(int RSIndex)
        {
            try
            {
                //Wait until result is ready
                await getAllDevice();
                if (mDeviceList != null)
                {
                    List<MxChannelDBModel> allCameraList = mDeviceList[RSIndex].mChannelList.FindAll(arg => arg.mHasMonitoringRights == true);
                    mModalList = allCameraList.OfType<Object>();
                    mModalListner.onDataPrepare(allCameraList.Select(c => c.mChannelName).ToList());
                }
            }
            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod()?.DeclaringType, MethodInfo.GetCurrentMethod()?.Name, exp.Message));
            }
        }

        /// <summary>
        /// Walks the last prepared list to position index; for example, after getListOfStream,
        /// index 1 returns "Sub Stream". An out-of-range index, or no list prepared yet, ends in
        /// the catch and returns null.
        /// </summary>
        public Object getObjectFromIndex(int index)
        {
            try
            {
                return mModalList.ElementAt(index);
            }
            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod()?.DeclaringType, MethodInfo.GetCurrentMethod()?.Name, exp.Message));
                return null;
            }
        }

        /// <summary>
        /// Reloads mDeviceList from the application on every call and keeps only devices whose
        /// channel list is non-null and non-empty, so both list methods index the same filtered
        /// order. A null result from the application stays null. The body has no await, so the work
        /// finishes before the Task is returned.
        /// </summary>
        private async Task getAllDevice()
        {
            try
            {
                mDeviceList = mApplication.getDeviceList();
                if (mDeviceList != null)
                {
                    mDeviceList = mDeviceList.FindAll(recordingModel => recordingModel.mChannelList != null && recordingModel.mChannelList.Count > 0);
                }
            }
            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod()?.DeclaringType, MethodInfo.GetCurrentMethod()?.Name, exp.Message));
            }
        }
    }
}
