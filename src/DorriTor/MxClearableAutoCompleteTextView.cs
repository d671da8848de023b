/*
 * Implements a channel search field: an auto-complete text box with a clear icon on its right
 * edge, plus the drop-down adapter, row holder and filter that feed it. On construction the view
 * builds an MxCameraSearchAdapter, takes its mTableData as the first row list and wraps it in an
 * MxSearchViewArrayAdapter that points back to the view. As text changes, CameraFilter asks the
 * search adapter for matches and stores them in the view adapter's mTableRows. Count and GetView
 * read that list back through the view, and PublishResults triggers the refresh. Clear-icon taps
 * and a second Back press report a cancel to a weakly held listener, and choosing a row reports
 * that row.
 */
namespace DorriTor
{
    using System;
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using Android.Views.InputMethods;
    using Android.Widget;
    using Java.Util;
    using Java.Lang;
    using System.Collections.Generic;
    using MeldaLor;

    /// <summary>
    /// This class represents a clearable auto complete text view.
    /// </summary>
    public class MxClearableAutoCompleteTextView : AutoCompleteTextView, View.IOnTouchListener, AdapterView.IOnItemClickListener, IMxCameraSearchAdapter
    {
        /// <summary>
        /// The number Times back pressed
        /// </summary>
        private int mNoTimesBackPressed;

        #region sightPlus

