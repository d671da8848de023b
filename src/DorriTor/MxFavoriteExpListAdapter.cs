/*
 * Adapts a list of favourite records into a two-level expandable list, where each favourite is a
 * group row showing its name and channel count and each entry of its channel list is a child row.
 * The mFavStyle field picks between two group row layouts. The editing layout shows the delete,
 * favourite and expand controls and colours the name against the application's current favourite
 * view id. The selection layout shows only a checked marker on the favourite whose id equals
 * favId. Row clicks go through DeleteDevice, DeleteCamera and FavouriteSelect to a weakly held
 * listener, and RefreshList swaps the backing list and redraws.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MeldaLor;
using static MeldaLor.MxLogger;

namespace DorriTor
{
    /// <summary>
    /// favorites expandable list adapter.
    /// </summary>
    public class MxFavoriteExpListAdapter : BaseExpandableListAdapter
    {
        /// <summary>
        /// Used only to reach the layout inflater when group and child rows are built.
        /// </summary>
        private Context mContext;
        /// <summary>
        /// Backing data: a group's position is its index here, and its children are that record's
        /// mChannelList entries. When null, GroupCount reports zero groups.
        /// </summary>
        private List<MxFavouriteDBModel> mFavList;
        /// <summary>
        /// Holds the listener weakly, so the adapter does not keep it alive. Once the target is
        /// collected, mExpListListner yields null, which is why every caller checks for null before
        /// use.
        /// </summary>
        private WeakReference mWeakRef;
        /// <summary>
        /// Resolved once in the constructor and reused for every editing-style group row name.
        /// </summary>
        private Android.Graphics.Color colorUnselect, colorSelected;
        /// <summary>
        /// Id of the favourite drawn with the checked icon, matched against each record's
        /// mFavouriteId. FavouriteSelect toggles it, and an empty string means no favourite is
        /// chosen.
        /// </summary>
        public string favId;
        /// <summary>
        /// Chooses which controls a group row shows. A value other than the editing and selection
        /// styles leaves the inflated layout's defaults untouched.
        /// </summary>
        public MxConstants.MxFavouritesStyle mFavStyle;

        private IMxFavouriteExpListListner mExpListListner
        {
            get
            {
                if (mWeakRef != null)
                {
                    return mWeakRef.Target as IMxFavouriteExpListListner;
                }
                return null;
            }
            // A null value is ignored, so any previously stored weak reference stays in place.
            set
            {
                if (value != null)
                {
                    mWeakRef = new WeakReference(value);
                }
            }
        }

        /// <summary>
        /// Stores the inputs, then resolves the two name colours. If a colour lookup throws, the
        /// error is logged and fields assigned before it remain set.
        /// </summary>
        public MxFavoriteExpListAdapter(Context context, List<MxFavouriteDBModel> mList, IMxFavouriteExpListListner ExpListListner, string MostFavID, MxConstants.MxFavouritesStyle favStyle)
        {
            try
            {
                mContext = context;
                mFavList = mList;
                mExpListListner = ExpListListner;
                favId = MostFavID;
                mFavStyle = favStyle;
                // Unselected names use mx_red and the selected name uses navy_blue, both only in
                // the editing style.
                colorUnselect = MxCommon.getUtilColor(context, Resource.Color.mx_red);
                colorSelected = MxCommon.getUtilColor(context, Resource.Color.navy_blue);
            }
            catch (Exception Ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message));
            }
        }

        /// <summary>
        /// Constructor used by the Android runtime to wrap an existing Java instance. No fields are
        /// set here, so mFavList stays null and GroupCount returns 0.
        /// </summary>
        public MxFavoriteExpListAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override int GroupCount
        {
            get
            {
                if (mFavList != null)
                {
                    return mFavList.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Ids are simply positions. Because HasStableIds returns true, an item's id changes
        /// whenever the list order changes.
        /// </summary>
        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        /// <summary>
        /// No group object is exposed; the view methods read mFavList directly by position.
        /// </summary>
        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return null;
        }

        /// <Docs>The group position that was expanded.</Docs>
        /// <para tool="javadoc-to-mdoc">Callback method to be invoked when a group in this expandable list has been expanded.</para>
        /// <remarks tool="javadoc-to-mdoc">
        ///         <para tool="javadoc-to-mdoc">Callback method to be invoked when a group in this expandable list has
		/// been expanded.</para>
        ///         <para tool="javadoc-to-mdoc">Registered with
		/// 
		/// <format type="text/html">
        ///               <a href="http://developer.android.com/reference/android/widget/ExpandableListView.html#setOnGroupExpandListener(android.widget.ExpandableListView.OnGroupExpandListener)" target="_blank">ExpandableListView.setOnGroupExpandListener(ExpandableListView.OnGroupExpandListener)</a>
        ///            </format>
        /// .</para>
        ///       </remarks>
        /// <since version="Added in API level 1" />
        public override void OnGroupExpanded(int groupPosition)
        {
            base.OnGroupExpanded(groupPosition);
        }

        /// <Docs>The group position that was collapsed</Docs>
        /// <para tool="javadoc-to-mdoc">Callback method to be invoked when a group in this expandable list has been collapsed.</para>
        /// <remarks tool="javadoc-to-mdoc">
        ///         <para tool="javadoc-to-mdoc">Callback method to be invoked when a group in this expandable list has
		/// been collapsed.</para>
        ///         <para tool="javadoc-to-mdoc">Registered with
		/// 
		/// <format type="text/html">
        ///               <a href="http://developer.android.com/reference/android/widget/ExpandableListView.html#setOnGroupCollapseListener(android.widget.ExpandableListView.OnGroupCollapseListener)" target="_blank">ExpandableListView.setOnGroupCollapseListener(ExpandableListView.OnGroupCollapseListener)</a>
        ///            </format>
        /// .</para>
        ///       </remarks>
        /// <since version="Added in API level 1" />
        public override void OnGroupCollapsed(int groupPosition)
        {
            base.OnGroupCollapsed(groupPosition);
        }

        /// <summary>
        /// Each call inflates a new row from Favorite_list_item and fills a new holder. If
        /// inflation throws, the incoming convertView is returned; if a later step throws, the
        /// partly filled new row is returned.
        /// </summary>
        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            View view = convertView;
            MxFavouriteHeaderViewHolder mFavHolder = null;
            try
            {
                view = ((LayoutInflater)mContext.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.Favorite_list_item, parent, false);
                mFavHolder = new MxFavouriteHeaderViewHolder();
                mFavHolder.mDeviceName = view.FindViewById<TextView>(Resource.Id.favlist_item_devicename_textview);
                mFavHolder.mCameraCount = view.FindViewById<TextView>(Resource.Id.favlist_item_cameracount_textview);
                mFavHolder.mDelete = view.FindViewById<ImageView>(Resource.Id.favlist_item_delete_btn);
                mFavHolder.mFav = view.FindViewById<ImageView>(Resource.Id.favlist_item_fav_btn);
                mFavHolder.mIndicator = view.FindViewById<ImageView>(Resource.Id.favlist_item_indicator);

                mFavHolder.mDeviceName.Text = mFavList[groupPosition].mFavouriteName;
                // The count comes from the channel list size, so a favourite with three channels
                // shows "3 cameras".
                mFavHolder.mCameraCount.Text = mFavList[groupPosition].mChannelList.Count.ToString() + " cameras";

                if (mFavStyle == MxConstants.MxFavouritesStyle.FAVOURITES_STYLE_EDITING)
                {
                    // Highlighting follows the application-wide mFavouriteViewId, not favId. A row
                    // can therefore be checked as favourite and coloured as unselected at once.
                    if (SightApplication.mApplicationNew.mFavouriteViewId == mFavList[groupPosition].mFavouriteId)
                    {
                        mFavHolder.mDeviceName.SetTextColor(colorSelected);
                    }
                    else
                    {
                        mFavHolder.mDeviceName.SetTextColor(colorUnselect);
                    }

                    mFavHolder.mDelete.Visibility = ViewStates.Visible;
                    mFavHolder.mIndicator.Visibility = ViewStates.Visible;
                    // The arrow mirrors the expansion state the list view passes in for this bind.
                    if (isExpanded)
                    {
                        mFavHolder.mIndicator.SetImageResource(Resource.Mipmap.up_arrow);
                    }
                    else
                    {
                        mFavHolder.mIndicator.SetImageResource(Resource.Mipmap.down_arrow);
                    }

                    mFavHolder.mFav.Visibility = ViewStates.Visible;
                    // Only the record whose id equals favId gets the checked icon. Every other row
                    // gets the unchecked icon, so at most one distinct id is marked.
                    if (favId.Equals(mFavList[groupPosition].mFavouriteId))
                    {
                        mFavHolder.mFav.SetImageResource(Resource.Mipmap.fav_checked);
                    }
                    else
                    {
                        mFavHolder.mFav.SetImageResource(Resource.Mipmap.fav_uncheck);
                    }
                    // Handlers capture groupPosition and look up mFavList when clicked, so they
                    // act on whatever record sits at that position at click time.
                    mFavHolder.mDelete.Click += delegate { DeleteDevice(groupPosition, mFavList[groupPosition]); };
                    mFavHolder.mFav.Click += delegate { FavouriteSelect(groupPosition, mFavList[groupPosition]); };
                    // Passes the isExpanded value captured at bind time, leaving it to the
                    // listener to expand or collapse the group.
                    mFavHolder.mIndicator.Click += delegate { if(mExpListListner != null) { mExpListListner.onIndicatorClick(groupPosition, isExpanded); } };
                }
                else if (mFavStyle == MxConstants.MxFavouritesStyle.FAVOURITES_STYLE_SELECTION)
                {
                    mFavHolder.mDelete.Visibility = ViewStates.Gone;
                    mFavHolder.mIndicator.Visibility = ViewStates.Gone;

                    // In selection style the favourite icon is shown only on the matching row and
                    // hidden on all others, with no click handlers attached.
                    if (favId.Equals(mFavList[groupPosition].mFavouriteId))
                    {
                        mFavHolder.mFav.Visibility = ViewStates.Visible;
                        mFavHolder.mFav.SetImageResource(Resource.Mipmap.fav_checked);
                    }
                    else
                    {
                        mFavHolder.mFav.Visibility = ViewStates.Gone;
                    }
                }
            }
            catch (Exception Ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message));
            }
            return view;
        }

        /// <summary>
        /// A group whose channel list is null reports no children; one with four channels reports
        /// 4.
        /// </summary>
        public override int GetChildrenCount(int groupPosition)
        {
            if (mFavList != null && mFavList[groupPosition].mChannelList != null)
            {
                return mFavList[groupPosition].mChannelList.Count;
            }
            return 0;
        }

        /// <summary>
        /// Child ids are positions within their group, so children of different groups share ids 0,
        /// 1, 2 and so on.
        /// </summary>
        public override long GetChildId(int groupPosition, int childPosition)
        {
            return childPosition;
        }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return null;
        }

        /// <summary>
        /// Inflates a new Favorites_list_child_item row per call, sets the channel name and wires
        /// its delete button. It returns convertView only if inflation itself throws.
        /// </summary>
        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            View view = convertView;
            try
            {
                view = ((LayoutInflater)mContext.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.Favorites_list_child_item, parent, false);
                MxFavouriteChildViewHolder mChnHolder = new MxFavouriteChildViewHolder();
                mChnHolder.mCameraName = view.FindViewById<TextView>(Resource.Id.favlist_child_item_chnname_textview);
                mChnHolder.mDelete = view.FindViewById<ImageView>(Resource.Id.favlist_item_delete_btn);

                mChnHolder.mCameraName.Text = mFavList[groupPosition].mChannelList[childPosition].mChannelName;
                // Captures both positions and resolves the favourite and channel records from
                // mFavList at click time, then passes them to DeleteCamera.
                mChnHolder.mDelete.Click += delegate { DeleteCamera(groupPosition, childPosition, mFavList[groupPosition], mFavList[groupPosition].mChannelList[childPosition]); };
            }
            catch (Exception Ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message));
            }
            return view;
        }

        /// <since version="Added in API level 1" />
        public override bool HasStableIds
        {
            get
            {
                // Paired with position-based ids from GetGroupId and GetChildId.
                return true;
            }
        }

        /// <param name="groupPosition">Group containing the target child</param>
        /// <param name="childPosition">Child to check for selectability</param>
        /// <summary>
        /// Whether the child at the specified position is selectable.
        /// </summary>
        /// <returns>True if the target child is selectable.</returns>
        /// <since version="Added in API level 1" />
        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            // Every child row is reported selectable regardless of position.
            return true;
        }

        /// <summary>
        /// Releases the base Java peer first, then clears the list so later GroupCount calls return
        /// 0. Exceptions are logged rather than thrown.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                base.Dispose(disposing);
                mExpListListner = null;
                mFavList = null;
            }
            catch (Exception Ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message));
            }
        }

        /// <summary>
        /// Forwards a group delete click to the listener with the position and record. Nothing
        /// happens if the listener is gone.
        /// </summary>
        private void DeleteDevice(int groupPosition, MxFavouriteDBModel favDBModel)
        {
            try
            {
                if (mExpListListner != null)
                {
                    mExpListListner.onDeleteDevice(groupPosition, favDBModel);
                }
            }
            catch (Exception Ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message));
            }
        }

        /// <summary>
        /// Forwards a child delete click with both positions and both records. Nothing happens if
        /// the listener is gone.
        /// </summary>
        private void DeleteCamera(int groupPosition, int childPosition, MxFavouriteDBModel favDBModel, MxChannelDBModel chnDBModel)
        {
            try
            {
                if (mExpListListner != null)
                {
                    mExpListListner.onDeleteCamera(groupPosition, childPosition, favDBModel, chnDBModel);
                }
            }
            catch (Exception Ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message));
            }
        }

        /// <summary>
        /// Toggles the chosen favourite: with favId "A", clicking A sets it to "" and clicking B
        /// sets it to "B". The list is redrawn before the listener hears of the change, so rows
        /// already show the new state.
        /// </summary>
        private void FavouriteSelect(int groupPosition, MxFavouriteDBModel favDBModel)
        {
            try
            {
                if (favId != favDBModel.mFavouriteId)
                {
                    favId = favDBModel.mFavouriteId;
                }
                else
                {
                    favId = "";
                }
                NotifyDataSetChanged();
                if(mExpListListner != null)
				{
                    mExpListListner.onFavouriteSelect(groupPosition, favDBModel);
                }
            }
            catch (Exception Ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message));
            }
        }

        /// <summary>
        /// Replaces the backing list reference without copying it and redraws all rows. Passing
        /// null empties the list view.
        /// </summary>
        public void RefreshList(List<MxFavouriteDBModel> FavList)
        {
            try
            {
                mFavList = FavList;
                NotifyDataSetChanged();
            }
            catch (Exception Ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message));
            }
        }
    }

    /// <summary>
    /// Holds the views of one group row. A new holder is created on each GetGroupView call and is
    /// not attached to the view.
    /// </summary>
    public class MxFavouriteHeaderViewHolder : Java.Lang.Object
    {
        public TextView mDeviceName;
        public TextView mCameraCount;
        public ImageView mDelete;
        public ImageView mFav;
        public ImageView mIndicator;
    }

    /// <summary>
    /// Holds the name text and delete button of one child row, filled in GetChildView.
    /// </summary>
    public class MxFavouriteChildViewHolder : Java.Lang.Object
    {
        public TextView mCameraName;
        public ImageView mDelete;
    }
}
