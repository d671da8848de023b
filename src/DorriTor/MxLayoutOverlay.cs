/*
 * Shows a popup with four image buttons for picking a 1x1, 2x2, 3x3 or 4x4 layout, and reports the
 * pick through IMxLayoutChangeListener. The constructor inflates the overlay layout into the base
 * popup and wires each button for clicks; on TV it also wires them for focus changes.
 * setSelectedLayout records the current mode and paints the selected button as focused and the
 * others as unfocused; on TV it moves focus instead, and OnFocusChange then swaps that button's
 * drawable. show places the popup at given coordinates, and a click notifies the listener and
 * dismisses the popup.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Hardware;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using AndroidX.Fragment.App;
using Newtonsoft.Json;
using System;
using Android.Graphics;
using static MeldaLor.MxConstants;
using MeldaLor;

namespace DorriTor
{
    public class MxLayoutOverlay : MxPopupWindows, View.IOnClickListener, View.IOnFocusChangeListener
    {
        private LayoutInflater? mInflater = null;
        private LinearLayout? mParentLayout = null;
        private ImageView? mLayoutMode1 = null;
        private ImageView? mLayoutMode2 = null;
        private ImageView? mLayoutMode3 = null;
        private ImageView? mLayoutMode4 = null;
        private IMxLayoutChangeListener? mListener = null;
        /// <summary>
        /// The mode last passed to setSelectedLayout; OnFocusChange redraws only the button that
        /// matches it. Clicks do not change it.
        /// </summary>
        private LayoutMode_e mLayoutMode = LayoutMode_e.LayoutMode_Unknown;

        /// <summary>
        /// mContext, mRootView, mWindow and the content and show helpers come from MxPopupWindows.
        /// </summary>
        public MxLayoutOverlay(Android.Content.Context context) : base(context)
        {
            try
            {
                mContext = context;
                // The inflater is used once by setRootViewId; if it is null, no view is inflated
                // and the buttons stay null.
                mInflater = (LayoutInflater?)mContext.GetSystemService(Context.LayoutInflaterService);
                setRootViewId(Resource.Layout.MxLayoutOverlay);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }

        /// <summary>
        /// Inflates with no parent, so the root view gets no layout params from a container and is
        /// handed whole to the popup through setContentView.
        /// </summary>
        private void setRootViewId(int id)
        {
            try
            {
                mRootView = (ViewGroup?)mInflater?.Inflate(id, null);
                mParentLayout = (LinearLayout?)mRootView?.FindViewById(Resource.Id.mx_layout_overlay_ll_parent);
                setContentView(mRootView);

                // Null-conditional lookups leave a button null if its id is missing, and that
                // button's click listener is then skipped below.
                mLayoutMode1 = (ImageView?)mParentLayout?.FindViewById(Resource.Id.mx_layout_overlay_layout1);
                mLayoutMode2 = (ImageView?)mParentLayout?.FindViewById(Resource.Id.mx_layout_overlay_layout2);
                mLayoutMode3 = (ImageView?)mParentLayout?.FindViewById(Resource.Id.mx_layout_overlay_layout3);
                mLayoutMode4 = (ImageView?)mParentLayout?.FindViewById(Resource.Id.mx_layout_overlay_layout4);

                mLayoutMode1?.SetOnClickListener(this);
                mLayoutMode2?.SetOnClickListener(this);
                mLayoutMode3?.SetOnClickListener(this);
                mLayoutMode4?.SetOnClickListener(this);

                // Focus listeners are only wired on TV, where setSelectedLayout moves focus rather
                // than setting drawables. The null-forgiving access makes a missing button throw
                // here, and the exception is logged.
                if (MxApplication.mIsRunningOnTV)
                {
                    mLayoutMode1!.OnFocusChangeListener = this;
                    mLayoutMode2!.OnFocusChangeListener = this;
                    mLayoutMode3!.OnFocusChangeListener = this;
                    mLayoutMode4!.OnFocusChangeListener = this;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }
        /// <summary>
        /// Holds a strong reference that is replaced on each call and read only by OnClick; with
        /// none set, a click only dismisses.
        /// </summary>
        public void setListener(IMxLayoutChangeListener del)
        {
            try
            {
                mListener = del;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }
        /// <summary>
        /// Unselected buttons always get their dfocus drawable. The selected one gets its focus
        /// drawable set directly on touch devices; on TV it receives RequestFocus and OnFocusChange
        /// decides its drawable. For example, 3X3 on a phone sets buttons 1, 2 and 4 to dfocus and
        /// button 3 to emt_layout_3x3_focus.
        /// </summary>
        public void setSelectedLayout(LayoutMode_e mode)
        {
            try
            {
                // Stored before the switch, so any OnFocusChange fired by the RequestFocus calls
                // below compares against the new mode.
                mLayoutMode = mode;
                switch (mode)
                {
                    case LayoutMode_e.LayoutMode_1X1:
                        {
                            if (MxApplication.mIsRunningOnTV)
                                mLayoutMode1!.RequestFocus();
                            else
                                mLayoutMode1!.SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_1x1_focus));

                            mLayoutMode2!.SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_2x2_dfocus));
                            mLayoutMode3!.SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_3x3_dfocus));
                            mLayoutMode4!.SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_4x4_dfocus));
                        }
                        break;
                    case LayoutMode_e.LayoutMode_2X2:
                        {
                            mLayoutMode1!.SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_1x1_dfocus));

                            if (MxApplication.mIsRunningOnTV)
                                mLayoutMode2!.RequestFocus();
                            else
                                mLayoutMode2!.SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_2x2_focus));

                            mLayoutMode3!.SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_3x3_dfocus));
                            mLayoutMode4!.SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_4x4_dfocus));
                        }
                        break;
                    case LayoutMode_e.LayoutMode_3X3:
                        {
                            mLayoutMode1!.SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_1x1_dfocus));
                            mLayoutMode2!.SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_2x2_dfocus));

                            if (MxApplication.mIsRunningOnTV)
                                mLayoutMode3!.RequestFocus();
                            else
                                mLayoutMode3!.SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_3x3_focus));

                            mLayoutMode4!.SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_4x4_dfocus));
                        }
                        break;
                    case LayoutMode_e.LayoutMode_4X4:
                        {
                            mLayoutMode1!.SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_1x1_dfocus));
                            mLayoutMode2!.SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_2x2_dfocus));
                            mLayoutMode3!.SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_3x3_dfocus));

                            if (MxApplication.mIsRunningOnTV)
                                mLayoutMode4!.RequestFocus();
                            else
                                mLayoutMode4!.SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_4x4_focus));
                        }
                        break;
                    // LayoutMode_Unknown or any other value stores the mode and leaves every
                    // button as it was.
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }
        /// <summary>
        /// preShow from the base popup runs first. The anchor only supplies the window to attach
        /// to, and with NoGravity x and y are taken as the popup's top-left position.
        /// </summary>
        public void show(View anchor, int x, int y)
        {
            try
            {
                preShow();
                int[] location = { x, y };
                mWindow!.ShowAtLocation(anchor, GravityFlags.NoGravity, location[0], location[1]);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }
        /// <summary>
        /// Maps the tapped button's id to its layout mode and notifies the listener; the popup is
        /// dismissed after any click, even with no listener set. The highlight is not updated here,
        /// so callers show the new mode through setSelectedLayout.
        /// </summary>
        public void OnClick(View? v)
        {
            try
            {
                if (mListener != null)
                {
                    // An id that matches none of the four buttons notifies nothing but still
                    // dismisses.
                    switch (v!.Id)
                    {
                        case Resource.Id.mx_layout_overlay_layout1:
                            mListener.onLayoutChange(LayoutMode_e.LayoutMode_1X1);
                            break;
                        case Resource.Id.mx_layout_overlay_layout2:
                            mListener.onLayoutChange(LayoutMode_e.LayoutMode_2X2);
                            break;
                        case Resource.Id.mx_layout_overlay_layout3:
                            mListener.onLayoutChange(LayoutMode_e.LayoutMode_3X3);
                            break;
                        case Resource.Id.mx_layout_overlay_layout4:
                            mListener.onLayoutChange(LayoutMode_e.LayoutMode_4X4);
                            break;
                    }
                }
                Dismiss();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }

        /// <summary>
        /// Only the button for the current mode reacts; the others keep the drawable
        /// setSelectedLayout gave them. When that button gains focus it shows its dfocus drawable,
        /// and when focus leaves it gets the focus drawable. For example, in 2X2 mode, moving onto
        /// button 2 sets emt_layout_2x2_dfocus and moving off sets emt_layout_2x2_focus.
        /// </summary>
        public void OnFocusChange(View v, bool hasFocus)
        {
            try
            {
                // The casts to ImageView rely on each matched id belonging to one of the four
                // image buttons.
                switch (v!.Id)
                {
                    case Resource.Id.mx_layout_overlay_layout1:
                        if (mLayoutMode == LayoutMode_e.LayoutMode_1X1)
                        {
                            if (hasFocus)
                                ((ImageView)v).SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_1x1_dfocus));
                            else
                                ((ImageView)v).SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_1x1_focus));
                        }
                        break;
                    case Resource.Id.mx_layout_overlay_layout2:
                        if (mLayoutMode == LayoutMode_e.LayoutMode_2X2)
                        {
                            if (hasFocus)
                                ((ImageView)v).SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_2x2_dfocus));
                            else
                                ((ImageView)v).SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_2x2_focus));
                        }
                        break;
                    case Resource.Id.mx_layout_overlay_layout3:
                        if (mLayoutMode == LayoutMode_e.LayoutMode_3X3)
                        {
                            if (hasFocus)
                                ((ImageView)v).SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_3x3_dfocus));
                            else
                                ((ImageView)v).SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_3x3_focus));
                        }
                        break;
                    case Resource.Id.mx_layout_overlay_layout4:
                        if (mLayoutMode == LayoutMode_e.LayoutMode_4X4)
                        {
                            if (hasFocus)
                                ((ImageView)v).SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_4x4_dfocus));
                            else
                                ((ImageView)v).SetImageDrawable(MxCommon.getUtilDrawable(mContext, Resource.Drawable.emt_layout_4x4_focus));
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }
    }
}
