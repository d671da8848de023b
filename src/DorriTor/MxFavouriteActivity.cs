/*
 * Shows the saved favourites as an expandable list, with each group a favourite and each child one
 * of its cameras. The user can open a favourite's live stream, mark one as the most favourite, or
 * delete a favourite or a single camera after a Yes/No popup. The delete callbacks store their
 * target in mFavView and mFavChildView and open the popup, and the popup's button callback reads
 * those fields to choose which delete to run before reloading the list. On TV, the D-pad is mapped
 * onto row actions. The flag mWasLongClick is shared by DispatchKeyEvent, OnKeyUp and OnGroupClick
 * so that the key release or click after a long centre press is ignored.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;

using MeldaLor;

using static MeldaLor.MxConstants;
using static MeldaLor.MxUtils;

namespace DorriTor
{
	/// <summary>
	/// Listing orientation, keyboard and screen-size changes means Android keeps this instance
	/// through them instead of recreating it, so the list, popup and pending-delete fields survive
	/// a rotation.
	/// </summary>
	[Activity(Theme = "@style/Theme.Transparent", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
	public class MxFavouriteActivity :
		MxBaseActivity, IMxPopupControl, IMxFavouriteExpListListner,
		ExpandableListView.IOnGroupClickListener, View.IOnClickListener
    {
		/// <summary>
		/// Data-side adapter built on the application object; it supplies the favourites list and
		/// most-favourite id and performs the delete and streaming calls; it is released in
		/// Dispose.
		/// </summary>
		MxFavouriteListAdapter mFavListAdapter;
        /// <summary>
        /// Favourite targeted by the pending delete confirmation; set by deleteAction,
        /// onDeleteDevice and onDeleteCamera and read by mxAlertButtonPressedWithIndex.
        /// </summary>
        MxFavouriteDBModel mFavView;
        /// <summary>
        /// Camera targeted by the pending delete; null means the whole favourite in mFavView is
        /// deleted on confirmation, non-null means only this camera is removed from it.
        /// </summary>
        MxChannelDBModel mFavChildView;
		ExpandableListView mListView;
		/// <summary>
		/// Confirmation popup currently on screen, or null; each closing path detaches it from its
		/// parent view first and then clears this field.
		/// </summary>
		MxPopupControlView alertPopup = null;
		MxFavoriteExpListAdapter mExListAdapter;

		/// <summary>
		/// Group data indexed by group position in OnGroupClick and the D-pad centre handler;
		/// replaced on every call to showMessageIfNoFavoriteFound, and may be null if the data
		/// adapter returns null.
		/// </summary>
		List<MxFavouriteDBModel> mFavouriteList;

		public ActionBar mActionBar;
		TextView tvActionTitle;
		LinearLayout llActionTitle;
		/// <summary>
		/// Set by DispatchKeyEvent on a long centre press and cleared by the next OnKeyUp or
		/// OnGroupClick, which then skip their normal action.
		/// </summary>
		Boolean mWasLongClick = false;

		/// <summary>
		/// Constructor the Xamarin runtime uses to wrap an existing Java-side instance.
		/// </summary>
		public MxFavouriteActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
		public MxFavouriteActivity()
		{
		}
		~MxFavouriteActivity()
		{
		}

		#region view system methods
		/// <summary>
		/// The data adapter must exist before prepareUI, because prepareUI loads the list through
		/// it; any exception is only logged, so the activity can stay open with a partly built
		/// screen.
		/// </summary>
		protected override void OnCreate (Bundle savedInstanceState)
		{
            try
            {
				base.OnCreate (savedInstanceState);
				mFavListAdapter = new MxFavouriteListAdapter (SightApplication.mApplicationNew);
				prepareUI ();
			}
			catch ( Exception ex ) { 
				MxLogger.printLine (MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message)); 
			}
        }
		protected override void OnStart ()
		{
            base.OnStart(); 
		}
		/// <summary>
		/// Removes any open confirmation popup so it is not still attached when the activity comes
		/// back to the foreground.
		/// </summary>
		protected override void OnStop ()
		{
            try
            {
                base.OnStop();
                if (alertPopup != null)
                {
                    ViewGroup group = (ViewGroup)alertPopup.Parent;
                    if (group != null)
                    {
                        group.RemoveView(alertPopup);
                    }
                    alertPopup = null;
                }
            }
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
		protected override void OnDestroy ()
		{
            base.OnDestroy();
            Dispose(false);
        }
		/// <summary>
		/// Releases the data adapter and drops view references; OnDestroy calls this with false.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
            try
            {
                base.Dispose(disposing);

                if (mFavListAdapter != null)
                {
                    mFavListAdapter.dispose();
                    mFavListAdapter = null;
                }
                mFavView = null;
                mListView = null;
                mListView = null;
            }
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
		#endregion

		#region ActivityKeyListener methods
		/// <summary>
		/// Only changes behaviour on TV. Back runs OnBackPressed and then still reaches base. The
		/// key release that follows a long press is swallowed. With the list focused, Right opens
		/// the selected row's edit icon, Centre opens the selected favourite, and Up or Down close
		/// the popup. Every other case, including non-TV and an exception, falls through to base.
		/// </summary>
		public override bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
		{
            try
            {
                if (MxApplication.mIsRunningOnTV)
                {
                    if (e.KeyCode == Keycode.Back)
                    {
                        OnBackPressed();
                    }
                    else
                    {
                        // The long press has already been acted on in DispatchKeyEvent, so its
                        // release must not also trigger a click here.
                        if (mWasLongClick)
                        {
                            mWasLongClick = false;
                            return true;
                        }
                        View currentFocus = CurrentFocus;
                        if (currentFocus.GetType() == typeof(ExpandableListView))
                        {
                            ExpandableListView listView = (ExpandableListView)currentFocus;
                            if (e.KeyCode == Keycode.DpadRight)
                            {
                                
                                // Right simulates a tap on the selected row's ivEdit icon; if that
                                // leaves a popup open, focus jumps to its Yes button.
                                listView.SelectedView.FindViewById<ImageView>(Resource.Id.ivEdit).PerformClick();
                                if (alertPopup != null)
                                {
                                    ViewGroup group = (ViewGroup)alertPopup.Parent;
                                    if (group != null)
                                    {
                                        group.FindViewById<Button>(Resource.Id.btnYes).RequestFocus();
                                        // Pointing Yes's left-focus target at itself stops a Left
                                        // press from moving focus off the popup.
                                        group.FindViewById<Button>(Resource.Id.btnYes).NextFocusLeftId = Resource.Id.btnYes;
                                    }
                                }
                                return true;
                            }
                            else if (e.KeyCode == Keycode.DpadCenter)
                            {
                                if (!mWasLongClick)
                                {
                                    try
                                    {
                                        // close popup if open
                                        if (alertPopup != null)
                                        {
                                            ViewGroup group = (ViewGroup)alertPopup.Parent;
                                            if (group != null)
                                            {
                                                group.RemoveView(alertPopup);
                                            }
                                            alertPopup = null;
                                        }
                                        // SelectedPosition is a flat row index, so it is converted
                                        // to a packed position and then to the group index, which
                                        // means a selected camera row still opens its parent
                                        // favourite. Example: with group 0 expanded to two
                                        // cameras, rows 0–2 belong to group 0 and flat row 3
                                        // resolves to group 1.
                                        int groupPos = ExpandableListView.GetPackedPositionGroup(listView.GetExpandableListPosition(listView.SelectedPosition));
                                        onDeviceSelect(groupPos, mFavouriteList[groupPos]);
                                    }
                                    catch (Exception ex)
                                    {
                                        MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message));
                                    }
                                }
                            }
                            else if(e.KeyCode == Keycode.DpadUp || e.KeyCode == Keycode.DpadDown)
                            {
                                try
                                {
                                    // close popup if open
                                    if (alertPopup != null)
                                    {
                                        ViewGroup group = (ViewGroup)alertPopup.Parent;
                                        if (group != null)
                                        {
                                            group.RemoveView(alertPopup);
                                        }
                                        alertPopup = null;
                                    }
                                }
                                catch (Exception ex) 
                                {
                                    MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
                                }
                            }
                            // List-focused keys other than Right report not handled and skip
                            // base.OnKeyUp.
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return base.OnKeyUp(keyCode, e);
        }
		/// <summary>
		/// On TV, a Left press while the list has focus closes any popup and focuses the selected
		/// row. If that row is a favourite (group) row, it toggles that group's expansion.
		/// base.OnKeyDown is still called afterwards in every case.
		/// </summary>
		public override bool OnKeyDown ([GeneratedEnum] Keycode keyCode, KeyEvent e)
		{
            try
            {
                if (MxApplication.mIsRunningOnTV)
                {

                    if (keyCode == Keycode.DpadLeft)
                    {
                        View currentFocus = CurrentFocus;
                        if (currentFocus.GetType() == typeof(ExpandableListView))
                        {
                            // close popup if open
                            if (alertPopup != null)
                            {
                                ViewGroup group = (ViewGroup)alertPopup.Parent;
                                if (group != null)
                                {
                                    group.RemoveView(alertPopup);
                                }
                                alertPopup = null;
                            }

                            ExpandableListView listView = (ExpandableListView)currentFocus;
                            listView.SelectedView.RequestFocus();
                            if (listView.SelectedView.Id == Resource.Id.device_item_LinearLayout)
                            {
                                // The selected item id is used directly as the group position for
                                // the expand and collapse calls.
                                int groupID = (int)listView.SelectedId;
                                if (listView.IsGroupExpanded(groupID))
                                {
                                    listView.CollapseGroup(groupID);
                                }
                                else
                                {
                                    listView.ExpandGroup(groupID);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return base.OnKeyDown(keyCode, e);
        }
		/// <summary>
		/// Runs before OnKeyDown and OnKeyUp. On TV, a long centre press closes any popup, sets
		/// mWasLongClick, and clicks the selected row's ivEditCamera icon if the row has one.
		/// Returning true consumes that event, so only the later key release reaches OnKeyUp, where
		/// the flag is cleared.
		/// </summary>
		public override bool DispatchKeyEvent (KeyEvent e)
		{
            try
            {
                if (MxApplication.mIsRunningOnTV)
                {

                    if (e.IsLongPress && e.KeyCode == Keycode.DpadCenter)
                    {
                        // close popup if open
                        if (alertPopup != null)
                        {
                            ViewGroup group = (ViewGroup)alertPopup.Parent;
                            if (group != null)
                            {
                                group.RemoveView(alertPopup);
                            }
                            alertPopup = null;
                        }

                        mWasLongClick = true;

                        View currentFocus = CurrentFocus;
                        if (currentFocus.GetType() == typeof(ExpandableListView))
                        {
                            ExpandableListView listView = (ExpandableListView)currentFocus;
                            if (listView.SelectedView.FindViewById<ImageView>(Resource.Id.ivEditCamera) != null)
                                listView.SelectedView.FindViewById<ImageView>(Resource.Id.ivEditCamera).PerformClick();
                        }

                        return true;
                    }
                }
            }
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return base.DispatchKeyEvent(e);
		}
		#endregion

		#region private methods
		/// <summary>
		/// Order matters here. The layout must be set before any FindViewById call, and the
		/// action-bar title must exist before showMessageIfNoFavoriteFound, which may focus it. The
		/// list must also be loaded before setUpListData hands it to the expandable adapter.
		/// </summary>
		void prepareUI()
		{
			try
			{
				SetContentView(Resource.Layout.layout_favourite_list);
				mListView = FindViewById<ExpandableListView>(Resource.Id.lstFavourite);

				//Custom ActionBar
				mActionBar = ActionBar;
				// With only ShowCustom set, the action bar shows nothing but the inflated title
				// view, and the next three calls also turn off the home, up and title items.
				mActionBar.DisplayOptions = ActionBarDisplayOptions.ShowCustom;
				mActionBar.SetDisplayHomeAsUpEnabled(false);
				mActionBar.SetDisplayShowHomeEnabled(false);
				mActionBar.SetDisplayShowTitleEnabled(false);

				View actionView = ((LayoutInflater)this.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.action_favourite_title, null);
				tvActionTitle = actionView.FindViewById<TextView>(Resource.Id.tvActionTitle);
				tvActionTitle.Text = MxAddToFavouriteAdapter.TITLE;
				llActionTitle = actionView.FindViewById<LinearLayout>(Resource.Id.llTitle);
				// The title area acts as a back button through OnClick.
				llActionTitle.SetOnClickListener(this);
				mActionBar.CustomView = actionView;

				// Up from the list reaches the title and Down from the title returns to the list.
				// Left and Right keep focus on the list, so the key handlers above receive those
				// presses.
				mListView.NextFocusUpId = llActionTitle.Id;
				mListView.NextFocusRightId = mListView.NextFocusLeftId = mListView.Id;
				llActionTitle.NextFocusDownId = mListView.Id;

				// Placeholder only; showMessageIfNoFavoriteFound replaces it straight away with
				// the adapter's list.
				mFavouriteList = new List<MxFavouriteDBModel>();
				showMessageIfNoFavoriteFound();
				setUpListData();
            }
			catch ( Exception ex ) { 
				MxLogger.printLine (MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message)); 
			}
		}
		/// <summary>
		/// Registers this activity for group clicks and builds the expandable adapter with this
		/// activity as its row listener, in editing style, marked with the most-favourite id. A
		/// null id becomes an empty string before it is passed on.
		/// </summary>
		void setUpListData()
		{
            try
            {
                mListView.SetOnGroupClickListener(this);
                string favouriteId = mFavListAdapter.getMostFavouriteId();
                if ( favouriteId == null )
                {
                    favouriteId = "";
                }

                mExListAdapter = new MxFavoriteExpListAdapter(this, mFavouriteList, this, favouriteId, MxFavouritesStyle.FAVOURITES_STYLE_EDITING);
                mListView.SetAdapter(mExListAdapter);
            }
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
		/// <summary>
		/// Fetches the list again from the data adapter, passing reload through. When the result is
		/// null or empty, it shows the information text and moves focus to the title, since the
		/// list has nothing to focus; otherwise it hides the text.
		/// </summary>
		void showMessageIfNoFavoriteFound(bool reload = false)
		{
            try
            {
                mFavouriteList = mFavListAdapter.getFavouritesList(reload);
                TextView txt = FindViewById<TextView>(Resource.Id.txtInformation);
                
                if ( ( mFavouriteList == null ) || ( mFavouriteList.Count == 0 ) )
                {
                    txt.Visibility = ViewStates.Visible;
					txt.Text = "Select Cameras to create a Favourite";
					llActionTitle.RequestFocus();
                }
				else
                {
                    txt.Visibility = ViewStates.Gone;
                }
			}
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
		/// <summary>
		/// Has no body, so the calls from onLoadMyViewListFailer and stopRefreshing do nothing.
		/// </summary>
		void setRefreshActionItemState(bool refreshing)
		{
		}
        /// <summary>
        /// Collapses every expanded group, for positions 0 to Count-1 of the current list. It runs
        /// after a delete has refreshed the adapter; if the list is null, the exception is logged.
        /// </summary>
        void CollapseAllGroup()
        {
            try
            {
                for(int i = 0;i<mFavouriteList.Count;i++)
                {
                    if (mListView.IsGroupExpanded(i))
                    {
                        mListView.CollapseGroup(i);
                    }
                }
            }
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
		#endregion
		#region IMxFavouriteExpListListner methods
		/// <summary>
		/// The title layout is the only view registered with this listener, and tapping it behaves
		/// like Back.
		/// </summary>
		public void OnClick(View v)
		{
            try
            {
                if (v.Id == Resource.Id.llTitle)
                {
                    OnBackPressed();
                }
            }
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
		/// <summary>
		/// Only writes a debug log line.
		/// </summary>
		public void editAction()
		{
			MxLogger.printLine (MxLogger.LOG_TAG.DEBUG, this.Class.Name + "- " + MethodBase.GetCurrentMethod().Name);
		}
        /// <summary>
        /// Sets the whole favourite as the pending delete, by clearing the camera target, and
        /// replaces any open popup with a fresh Yes/No confirmation naming it.
        /// </summary>
        public void deleteAction(MxFavouriteDBModel myView)
        {
            try
            {
                mFavView = myView;
                mFavChildView = null;
                // close popup if open
                if (alertPopup != null)
                {
                    ViewGroup group = (ViewGroup)alertPopup.Parent;
                    if (group != null)
                    {
                        group.RemoveView(alertPopup);
                    }
                    alertPopup = null;
                }
                
                string strmsg = string.Format("Are you sure want to delete {0}?", myView.mFavouriteName);
                // alertPopup is always null at this point after the block above, so a new popup is
                // built from the shared popup each time.
                if (alertPopup == null)
                    alertPopup = MxPopupControlView.sharedPopUp.initAlertWithMessage(strmsg, this, "Yes", "No");
                alertPopup.showPopControl("", 3500);
            }
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
		/// <summary>
		/// Switches the application to the MYVIEW view mode, starts the favourite's live stream and
		/// leaves this screen.
		/// </summary>
		public void onSelectedMyView(MxFavouriteDBModel favouriteView)
		{
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1} : SELECTED FAVOURITE -> {2}", this.GetType(), MxUtils.getCallerName("onSelectedMyView"), favouriteView);
                SightApplication.mApplicationNew.setCurrentViewMode(ViewMode_e.ViewMode_MYVIEW);
                mFavListAdapter.startLiveStreamOfFavouriteView(favouriteView);
                OnBackPressed();
			}
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message));
            }

        }
		/// <summary>
		/// Shows the error text; the refresh-state call has no effect because that method is empty.
		/// </summary>
		public void onLoadMyViewListFailer(string errorMsg)
		{
            try
            {
                showErrorMsg(errorMsg);
                setRefreshActionItemState(false);
            }
            catch (Exception ex) {
                Console.WriteLine("{0} - {1}, {2}" , GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        public void stopRefreshing()
        {
			setRefreshActionItemState(false);
        }
		#endregion
        #region 	IMxPopupControlListner methods
        /// <summary>
        /// Index 0 is the first button, "Yes", as passed to initAlertWithMessage, and any other
        /// index does nothing. On Yes, it deletes the camera or the whole favourite depending on
        /// mFavChildView and hides the indicator. It then reloads with reload true before
        /// RefreshList, so the adapter receives the new list, and finally collapses all groups.
        /// </summary>
        public void mxAlertButtonPressedWithIndex(int index)
        {
            try
            {
                if (index == 0)
                {
                    if(mFavChildView == null)
                        mFavListAdapter.deleteFavourite(mFavView);
                    else
                        mFavListAdapter.deleteFavouriteCamera(mFavView, mFavChildView);
                    hideIndicatorPopup();
					showMessageIfNoFavoriteFound(true);
					mExListAdapter.RefreshList(mFavouriteList);
					CollapseAllGroup();
                }
            }
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
		#endregion
		#region  IMxFavouriteExpListListner methods
		/// <summary>
		/// Starts the favourite's live stream and closes the screen; unlike onSelectedMyView, it
		/// leaves the view mode unchanged.
		/// </summary>
		public void onDeviceSelect(int groupPosition, MxFavouriteDBModel favDBModel)
		{
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1} : SELECTED FAVOURITE -> {2}", this.GetType(), MxUtils.getCallerName("onDeviceSelect"), favDBModel);
                mFavListAdapter.startLiveStreamOfFavouriteView(favDBModel);
                OnBackPressed();
            }
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
		/// <summary>
		/// Same flow as deleteAction: targets the whole favourite and shows a confirmation naming
		/// it.
		/// </summary>
		public void onDeleteDevice(int groupPosition, MxFavouriteDBModel favDBModel)
		{
            try
            {
                mFavView = favDBModel;
                mFavChildView = null;
                // close popup if open
                if (alertPopup != null)
                {
                    ViewGroup group = (ViewGroup)alertPopup.Parent;
                    if (group != null)
                    {
                        group.RemoveView(alertPopup);
                    }
                    alertPopup = null;
                }
                
                string strmsg = string.Format("Are you sure want to delete {0}?", favDBModel.mFavouriteName);
                if (alertPopup == null)
                    alertPopup = MxPopupControlView.sharedPopUp.initAlertWithMessage(strmsg, this, "Yes", "No");
                alertPopup.showPopControl("", 3500);
            }
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
		/// <summary>
		/// Targets one camera within the favourite, so confirmation calls deleteFavouriteCamera;
		/// the message names the channel rather than the favourite.
		/// </summary>
		public void onDeleteCamera(int groupPosition, int childPosition, MxFavouriteDBModel favDBModel, MxChannelDBModel chnDBModel)
		{
            try
            {
                mFavView = favDBModel;
                mFavChildView = chnDBModel;
                // close popup if open
                if (alertPopup != null)
                {
                    ViewGroup group = (ViewGroup)alertPopup.Parent;
                    if (group != null)
                    {
                        group.RemoveView(alertPopup);
                    }
                    alertPopup = null;
                }
				
                string strmsg = string.Format("Are you sure want to delete {0}?", chnDBModel.mChannelName);
                if (alertPopup == null)
                    alertPopup = MxPopupControlView.sharedPopUp.initAlertWithMessage(strmsg, this, "Yes", "No");
                alertPopup.showPopControl("", 3500);
            }
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
		/// <summary>
		/// Records this favourite as the most favourite through the data adapter; the list is not
		/// refreshed here.
		/// </summary>
		public void onFavouriteSelect(int groupPosition, MxFavouriteDBModel favDBModel)
		{
            try
            {
                mFavListAdapter.setMostFavouriteModel(favDBModel);
            }
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
		/// <summary>
		/// Toggles the group according to the expanded state the row reports.
		/// </summary>
		public void onIndicatorClick(int groupPosition, bool isExpanded)
		{
            try
            {
                if (isExpanded)
                {
                    mListView.CollapseGroup(groupPosition);
                }
                else
                {
                    mListView.ExpandGroup(groupPosition);
                }
            }
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
		#endregion

		/// <summary>
		/// A normal group click opens that favourite, while a click arriving right after a long
		/// press only clears the flag. Returning true in all cases stops the list from expanding or
		/// collapsing the group itself, leaving that to the indicator and D-pad Left.
		/// </summary>
		public bool OnGroupClick(ExpandableListView parent, View clickedView, int groupPosition, long id)
		{
            try
            {
                if (!mWasLongClick)
                {
                    onDeviceSelect(groupPosition, mFavouriteList[groupPosition]);
                }
                else
                {
                    mWasLongClick = false;
                }
            }
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return true;
		}
    }
}
