/*
 * Feeds an ExpandableListView where each group is a device and each child is a channel, and tracks
 * which channels are selected under a cap of MxConstants.MAX_CHANNEL_SUPPORTED. Selection is kept
 * in three places that each change must update together: each model's mIsSelected flag,
 * mSelectedDic mapping a device to its selected channels, and the flat mSelectedChannelList. A
 * child checkbox tap goes through onChildChange and a header checkbox tap through
 * headerCheckBoxChange. Both end in finalDicCount, which recomputes CellCount and raises
 * didChannelSelect on the UI thread. calculateCounts or invalidateExList seeds these structures
 * from flags already set on the models, and headerThemeChange turns a group's flags into an on,
 * off or partial header image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MeldaLor;
using JavaObject = Java.Lang.Object;

namespace DorriTor
{
    public class MxRSExpListAdapter : BaseExpandableListAdapter
    {

        #region Constants
        #endregion

        #region Declarations

        /// <summary>
        /// Keyed by device model, and each value is that device's List&lt;MxChannelDBModel&gt;,
        /// read with an as-cast. A missing key throws, and a value of another type yields null.
        /// </summary>
        Dictionary<object, object> mxDicOfChild;

        /// <summary>
        /// Sets the group order: group position n shows mxArryOfHeader[n].
        /// </summary>
        List<MxDeviceDBModel> mxArryOfHeader;

        ExpandableListView mListView;

        /// <summary>
        /// Holds the selected channels across all devices, in the order they were selected, each
        /// present once; it is passed to didChannelSelect.
        /// </summary>
        public List<MxChannelDBModel> mSelectedChannelList;

        /// <summary>
        /// Caches one header holder per group position, so onChildChange can restyle a header
        /// without rebuilding its view; invalidateExList clears it.
        /// </summary>
        private Dictionary<int, MxExRSListHeaderView> mTableHeaders;

        public delegate void channelDidSelectWith(List<MxChannelDBModel> selectedChannels, int selectionCount);

        /// <summary>
        /// Raised after each selection change with the flat list and the total count; CellCount is
        /// only recomputed while there is a subscriber.
        /// </summary>
        public event channelDidSelectWith didChannelSelect;

        /// <summary>
        /// Maps a device to its selected channels; a device appears only while at least one of its
        /// channels is selected.
        /// </summary>
        public Dictionary<MxDeviceDBModel, List<MxChannelDBModel>> mSelectedDic
        {
            get;
            private set;
        }

        /// <summary>
        /// Total selected channels across mSelectedDic, compared with MAX_CHANNEL_SUPPORTED before
        /// any new selection; it stays 0 until finalDicCount runs with a subscriber.
        /// </summary>
        int CellCount;

        Context mContext;

        #endregion

        #region Constructor

        /// <summary>
        /// Keeps the given collections as they are. The selection structures start empty, so
        /// calculateCounts must run before CellCount reflects any preselected channels.
        /// </summary>
        public MxRSExpListAdapter(Dictionary<object, object> dicRows, List<MxDeviceDBModel> headres, ExpandableListView listview, Context context)
        {
            try
            {
                mContext = context;
                mxDicOfChild = dicRows;
                mxArryOfHeader = headres;
                mListView = listview;
                mSelectedDic = new Dictionary<MxDeviceDBModel, List<MxChannelDBModel>>();
                mSelectedChannelList = new List<MxChannelDBModel>();
                mTableHeaders = new Dictionary<int, MxExRSListHeaderView>();
            }
            catch (Exception ec) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ec.Message)); }
        }

        public MxRSExpListAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        #endregion

        #region User Methods

        /// <summary>
        /// Returns the adapter's own dictionary, so later taps keep changing what the caller holds.
        /// </summary>
        public Dictionary<MxDeviceDBModel, List<MxChannelDBModel>> getFinalDictionary()
        {
            return mSelectedDic;
        }

        #endregion

        #region BaseExpandableListAdapter

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        public override bool HasStableIds
        {
            get { return true; }
        }

        /// <summary>
        /// Groups and children are not exposed as Java objects, because the views read the models
        /// directly. Ids are simply positions, which HasStableIds declares fixed.
        /// </summary>
        public override JavaObject GetGroup(int groupPosition)
        {
            return null;
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override void OnGroupExpanded(int groupPosition)
        {
            base.OnGroupExpanded(groupPosition);
        }

        public override void OnGroupCollapsed(int groupPosition)
        {
            base.OnGroupCollapsed(groupPosition);
        }

        public override int GroupCount
        {
            get
            {
                return mxArryOfHeader != null ? mxArryOfHeader.Count : 0;
            }
        }

        /// <summary>
        /// A fresh header view is inflated on every call and the incoming convertView is
        /// overwritten. The cached holder for this position is rebound to the new view, so
        /// mTableHeaders always points at the latest one. The image is first set from mIsSelected,
        /// then headerThemeChange replaces it with on, off or partial based on the channel flags.
        /// </summary>
        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            MxExRSListHeaderView headerView = null;
            MxDeviceDBModel deviceModel = null;
            try
            {
                System.Console.WriteLine("GroupPosition : {0}", groupPosition);
                headerView = null;
                if (!mTableHeaders.ContainsKey(groupPosition))
                {
                    headerView = new MxExRSListHeaderView();
                    if (mTableHeaders.ContainsKey(groupPosition))
                        mTableHeaders.Remove(groupPosition);
                    mTableHeaders.Add(groupPosition, headerView);
                }
                else
                {
                    headerView = mTableHeaders[groupPosition];
                }

                using (LayoutInflater inflater = (LayoutInflater)mContext.GetSystemService(Context.LayoutInflaterService))
                { convertView = inflater.Inflate(Resource.Layout.live_top_header_item, null); }

                headerView.mLayoutParent = convertView.FindViewById<LinearLayout>(Resource.Id.llTopHead);
                headerView.mRSNameTxtView = convertView.FindViewById<TextView>(Resource.Id.tvlivetopItemName);
                headerView.mRSTag = groupPosition;
                headerView.mRSInfoBtn = (ImageView)convertView.FindViewById(Resource.Id.img_conf_info);
                headerView.mImgCheckBox = convertView.FindViewById<ImageView>(Resource.Id.img_chkbox);
                headerView.mImgCheckBox.Click += (sender, e) => headerCheckBoxChange(headerView);

                deviceModel = mxArryOfHeader[headerView.mRSTag];

                headerView.mRSNameTxtView.Text = deviceModel.mDeviceName;
                if (deviceModel.mIsSelected)
                {
                    headerView.mImgCheckBox.SetImageResource(Resource.Drawable.img_chkbox_on);
                }
                else
                {
                    headerView.mImgCheckBox.SetImageResource(Resource.Drawable.img_chkbox_off);
                }

                System.Console.WriteLine("ChBox : {0}, device Model Name-->: {1}", deviceModel.mIsSelected, deviceModel.mDeviceName);
                headerThemeChange(headerView, groupPosition);
                // The info button opens configuration editing for this row's device.
                headerView.mRSInfoBtn.Click += (sender, e) => onDeviceEditConfig(deviceModel);
                return convertView;
            } catch (Exception ec) 
            { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ec.Message)); }

            // Reached only after an exception; it returns whatever convertView held, either the
            // fresh inflation or the view passed in.
            return convertView;
        }

        public override JavaObject GetChild(int groupPosition, int childPosition)
        {
            return null;
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            return childPosition;
        }

        //to get the count of the list
        public override int GetChildrenCount(int groupPosition)
        {
            // Counts come from the device's mChannelList, while GetChildView reads channels from
            // mxDicOfChild. Both must hold the same channels in the same order for child positions
            // to match. Any failure yields 0 children.
            int count = 0;
            try
            {
                count = mxArryOfHeader[groupPosition].mChannelList.Count;
            }
            catch (Exception ec){ MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ec.Message)); }
            return count;
        }

        //for the functionality of the view of the list
        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            // Each call inflates a new row, binds the channel's name and checkbox image, and
            // enables the checkbox only for an active device.
            MxChannelDBModel chModel = null;
            ImageView ivChBox = null;
            try
            {
                using (LayoutInflater inflater = (LayoutInflater)mContext.GetSystemService(Context.LayoutInflaterService))
                { convertView = inflater.Inflate(Resource.Layout.live_item, null); }
                LinearLayout llParent = convertView.FindViewById<LinearLayout>(Resource.Id.llLiveSub);
                TextView tvname = convertView.FindViewById<TextView>(Resource.Id.tvlivesubItemName);
                ivChBox = convertView.FindViewById<ImageView>(Resource.Id.img_chkbox);

                MxDeviceDBModel rs = mxArryOfHeader[groupPosition];
                List<MxChannelDBModel> channelList = mxDicOfChild[rs] as List<MxChannelDBModel>;
                chModel = channelList[childPosition];
                tvname.Text = chModel.mChannelName;
                // A tap on an unselected channel while at the cap just redraws the box as off;
                // otherwise onChildChange toggles it. Either way the whole list redraws so headers
                // and other rows pick up the new state.
                ivChBox.Click += (sender, e) =>
                {
                    if (this.CellCount >= MxConstants.MAX_CHANNEL_SUPPORTED && !chModel.mIsSelected)
                    {
                        ivChBox.SetImageResource(Resource.Drawable.img_chkbox_off);
                    }
                    else
                    {
                        this.onChildChange(groupPosition, childPosition);
                    }
                    this.NotifyDataSetChanged();
                };
                if (chModel.mIsSelected)
                {
                    ivChBox.SetImageResource(Resource.Drawable.img_chkbox_on);
                }
                else
                {
                    ivChBox.SetImageResource(Resource.Drawable.img_chkbox_off);
                }
                ivChBox.Enabled = rs.mIsActive; // Only enable, if device status is enabled
                return convertView;
            }
            catch (Exception ec) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ec.Message)); }
            return convertView;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Rebuilds all selection state from the models' current flags. Clearing first is needed
        /// because calculateCounts adds every device with Dictionary.Add, which throws on a key
        /// already present.
        /// </summary>
        public void invalidateExList()
        {
            try
            {
                mTableHeaders.Clear();
                mSelectedDic.Clear();
                mSelectedChannelList.Clear();
                calculateCounts();
                this.NotifyDataSetChanged();
            }
            catch (Exception ec)
            { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
              String.Format("{0} - {1}, {2}", 
              System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, 
              System.Reflection.MethodBase.GetCurrentMethod().Name, ec.Message)); }
        }

        /// <summary>
        /// Runs inside the callback given to runOnMainUIThread, so CellCount changes when that
        /// callback runs, and only if didChannelSelect has a subscriber. Example: two devices with
        /// 3 and 2 selected channels give CellCount 5.
        /// </summary>
        private void finalDicCount()
        {
            try
            {
                MxUtils.runOnMainUIThread(() =>
                {
                    if (didChannelSelect != null)
                    {
                        CellCount = this.mSelectedDic.Values.Sum(l => l.Count);
                        didChannelSelect(mSelectedChannelList, this.CellCount);
                    }
                }, false);
            }
            catch (Exception ec)
            { Console.WriteLine("{0} - {1}, {2}", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name,  ec.Message); }
        }

        /// <summary>
        /// Toggles one channel, ignoring inactive devices and any new selection at the cap. The
        /// header is restyled through the cached holder, which must exist for this group. Then the
        /// channel is added to or removed from both selection lists.
        /// </summary>
        private void onChildChange(int groupIndex, int childIndex)
        {
            try
            {
                MxDeviceDBModel rs = this.mxArryOfHeader[groupIndex];
                if (!rs.mIsActive) //Not active, return
                    return;

                List<MxChannelDBModel> channelList = this.mxDicOfChild[rs] as List<MxChannelDBModel>;
                MxChannelDBModel chModel = channelList[childIndex];
                
                if (this.CellCount >= MxConstants.MAX_CHANNEL_SUPPORTED && !chModel.mIsSelected) //max channel, return
                {
                    return;
                }

                chModel.mIsSelected = !chModel.mIsSelected;
                this.headerThemeChange(this.mTableHeaders[groupIndex], groupIndex);

                List<MxChannelDBModel> chModList = null;
                if (this.mSelectedDic.ContainsKey(rs))
                {
                    chModList = this.mSelectedDic[rs];
                }
                else
                {
                    chModList = new List<MxChannelDBModel>();
                    this.mSelectedDic.Add(rs, chModList);
                }
                if (chModel.mIsSelected)
                {
                    // Removing before adding keeps each channel in a list once and moves a
                    // reselected channel to the end.
                    chModList.Remove(chModel);
                    chModList.Add(chModel);
                    mSelectedChannelList.Remove(chModel);
                    mSelectedChannelList.Add(chModel);
                }
                else
                {
                    chModList.Remove(chModel);
                    mSelectedChannelList.Remove(chModel);
                }
                // Drops the device from mSelectedDic when none of its channels remain selected.
                if (chModList.Count == 0)
                {
                    this.mSelectedDic.Remove(rs);
                }
                this.finalDicCount();
            }
            catch (Exception ec)
            {
                Console.WriteLine("{0} - {1}, {2}", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ec.Message);
            }
        }

        /// <summary>
        /// Selects or clears every channel of one device. The cap test counts the group as if fully
        /// selected. Say the cap is 16, CellCount is 10, and the group has 8 channels with 2
        /// already selected: 10 - 2 + 8 = 16 is allowed, but with 9 channels the total of 17 is
        /// refused. Clearing is never limited.
        /// </summary>
        private void headerCheckBoxChange(MxExRSListHeaderView headView)
        {
            try
            {
                System.Console.WriteLine("HeaderView name : {0}", headView.mRSNameTxtView.Text);
                System.Console.WriteLine("headerCheckBoxChange called -------{0}", headView.mRSTag);

                MxDeviceDBModel rs = this.mxArryOfHeader[headView.mRSTag];
                if (!rs.mIsActive)  //Only allow, if device status is enable
                    return;

                bool isSelected = rs.mIsSelected;

                List<MxChannelDBModel> channelList = (this.mxDicOfChild[rs] as List<MxChannelDBModel>);
                int currentSelectedInGroup = channelList.FindAll(delegate (MxChannelDBModel channelModel) { return channelModel.mIsSelected; }).Count;

                if (!isSelected && ((this.CellCount - currentSelectedInGroup + channelList.Count) > MxConstants.MAX_CHANNEL_SUPPORTED))
                { // will not select any channels if max. channels limit is exceeding.
                    return;
                }

                // When the header shows partial, mIsSelected keeps its earlier value, since
                // headerThemeChange leaves it unchanged in that case. A tap then selects all if
                // that flag was false and clears all if it was true.
                rs.mIsSelected = !isSelected;

                List<MxChannelDBModel> chModList = null;
                if (this.mSelectedDic.ContainsKey(rs))
                {
                    chModList = this.mSelectedDic[rs];
                }
                else
                {
                    chModList = new List<MxChannelDBModel>();
                    this.mSelectedDic.Add(rs, chModList);
                }

                foreach (var chModel in channelList)
                {
                    chModel.mIsSelected = rs.mIsSelected;
                    if (chModel.mIsSelected)
                    {
                        chModList.Remove(chModel);
                        chModList.Add(chModel);
                        mSelectedChannelList.Remove(chModel);
                        mSelectedChannelList.Add(chModel);
                    }
                    else
                    {
                        chModList.Remove(chModel);
                        mSelectedChannelList.Remove(chModel);
                    }
                }

                if (chModList.Count == 0)
                {
                    this.mSelectedDic.Remove(rs);
                }
                this.finalDicCount();
                // The header image is not restyled here directly; the redraw runs GetGroupView,
                // which calls headerThemeChange.
                this.NotifyDataSetChanged();
            }
            catch (Exception ec)
            { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ec.Message)); }
        }

        /// <summary>
        /// Seeds mSelectedDic and mSelectedChannelList from channels whose mIsSelected is already
        /// true, then recomputes CellCount. It expects an empty mSelectedDic: Add throws on a
        /// device already present, and the exception ends the loop after logging. invalidateExList
        /// clears the dictionary first.
        /// </summary>
        public void calculateCounts()
        {
            try
            {
                if (mxArryOfHeader != null)
                {
                    foreach (var rs in this.mxArryOfHeader)
                    {
                        List<MxChannelDBModel> chModList = new List<MxChannelDBModel>();

                        this.mSelectedDic.Add(rs, chModList);

                        foreach (var chModel in this.mxDicOfChild[rs] as List<MxChannelDBModel>)
                        {
                            if (chModel.mIsSelected)
                            {
                                chModList.Add(chModel);
                                mSelectedChannelList.Remove(chModel);
                                mSelectedChannelList.Add(chModel);
                            }
                        }
                        if (chModList.Count == 0)
                        {
                            this.mSelectedDic.Remove(rs);
                        }
                    }
                    this.finalDicCount();
                }
            }
            catch (Exception ec)
            { Console.WriteLine("{0} - {1}, {2}", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ec.Message); }
        }

        /// <summary>
        /// Counts the selected channels in the device's mChannelList. All selected (and at least
        /// one) shows on and sets the device flag true. None selected shows off and sets it false,
        /// so an empty list also shows off. A mix, such as 2 of 4, shows the partial image without
        /// touching the flag. The image and flag change inside the runOnMainUIThread callback.
        /// </summary>
        private void headerThemeChange(MxExRSListHeaderView headerView, int groupPosition)
        {
            List<MxChannelDBModel> channelList = null;
            MxDeviceDBModel rs = null;
            try
            {
                rs = mxArryOfHeader[groupPosition];
                channelList = rs.mChannelList;

                if (channelList != null && channelList.Count > 0)
                {
                    channelList = channelList.FindAll(delegate (MxChannelDBModel channelModel) { return channelModel.mIsSelected; });
                }

                MxUtils.runOnMainUIThread(() =>
                {

                    if (channelList.Count == rs.mChannelList.Count && channelList.Count != 0)
                    {
                        headerView.mImgCheckBox.SetImageResource(Resource.Drawable.img_chkbox_on);
                        rs.mIsSelected = true;
                    }
                    else if (channelList.Count == 0)
                    {
                        headerView.mImgCheckBox.SetImageResource(Resource.Drawable.img_chkbox_off);
                        rs.mIsSelected = false;
                    }
                    else
                    {
                        headerView.mImgCheckBox.SetImageResource(Resource.Drawable.img_chkbox_semi);
                    }

                }, false);
            }
            catch (Exception ec)
            { Console.WriteLine("{0} - {1}, {2}", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ec.Message); }
        }

        /// <summary>
        /// Opens MxConfigurationActivity with the device serialized to JSON by Newtonsoft.Json,
        /// passed as a one-element string array under MxDeviceListActivity.INTENT_CONF_DB_EDIT_KEY.
        /// </summary>
        private void onDeviceEditConfig(MxDeviceDBModel dbModel)
        {
            try
            {
                Intent intent = new Intent(mContext, typeof(MxConfigurationActivity));
                string jsonStrConf = Newtonsoft.Json.JsonConvert.SerializeObject(dbModel);
                String[] conf = { jsonStrConf };
                intent.PutExtra(MxDeviceListActivity.INTENT_CONF_DB_EDIT_KEY, conf);
                mContext.StartActivity(intent);
            }
            catch (Exception ec)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ec.Message));
            }
        }

        #endregion
    }
}
