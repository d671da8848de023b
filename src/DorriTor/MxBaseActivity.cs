/*
 * Provides a base Android activity that shows transient popup messages, and dialog fragments that
 * add a set of channels to a stored favourite. MxBaseActivity keeps at most one toast popup and
 * one indicator popup. Each new show replaces the old popup, and OnStop detaches both.
 * MxAddToFavouriteDialog lists existing favourites. Tapping one merges mChnlListFromRs into that
 * favourite and saves it. The add image, or an empty list, opens MxNewAddViewDialog, whose OK
 * button calls back onOKClick to create a new favourite from the same channels. Callers must set
 * mChnlListFromRs and call setChannelAndViewNameForSuccessAlert before the user acts, because
 * progress and results are reported through that listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;
using MeldaLor;
using System.Reflection;
using Android.Runtime;
using AndroidX.Fragment.App;
using Android.Annotation;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Text;

namespace DorriTor
{
    /// <summary>
    /// SingleTop launch mode reuses the running instance when it is already at the top of the task,
    /// instead of stacking a second copy.
    /// </summary>
    [Activity(Label = "MxBaseActivity", LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    public class MxBaseActivity : FragmentActivity, IMxBaseAdapterListener
    {
        /// <summary>
        /// The toast currently shown. Each show removes the previous toast from its parent and
        /// builds a new one, so no more than one is attached at a time. The field is cleared in
        /// OnStop and OnDestroy.
        /// </summary>
        private MxPopupControlView mToastPopUp;

        /// <summary>
        /// Follows the same replace-on-show lifecycle as mToastPopUp. hideIndicatorPopup only hides
        /// this popup and keeps the reference.
        /// </summary>
        private MxPopupControlView mIndicatorPopup;
        /// <summary>
        /// Built lazily by getPermissionManager and then reused for the life of the activity.
        /// </summary>
        private MxPermissionManager mPermissionManager;

        /// <summary>
        /// Returns the cached manager, creating it on the first call. If the constructor throws,
        /// the exception is logged and null is returned, and the next call tries again.
        /// </summary>
        public MxPermissionManager getPermissionManager()
        {
            try
            {
                if (mPermissionManager == null)
                {
                    mPermissionManager = new MxPermissionManager(this);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return mPermissionManager;
        }

        /// <summary>
        /// RequestWindowFeature must run before any content view is set, so subclasses should call
        /// SetContentView only after this base OnCreate. Any exception is logged and swallowed, so
        /// the subclass's OnCreate still continues.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                this.RequestWindowFeature(WindowFeatures.ActionBar);
                if (ActionBar != null)
                {
                    // The up arrow's clicks arrive as Android.Resource.Id.Home and are handled in
                    // OnOptionsItemSelected.
                    ActionBar.SetDisplayHomeAsUpEnabled(true);
                }
                if (Window != null)
                {
                    // Keeps the display awake while this activity's window is visible.
                    Window.AddFlags(WindowManagerFlags.KeepScreenOn);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// This callback, and OnResume, OnPause and OnDestroy below, call base first and then log
        /// the concrete subclass name and the callback name at DEBUG level.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        protected override void OnResume()
        {
            base.OnResume();
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        protected override void OnPause()
        {
            base.OnPause();
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        protected override void OnStop()
        {
            // The base call and the popup removal are posted through MxUtils.runOnMainUIThread,
            // because Android view-tree changes must happen on the UI thread. Dropping both
            // references makes the next show build fresh popups.
            MxUtils.runOnMainUIThread(() =>
            {
                try
                {
                    base.OnStop();
                    if (mToastPopUp != null)
                    {
                        // A popup that was never attached has no parent, so removal is skipped for
                        // it.
                        ViewGroup parent = (ViewGroup)mToastPopUp.Parent;
                        if (parent != null)
                        {
                            parent.RemoveView(mToastPopUp);
                        }
                        mToastPopUp = null;
                    }
                    if (mIndicatorPopup != null)
                    {
                        ViewGroup parent = (ViewGroup)mIndicatorPopup.Parent;
                        if (parent != null)
                        {
                            parent.RemoveView(mIndicatorPopup);
                        }
                        mIndicatorPopup = null;
                    }

                }
                catch (Exception ex)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                }
            }, false);
        }

        /// <summary>
        /// Treats the action bar home/up button as a back press and consumes the event. Every other
        /// item goes to the base handler.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }
            else
            {
                return base.OnOptionsItemSelected(item);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            // Only the references are dropped here; the views themselves are detached in OnStop.
            mToastPopUp = null;
            mIndicatorPopup = null;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        public void updateWaterMark()
        {

        }

        /// <summary>
        /// Preserve keeps the constructors from being trimmed by the linker, because Android
        /// instantiates activities from Java. The IntPtr overload is used when the runtime wraps an
        /// existing Java object.
        /// </summary>
        [Android.Runtime.Preserve]
        public MxBaseActivity() : base() { }

        [Android.Runtime.Preserve]
        public MxBaseActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        ~MxBaseActivity() { }

        /// <summary>
        /// Replaces the default home icon and title with the main_custom_action_bar layout. If
        /// ActionBar is null at this point, the exception is logged and the bar stays as it was.
        /// </summary>
        protected void setUpActionBar()
        {
            try
            {
                View view = LayoutInflater.From(this).Inflate(Resource.Layout.main_custom_action_bar, null);
                var actionBar = ActionBar;
                actionBar.SetDisplayShowHomeEnabled(false);
                actionBar.SetDisplayShowTitleEnabled(false);
                actionBar.CustomView = view;
                actionBar.SetDisplayShowCustomEnabled(true);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

        }

        /// <summary>
        /// Error messages travel the same toast path as plain ones, with an error tint parsed from
        /// a hex string and the default 3500 ms timeout.
        /// </summary>
        public void showErrorMsg(string errorMsg)
        {
            try
            {
                toastMsgWith(Color.ParseColor("#cc6666"), errorMsg);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Always discards the existing indicator and asks MxPopupControlView.sharedPopUp for a new
        /// one, so repeated calls replace the message instead of stacking popups. isBlocking is
        /// copied onto the popup before it is shown. The 3500 ms timeout is fixed here, unlike the
        /// toast path, which accepts a caller value.
        /// </summary>
        public void showIndicatorPopupWithMessage(string message, bool isBlocking = false)
        {
            MxUtils.runOnMainUIThread(() =>
            {
                try
                {
                    if (mIndicatorPopup != null)
                    {
                        ViewGroup parent = (ViewGroup)(mIndicatorPopup.Parent);
                        if (parent != null)
                        {
                            parent.RemoveView(mIndicatorPopup);
                        }
                        mIndicatorPopup = null;
                    }
                    if (mIndicatorPopup == null)
                    {
                        mIndicatorPopup = MxPopupControlView.sharedPopUp.initIndicatorWithMessage(message, this);
                    }
                    mIndicatorPopup.mIsBlocking = isBlocking;

                    mIndicatorPopup.showPopControl(message, 3500);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message);
                }
            }, false);
        }
        /// <summary>
        /// Plain messages use white, and the timeout in milliseconds is passed straight through to
        /// the popup.
        /// </summary>
        public void showToastMsg(string msgString, int timeOutTimeInMili = 3500)
        {
            try
            {
                toastMsgWith(Color.White, msgString, timeOutTimeInMili);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Shared by showErrorMsg and showToastMsg. On the UI thread it detaches the current toast,
        /// builds a replacement for this activity with the given color, and shows it for
        /// timeOutTimeInMili. For example, showMessage("Saved", false) reaches here with
        /// Color.White and 3500.
        /// </summary>
        private void toastMsgWith(Color color, string msgString, int timeOutTimeInMili = 3500)
        {
            MxUtils.runOnMainUIThread(() =>
            {
                try
                {
                    if (mToastPopUp != null)
                    {
                        ViewGroup parent = (ViewGroup)(mToastPopUp.Parent);
                        if (parent != null)
                        {
                            parent.RemoveView(mToastPopUp);
                        }
                        mToastPopUp = null;
                    }
                    if (mToastPopUp == null)
                    {
                        mToastPopUp = MxPopupControlView.sharedPopUp.initToastWithMessage(msgString, this, color);
                    }
                    mToastPopUp.showPopControl(msgString, timeOutTimeInMili);
                }
                catch (Exception ex)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                }
            }, false);
        }

        /// <summary>
        /// Unlike the show methods, this runs on the calling thread. The popup stays attached until
        /// the next show replaces it or OnStop removes it.
        /// </summary>
        public void hideIndicatorPopup()
        {
            try
            {
                if (mIndicatorPopup != null)
                {
                    mIndicatorPopup.hidePopUpControl();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// A single entry point that chooses between the error tint and the plain toast according
        /// to the flag.
        /// </summary>
        public void showMessage(string msg, bool isErrorMsg)
        {
            try
            {
                if (isErrorMsg)
                {
                    showErrorMsg(msg);
                }
                else
                {
                    showToastMsg(msg);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// true shows a non-blocking indicator with msg; false hides the current one, and msg is
        /// then ignored.
        /// </summary>
        public void indicatorMsg(bool wantToShow, string msg)
        {
            try
            {
                if (wantToShow)
                {
                    showIndicatorPopupWithMessage(msg);
                }
                else
                {
                    hideIndicatorPopup();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }

    /// <summary>
    /// A favourites picker that adds the channels in mChnlListFromRs either to an existing
    /// favourite or to a new one. The object passed to setChannelAndViewNameForSuccessAlert must
    /// implement IMyViewPageListener and also be an MxBaseActivity, because both roles are used to
    /// report progress.
    /// </summary>
    public class MxAddToFavouriteDialog : MxBaseDialogFragment, View.IOnClickListener, INewAddViewDialog, IMxFavouriteList, ExpandableListView.IOnGroupClickListener
    {
        private Dialog mDialog;
        private ImageView mImgAdd;
        private ExpandableListView mListViews;
        private static string FRAGMENT_TAG_ADD_MY_VIEW = "frgmt_add_to_my_view";
        private MxNewAddViewDialog mNewAddDialogFragment;
        private FragmentTransaction mFragmentTransaction;
        public static string BUNDLE_KEY_SELECTED_CHNL_LIST = "selected_chnl_list";
        private string mchannelName;
        private string mMyViewName;
        private MxAddToFavouriteAdapter mAddAdapter;
        /// <summary>
        /// Held weakly so this dialog does not keep the listener alive. It is resolved again on
        /// each use through getMyViewPageListener.
        /// </summary>
        public WeakReference mMxAddToMyViewListener;
        private MxFavouriteDBModel mMyView;
        public List<MxChannelDBModel> mChnlListFromRs { get; set; }
        private List<MxFavouriteDBModel> mFavouriteList;
        private MxFavouriteListAdapter mFavListAdapter;
        /// <summary>
        /// Set in OnCreateDialog when there are no favourites, so that OnStart goes straight to the
        /// create dialog.
        /// </summary>
        private Boolean isFavZero;
        public MxAddToFavouriteDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        [Android.Runtime.Preserve]
        public MxAddToFavouriteDialog() : base()
        {
        }

        /// <summary>
        /// Builds a plain Dialog with no title and a transparent background, then fills its
        /// expandable list from MxFavouriteListAdapter in selection style. A null most-favourite id
        /// becomes "" before it is passed to the list adapter. The add image is wired only when the
        /// list is non-empty. On any exception the error is logged and the base dialog is returned
        /// instead.
        /// </summary>
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            try
            {
                mDialog = new Dialog(Activity);
                mDialog.Window.SetFlags(WindowManagerFlags.LayoutNoLimits, WindowManagerFlags.LayoutNoLimits);
                mDialog.Window.RequestFeature(WindowFeatures.NoTitle);
                mDialog.SetContentView(Resource.Layout.dialog_add_to_view);
                mDialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
                mListViews = mDialog.FindViewById<ExpandableListView>(Resource.Id.Listviews);
                mListViews.SetOnGroupClickListener(this);
                mFavListAdapter = null;
                mFavListAdapter = new MxFavouriteListAdapter(SightApplication.mApplicationNew);
                mFavouriteList = mFavListAdapter.getFavouritesList(false);
                string mostFavId = mFavListAdapter.getMostFavouriteId();
                if (mostFavId == null)
                {
                    mostFavId = "";
                }
                isFavZero = false;
                if (mFavouriteList.Count != 0)
                {
                    MxFavoriteExpListAdapter favExpAdapter = new MxFavoriteExpListAdapter(Activity, mFavouriteList, null, mostFavId, MxConstants.MxFavouritesStyle.FAVOURITES_STYLE_SELECTION);
                    mListViews.SetAdapter(favExpAdapter);
                    mImgAdd = mDialog.FindViewById<ImageView>(Resource.Id.img_add);
                    mImgAdd.SetOnClickListener(this);
                }
                else
                {
                    isFavZero = true;
                }
                mDialog.SetTitle(MxAddToFavouriteAdapter.TITLE);
                // mAddAdapter persists both new favourites, in onOKClick, and edited ones, in
                // onMyViewSelect.
                mAddAdapter = new MxAddToFavouriteAdapter(SightApplication.mApplicationNew);
                return mDialog;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                return base.OnCreateDialog(savedInstanceState);
            }
        }

        /// <summary>
        /// The check runs in OnStart rather than OnCreateDialog, so this dialog is already being
        /// shown when it hands over to the create dialog and dismisses itself.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            if (isFavZero)
            {
                OpenCreateFavouriteDialog();
            }
        }

        /// <summary>
        /// Despite its name, myviewNameParam is the object stored as the weak listener; the channel
        /// name is kept in mchannelName.
        /// </summary>
        public void setChannelAndViewNameForSuccessAlert(string channelNameParam, Object myviewNameParam)
        {
            try
            {
                mchannelName = channelNameParam;
                mMxAddToMyViewListener = new WeakReference(myviewNameParam);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Returns null when no listener was set, when the target has been collected, or when the
        /// target does not implement IMyViewPageListener, because the as cast yields null in that
        /// case.
        /// </summary>
        private IMyViewPageListener getMyViewPageListener()
        {
            IMyViewPageListener myview = null;
            try
            {
                if (mMxAddToMyViewListener != null)
                {
                    myview = mMxAddToMyViewListener.Target as IMyViewPageListener;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return myview;
        }

        /// <summary>
        ///  Implemented from View.IOnClickListener
        /// </summary>
        /// <param name="v"></param>
        public void OnClick(View v)
        {
            try
            {
                // Only the add image registers this click listener, so every click opens the
                // create-favourite dialog.
                OpenCreateFavouriteDialog();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Implemented from INewAddViewDialog
        /// </summary>
        /// <param name="newViewName"></param>
        public void onOKClick(string newViewName)
        {
            // The new favourite's mChannelList is the same List instance as mChnlListFromRs, not a
            // copy. The indicator is shown before the addFavourite call and hidden after it,
            // followed by the success message.
            try
            {
                (getMyViewPageListener() as MxBaseActivity).showIndicatorPopupWithMessage("Creating..");
                MxFavouriteDBModel favourite = new MxFavouriteDBModel();
                favourite.mFavouriteName = newViewName;
                favourite.mChannelList = mChnlListFromRs;
                mMyViewName = favourite.mFavouriteName;
                mAddAdapter.addFavourite(favourite);
                (getMyViewPageListener() as MxBaseActivity).hideIndicatorPopup();
                getMyViewPageListener().showAddMyViewNotificationMessage("Favourite has been added successfully.");
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        /// <summary>
        /// Merges mChnlListFromRs into the selected favourite's list in place. Each incoming
        /// channel is appended unless one with the same mDeviceUUID and mChannelID is already
        /// present. Example: a favourite holding (A,1),(B,2) and incoming (A,1),(C,3) ends with
        /// (A,1),(B,2),(C,3). Because the list grows during the loop, a duplicate inside the
        /// incoming list is also added only once.
        /// </summary>
        private void onMyViewSelect()
        {
            try
            {
                (getMyViewPageListener() as MxBaseActivity).showIndicatorPopupWithMessage("Updating..");
                List<MxChannelDBModel> chanelList = mMyView.mChannelList;

                int size = chanelList.Count;
                foreach (MxChannelDBModel channel in mChnlListFromRs)
                {
                    List<MxChannelDBModel> fetchResults = chanelList.FindAll((MxChannelDBModel channelModel) =>
                    {
                        return channelModel.mDeviceUUID.Equals(channel.mDeviceUUID) && channelModel.mChannelID.Equals(channel.mChannelID);
                    });
                    if (fetchResults == null || fetchResults.Count == 0)
                    {
                        chanelList.Add(channel);
                    }
                }
                mMyViewName = mMyView.mFavouriteName;
                // editFavourite receives mMyView itself, whose mChannelList was extended above.
                mAddAdapter.editFavourite(mMyView);
                (getMyViewPageListener() as MxBaseActivity).hideIndicatorPopup();
                // This dialog is dismissed only when every step succeeds. On an exception it stays
                // open and the error is only logged.
                Dismiss();
                getMyViewPageListener().showAddMyViewNotificationMessage("Favourite has been edited successfully.");
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

        }

        /// <summary>
        /// Shows MxNewAddViewDialog with this fragment as its listener, then dismisses this
        /// fragment. onOKClick later runs on this dismissed instance and relies on the fields it
        /// still holds: mChnlListFromRs, mAddAdapter and the weak listener.
        /// </summary>
        private void OpenCreateFavouriteDialog()
        {
            try
            {
                mNewAddDialogFragment = new MxNewAddViewDialog();
                mNewAddDialogFragment.mListner = this;
                mFragmentTransaction = FragmentManager.BeginTransaction();
                mNewAddDialogFragment.Show(mFragmentTransaction, "Add New My View");
                this.Dismiss();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        #region Implmented from IMxFavouriteList
        public void onCompletionMyViewWithError(string error)
        {

        }

        public void editAction()
        {
            Console.WriteLine("editAction");
        }

        public void deleteAction(MxFavouriteDBModel myView)
        {

        }

        /// <summary>
        /// Stores the chosen favourite so onMyViewSelect can merge the incoming channels into it.
        /// </summary>
        public void onSelectedMyView(MxFavouriteDBModel favouriteView)
        {
            try
            {
                mMyView = favouriteView;
                onMyViewSelect();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Shows load failures as an error toast through the listener activity.
        /// </summary>
        public void onLoadMyViewListFailer(string errorMsg)
        {
            try
            {
                (getMyViewPageListener() as MxBaseActivity).showErrorMsg(errorMsg);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void stopRefreshing()
        {

        }

        #endregion

        /// <summary>
        /// groupPosition indexes mFavouriteList directly, which depends on the list adapter having
        /// been built from that same list in the same order. Returning true consumes the click, so
        /// groups are selected rather than expanded.
        /// </summary>
        public bool OnGroupClick(ExpandableListView parent, View clickedView, int groupPosition, long id)
        {
            try
            {
                onSelectedMyView(mFavouriteList[groupPosition]);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return true;
        }
    }

    /// <summary>
    /// Gives every instance made through the default constructor a non-null Arguments bundle, so
    /// callers and subclasses can store values in it without a null check.
    /// </summary>
    public class MxBaseDialogFragment : AndroidX.Fragment.App.DialogFragment
    {
        [Android.Runtime.Preserve]
        public MxBaseDialogFragment() : base()
        {
            Bundle extras = this.Arguments;
            if (extras == null)
            {
                extras = new Bundle();
                this.Arguments = extras;
            }
        }
        /// <summary>
        /// The JNI constructor wraps an existing Java object and does not create a bundle.
        /// </summary>
        public MxBaseDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    /// <summary>
    /// A name-entry dialog. OK with non-empty text passes the name to mListner and dismisses; empty
    /// text leaves the dialog open. Cancel dismisses without calling back.
    /// </summary>
    public class MxNewAddViewDialog : MxBaseDialogFragment, View.IOnClickListener
    {
        private Button mbtnOk;
        private Button mBtnCancel;
        private EditText mEditViewName;
        private string mStrViewName;
        private System.Runtime.Remoting.Contexts.Context mContext;
        /// <summary>
        /// Must be assigned before the dialog is shown, as OpenCreateFavouriteDialog does, because
        /// OK calls it without a null check.
        /// </summary>
        public INewAddViewDialog mListner;
        private Dialog mDialog;

        [Android.Runtime.Preserve]
        public MxNewAddViewDialog() : base()
        {
        }

        public MxNewAddViewDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Uses the same window setup as the favourites dialog: no title, transparent background
        /// and LayoutNoLimits. Both buttons share this fragment's OnClick, which tells them apart
        /// by view id.
        /// </summary>
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            try
            {
                mDialog = new Dialog(Activity);
                mDialog.Window.SetFlags(WindowManagerFlags.LayoutNoLimits, WindowManagerFlags.LayoutNoLimits);
                mDialog.Window.RequestFeature(WindowFeatures.NoTitle);
                mDialog.SetContentView(Resource.Layout.dialog_addview);
                mDialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
                mbtnOk = mDialog.FindViewById<Button>(Resource.Id.btn_ok);
                mBtnCancel = mDialog.FindViewById<Button>(Resource.Id.btn_cancel);
                mEditViewName = mDialog.FindViewById<EditText>(Resource.Id.edit_view_name);
                mbtnOk.SetOnClickListener(this);
                mBtnCancel.SetOnClickListener(this);

                return mDialog;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                return null;
            }
        }
        public void OnClick(View v)
        {
            try
            {
                switch (v.Id)
                {
                    case Resource.Id.btn_ok:

                        // TextUtils.IsEmpty treats both null and "" as empty, but a name made only
                        // of spaces passes through to onOKClick.
                        if (!TextUtils.IsEmpty(mEditViewName.Text))
                        {
                            mListner.onOKClick(mEditViewName.Text);
                            Dismiss();
                        }
                        break;
                    case Resource.Id.btn_cancel:
                        Dismiss();
                        break;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