        /// <summary>
        /// Owns the full channel table and produces filtered rows; CameraFilter calls its
        /// searchBarTextChanged for each query.
        /// </summary>
        public MxCameraSearchAdapter mSearchAdapter;
        /// <summary>
        /// The adapter attached to the drop-down; its mTableRows is the list currently shown and is
        /// replaced on every filtering pass.
        /// </summary>
        public MxSearchViewArrayAdapter mViewAdapter;
        private List<MxChannelDBModel> mTableData;
        /// <summary>
        /// Set to the same list object as mTableData, not a copy, and handed to the view adapter as
        /// its initial rows.
        /// </summary>
        private List<MxChannelDBModel> mFilterData;
        Drawable imgClearButton;
        Context mContext;
        /// <summary>
        /// Only copied into the search adapter inside performStartUpTasks, so a new mode takes
        /// effect on the next reLoadData, not immediately.
        /// </summary>
        MxConstants.LayoutMode_e mLayoutMode { get; set; }
        /// <summary>
        /// The getter yields null if no listener was set or it has been collected. The setter
        /// ignores null, so passing null keeps any earlier listener.
        /// </summary>
        private IMxCameraSearchListener mListener
        {
            get
            {
                return (mWeakObj?.Target as IMxCameraSearchListener);
            }
            set
            {
                if(value != null)
                    mWeakObj = new WeakReference(value);
            }
        }
        private WeakReference mWeakObj = null;
        /// <summary>
        /// Each constructor except the JNI handle one stores the context and runs init. A failure
        /// there is logged and leaves the view only partly set up.
        /// </summary>
        public MxClearableAutoCompleteTextView(Context context) : base(context)
        {
            try
            {
                mContext = context;
                init();
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        public MxClearableAutoCompleteTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            try
            {
                mContext = context;
                init();
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public MxClearableAutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            try
            {
                mContext = context;
                init();
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        protected MxClearableAutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Always true, so filtering runs for any text length, including empty text, and the
        /// drop-down can list every row before anything is typed.
        /// </summary>
        public override bool EnoughToFilter()
        {
            return true;
        }

        protected override void OnFocusChanged(bool gainFocus, [GeneratedEnum] FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            try
            {
                base.OnFocusChanged(gainFocus, direction, previouslyFocusedRect);
                // Opening the list on focus gain needs an adapter; before performStartUpTasks
                // succeeds, focus only does the base handling.
                if (gainFocus && Adapter != null)
                {
                    ShowDropDown();
                }
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Back is handled in two steps. The first Down hides the keyboard and sets the counter to
        /// 1, and the next Down reports a cancel and resets it to 0. Keys other than Back go to the
        /// base class, while every Back event, Up included, returns true, so the system never acts
        /// on it here.
        /// </summary>
        public override bool OnKeyPreIme([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            try
            {
                if (keyCode != Keycode.Back)
                    return base.OnKeyPreIme(keyCode, e);
                if (mNoTimesBackPressed == 1 && e.Action == KeyEventActions.Down)
                {
                    mListener.searchBarCancelClicked();
                    mNoTimesBackPressed = 0;
                }
                else if (mNoTimesBackPressed == 0 && e.Action == KeyEventActions.Down)
                {
                    // The counter stays at 1 until the next Back Down or a clear-icon tap resets
                    // it, so Back after a clear-icon cancel starts again at the keyboard step.
                    mNoTimesBackPressed++;
                    ((InputMethodManager)Context.GetSystemService(Context.InputMethodService)).HideSoftInputFromWindow(WindowToken, 0);
                }
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return true;
        }

        /// <summary>
        /// Initialize the camera search view
        /// </summary>
        private void init()
        {
            try
            {
                imgClearButton = MxCommon.getUtilDrawable(Context,Resource.Drawable.nmActivateClear);
                // The icon goes into the right-hand compound slot, index 2 of
                // GetCompoundDrawables, which OnTouch checks before hit-testing.
                SetCompoundDrawablesWithIntrinsicBounds(null, null, imgClearButton, null);
                SetOnTouchListener(this);
                performStartUpTasks();
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// performStartUpTasks
        /// </summary>
        private void performStartUpTasks()
        {
            try
            {
                // Each call builds new adapters from scratch, so reLoadData can rebuild from the
                // current table and layout mode; the old view adapter and its cached filter are
                // dropped.
                mSearchAdapter = new MxCameraSearchAdapter(this, SightApplication.mApplicationNew);
                mSearchAdapter.mCurrLayoutMode = mLayoutMode;
                mSearchAdapter.initiatePerformStartupTask();
                mTableData = mSearchAdapter.mTableData;
                mFilterData = mTableData;
                mViewAdapter = new MxSearchViewArrayAdapter(mContext, Android.Resource.Layout.SimpleDropDownItem1Line, mFilterData);
                
                // This back-reference must be set before the adapter is used: Count, GetView and
                // the filter all reach the rows through the view.
                mViewAdapter.mCameraSearch = this;
                if (mViewAdapter != null)
                {
                    Adapter = mViewAdapter;
                }
                // Row selection is routed to this view's OnItemClick, which maps the position onto
                // the filtered rows.
                OnItemClickListener = this;
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        /// <summary>
        /// Sets the layout mode.
        /// </summary>
        /// <param name="mode">The mode.</param>
        public void setLayoutMode(MxConstants.LayoutMode_e mode)
        {
            try
            {
                mLayoutMode = mode;
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Sets the listener.
        /// </summary>
        /// <param name="listener">The listener.</param>
        public void setListener(IMxCameraSearchListener listener)
        {
            try
            {
                mListener = listener;
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Runs the whole start-up sequence again, re-reading the table and picking up a mode set
        /// with setLayoutMode since the last build.
        /// </summary>
        public void reLoadData()
        {
            try
            {
                performStartUpTasks();
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        #region View.IOnTouchListener Members

        /// <summary>
        /// Notifies the application about an on touch.
        /// </summary>
        /// <param name="v">The view.</param>
        /// <param name="e">The <see cref="MotionEvent"/>.</param>
        /// <returns></returns>
        public bool OnTouch(View v, MotionEvent e)
        {
            try
            {
                MxClearableAutoCompleteTextView cv = this;
                // With no right-hand drawable there is nothing to hit-test, so the touch is left
                // to normal handling.
                if (cv.GetCompoundDrawables()[2] == null)
                    return false;

                // Only the finger-up event counts as a tap, so a press that moves onto the icon
                // and lifts there still counts.
                if (e.Action != MotionEventActions.Up)
                    return false;

                // Hit test against the icon's column at the right edge. Example: width 600, right
                // padding 20, icon width 48 gives 600 - 20 - 48 = 532, so lifts at x above 532
                // count as clear-icon taps.
                if (e.GetX() > cv.Width - cv.PaddingRight - imgClearButton.IntrinsicWidth)
                {
                    // Without a listener a clear-icon tap does nothing, and the Back counter is
                    // not reset either.
                    if (mListener != null)
                    {
                        mListener.searchBarCancelClicked();
                        mNoTimesBackPressed = 0;
                    }
                }
                else
                {
                    ShowDropDown();
                }
                // Returning false on every path lets the text field's own touch handling, such as
                // cursor placement and focus, still run.
                return false;
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
				return false;
            }
        }
        #endregion

        #region OnItemClick
        /// <summary>
        /// handle on item click event.        
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="view"></param>
        /// <param name="position"></param>
        /// <param name="id"></param>
        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            try
            {
                if (mListener != null)
                {
                    // position indexes the filtered list held by the view adapter, so the reported
                    // row is the one that was shown at that place.
                    mListener.searchRowClick(mViewAdapter.mTableRows[position]);
                }
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        #endregion

        #endregion
    }

    /// <summary>
    /// Drop-down adapter whose visible rows live in mTableRows, not in the base ArrayAdapter's
    /// list; CameraFilter swaps that field on each query.
    /// </summary>
    public class MxSearchViewArrayAdapter : ArrayAdapter<MxChannelDBModel>
    {
        public List<MxChannelDBModel> mTableRows;
        public MxClearableAutoCompleteTextView mCameraSearch;
        private WeakReference mWeak;

        readonly LayoutInflater mLayoutInflater;

        public MxSearchViewArrayAdapter(Context context, int textViewResourceId, List<MxChannelDBModel> chList) : base(context, textViewResourceId, chList)
        {
            try
            {
                mLayoutInflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                mTableRows = chList;
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// The weak reference is made on the first call from whatever mCameraSearch holds then, so
        /// later changes to mCameraSearch are not seen. The result is null if that was null or the
        /// view has been collected.
        /// </summary>
        private MxClearableAutoCompleteTextView getCameraSearchView()
        {
            MxClearableAutoCompleteTextView cameraSearchView = null;
            try
            {
                if (mWeak == null) { mWeak = new WeakReference(mCameraSearch); };
                cameraSearchView = (mWeak.Target as MxClearableAutoCompleteTextView);
            }
            catch (System.Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message)); };
            return cameraSearchView;
        }

        /// <summary>
        /// Reads the rows through mCameraSearch.mViewAdapter, the adapter currently attached to the
        /// view, and caches them in its own field. If the back-reference is unset, the exception
        /// path reports 0 rows.
        /// </summary>
        public override int Count
        {
            get
            {
                try
                {
                    mTableRows = mCameraSearch.mViewAdapter.mTableRows;
                    return mTableRows.Count;
                }
                catch (System.Exception ex)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
                    return 0;
                }
            }
        }
        /// <summary>
        /// Every row reports id 0, so ids cannot tell rows apart; OnItemClick relies on position
        /// instead.
        /// </summary>
        public override long GetItemId(int position) { return 0; }

        private CameraFilter filter;
        /// <summary>
        /// Created once per adapter and bound to the view found at first access; a reLoadData gives
        /// the new adapter its own filter.
        /// </summary>
        public override Filter Filter
        {
            get
            {
                if (filter == null)
                    filter = new CameraFilter(getCameraSearchView());
                return filter;
            }
        }

        public override int GetItemViewType(int position)
        {
            return base.GetItemViewType(position);
        }

        /// <summary>
        /// Reuses a recycled row view together with its holder from Tag, so FindViewById runs only
        /// when a row is first inflated.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                SearchItemHolder holder = null;

                if (convertView == null)
                {
                    // Passing parent with attach false gives the row its layout parameters without
                    // adding it, as the list adds it itself.
                    convertView = mLayoutInflater.Inflate(Resource.Layout.PlusSearchListCounry, parent, false);
                    holder = new SearchItemHolder();
                    holder.tvCamName = (TextView)convertView.FindViewById(Resource.Id.tvCamName);
                    holder.tvPageNo = (TextView)convertView.FindViewById(Resource.Id.tvPageNo);
                    convertView.Tag = holder;
                }
                else
                    holder = (SearchItemHolder)convertView.Tag;

                // Same source as Count, so positions and the row count agree as long as the list
                // is not replaced between the two calls.
                MxChannelDBModel mTableRow = mCameraSearch.mViewAdapter.mTableRows[position];

                holder.tvCamName.Text = mTableRow.mChannelName;

                holder.tvPageNo.Text = mTableRow.mPageNo.ToString();

                return convertView;
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
                // On failure the method returns whatever convertView holds at that point, which is
                // null if no row was inflated or recycled.
                return convertView;
            }
        }
    }

    /// <summary>
    /// Subclasses Java.Lang.Object so an instance can be stored in View.Tag and cast back on reuse.
    /// </summary>
    public class SearchItemHolder : Java.Lang.Object
    {
        public TextView tvCamName;
        public TextView tvPageNo;
    }

    /// <summary>
    /// Filter whose query results are written straight into the view adapter's mTableRows rather
    /// than returned for publishing.
    /// </summary>
    public class CameraFilter : Filter
    {
        private readonly MxClearableAutoCompleteTextView mSearchView;

        public CameraFilter(MxClearableAutoCompleteTextView searchView)
        {
            mSearchView = searchView;
        }

        /// <summary>
        /// Android's Filter calls this on a worker thread. The matching rows come from
        /// searchBarTextChanged and become the adapter's rows at once.
        /// </summary>
        protected override FilterResults PerformFiltering(ICharSequence constraint)
        {
            try
            {
                FilterResults result = new FilterResults();
                // With a null constraint the result is empty with Count 0 and the shown rows stay
                // as they were.
                if (constraint != null)
                {
                    mSearchView.mViewAdapter.mTableRows = mSearchView.mSearchAdapter.searchBarTextChanged(constraint.ToString());
                    // Only channel names go into the result values, and PublishResults does not
                    // read them; the rows shown come from mTableRows.
                    ArrayList resultList = new ArrayList();
                    foreach (MxChannelDBModel channelModel in mSearchView.mViewAdapter.mTableRows)
                    {
                        resultList.Add(channelModel.mChannelName);
                    }
                    result.Values = resultList;
                    result.Count = resultList.Size();
                }
                return result;
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
                return null;
            }
        }
        protected override void PublishResults(ICharSequence constraint, FilterResults results)
        {
            try
            {
                // The results argument is ignored. Notifying makes the list call Count and GetView
                // again, which read the rows set in PerformFiltering.
                mSearchView.mViewAdapter.NotifyDataSetChanged();
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
