/*
 * Shows a full-screen, untitled list dialog whose rows come from a data source, and reports the
 * tapped row to a delegate. The constructor stores the delegate and data source behind weak
 * references. OnCreateDialog builds the dialog, asks the data source for its cell list and binds
 * that list to the list view through MxAudioDialogListAdapter. OnItemClick passes the chosen
 * position and cell back, then dismisses the dialog. The same list instance feeds both the adapter
 * and the click lookup, so row positions and list indexes line up.
 */
using System;
using System.Collections.Generic;

using AndroidX.Fragment.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Media;
using static Xamarin.Essentials.Platform;
using Android.App;
using AndroidX.AppCompat.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
using MeldaLor;

namespace DorriTor
{
    public class MxAudioDialogFragment : AndroidX.Fragment.App.DialogFragment, AdapterView.IOnItemClickListener
    {
        private Dialog? mDialog = null;
        private ListView? mDialogListView = null;
        private MxAudioDialogListAdapter? mDialogListAdapter = null;
        private List<MxDialogCellModel>? mDataSourceList = null;

        /// <summary>
        /// Weak target, so the fragment does not keep the data source alive; once it is collected
        /// the getter yields null and OnCreateDialog loads no rows.
        /// </summary>
        private WeakReference? _dataSourceWeakRef = null;

        private IMxAudioDialogFragmentDataSource? mDataSource
        {
            get
            {
                return _dataSourceWeakRef?.Target as IMxAudioDialogFragmentDataSource;
            }
            set
            {
                _dataSourceWeakRef = new WeakReference(value);
            }
        }

        /// <summary>
        /// Same weak pattern for the delegate: after it is collected, OnItemClick reports nothing
        /// but still dismisses.
        /// </summary>
        private WeakReference? mWeakRef = null;
        private IMxAudioDialogFragmentDelegate? mDelegate
        {
            get
            {
                return mWeakRef?.Target as IMxAudioDialogFragmentDelegate;
            }
            set
            {
                mWeakRef = new WeakReference(value);
            }
        }
        /// <summary>
        /// Used by the Android runtime to re-create the managed peer; it sets no delegate or data
        /// source, so a dialog built after this path gets a null row list.
        /// </summary>
        public MxAudioDialogFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MxAudioDialogFragment(IMxAudioDialogFragmentDelegate delegt, IMxAudioDialogFragmentDataSource datasource)
        {
            try
            {
                mDelegate = delegt;
                mDataSource = datasource;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }

        /// <summary>
        /// Logs, then runs the same cleanup as an explicit dispose.
        /// </summary>
        ~MxAudioDialogFragment()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", GetType().Name, MxUtils.getCallerName("Finalize"));
            Dispose(true);
        }
        /// <summary>
        /// Drops both weak references and empties the cached row list before handing off to the
        /// base fragment; any exception is logged and swallowed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                _dataSourceWeakRef = null;
                mDataSource = null;
                mWeakRef = null;
                mDelegate = null;
                if (mDataSourceList != null)
                {
                    mDataSourceList.Clear();
                    mDataSourceList = null;
                }
                base.Dispose(disposing);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }

        /// <summary>
        /// Returns null if any step throws, after logging the exception.
        /// </summary>
        public override Dialog OnCreateDialog(Android.OS.Bundle savedInstanceState)
        {
            try
            {
                base.OnCreateDialog(savedInstanceState);
                mDialog = new Dialog(Activity!);
                mDialog.Window!.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
                // Android requires window features to be requested before SetContentView, so this
                // call must stay above the next one.
                mDialog!.Window!.RequestFeature(WindowFeatures.NoTitle);

                mDialog.SetContentView(Resource.Layout.MxDialogList);
                // A transparent window background lets the layout's own background form the
                // visible dialog shape.
                mDialog.Window!.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
                TextView tx_title = (TextView)mDialog.FindViewById(Resource.Id.mx_dialoglist_txt_title)!;
                // The title view is hidden, so only the list is shown.
                tx_title.Visibility = ViewStates.Gone;

                mDialogListView = (ListView)mDialog.FindViewById(Resource.Id.mx_dialoglist_listview)!;
                mDialogListView.OnItemClickListener = this;
                if (mDataSource != null)
                {
                    mDataSourceList = mDataSource.getDialogCell();
                }

                // The adapter receives the same list that OnItemClick indexes later; it is null
                // when no data source is reachable.
                mDialogListAdapter = new MxAudioDialogListAdapter(Activity!, mDataSourceList, 0);
                mDialogListView.Adapter = mDialogListAdapter;
                return mDialog;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
                return null;
            }
        }
        /// <summary>
        /// The position from the list view is used directly as an index into mDataSourceList,
        /// matching the adapter's rows.
        /// </summary>
        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", GetType().Name, MxUtils.getCallerName("OnItemClick"));
            try
            {
                if (mDelegate != null)
                {
                    mDelegate.onSelectedItem(position, mDataSourceList![position]);
                }
                // Dismissal happens whether or not a delegate is still alive, but it is skipped if
                // the callback throws.
                Dismiss();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }
    }
}
