/*
 * Builds the list of live cameras that the search view shows and filters it by name.
 * initiatePerformStartupTask must run first, because it fills mTableData from the application's
 * selected-channel slots and tags each channel with its page number. searchBarTextChanged then
 * narrows that list into mFilterData.
 */
using System;
using System.Collections.Generic;

namespace MeldaLor
{
    public class MxCameraSearchAdapter : MxBaseAdapter
    {
        public List<MxChannelDBModel> mTableData { get; set; }
        public List<MxChannelDBModel> mFilterData { get; set; }

        private IMxCameraSearchAdapter mListner;

        public MxConstants.LayoutMode_e mCurrLayoutMode { get; set; }
        public string mPlaceHolder = "Search Live Cameras";

        public MxCameraSearchAdapter(IMxCameraSearchAdapter _listner, MxApplication _app): base(_app)
        {
            mListner = _listner;
        }

        public void initiatePerformStartupTask()
        {
            try
            {
                var selectedChannelList = mApplication.mSelectedChannelList;
                var filtedSelectedChannelList = new List<MxChannelDBModel>();

                for (int i = 0; i < MxConstants.MAX_CHANNEL_SUPPORTED; i++)
                {
                    var channel = selectedChannelList[i];
                    // The exact type check skips empty slots and also leaves out any subclass of
                    // MxChannelDBModel.
                    if (channel != null && channel.GetType() == typeof(MxChannelDBModel))
                    {
                        // Page number is slot index / channels per page + 1, truncated to short;
                        // for a layout value of 4, slot 5 gives 1.25 + 1 = 2.25, so page 2.
                        channel.mPageNo = (short)(((float)i / (short)mCurrLayoutMode) + 1);
                        filtedSelectedChannelList.Add(channel);
                    }
                }

                mTableData = filtedSelectedChannelList;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public List<MxChannelDBModel> searchBarTextChanged(string searchString)
        {
            try
            {
                // Case-insensitive substring match on the channel name; an empty search string
                // matches every channel. If matching throws, for example because mTableData is
                // still null, the previous mFilterData is returned.
                mFilterData = mTableData.FindAll(mChannel => mChannel.mChannelName.IndexOf(searchString, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return mFilterData;
        }

    }
}
