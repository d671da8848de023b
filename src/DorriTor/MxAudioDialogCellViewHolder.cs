/*
 * Binds one row of a dialog list. The title from MxDialogCellModel goes into mTxtView, and the
 * model's mType together with the row index picks the text color, the check icon and its opacity.
 * mImgView and mTxtView are public properties that the caller must fill before setValues runs. Any
 * exception, such as one from a null view, is caught and logged rather than thrown.
 */
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using MeldaLor;

namespace DorriTor
{
    /// <summary>
    /// Derives from Java.Lang.Object, so an instance can be stored wherever Android expects a Java
    /// object.
    /// </summary>
    internal class MxAudioDialogCellViewHolder : Java.Lang.Object
    {

        public ImageView mImgView { get; set; }
        public TextView mTxtView { get; set; }

        /// <summary>
        /// The title is set before the theme, and each step has its own try block, so a failure in
        /// one still lets the other run.
        /// </summary>
        public void setValues(MxDialogCellModel model, int index)
        {
            setTitle(model);
            changeTheme(model, index);
        }

        void setTitle(MxDialogCellModel model)
        {
            try
            {
                mTxtView.Text = model.mTitle;
            }
            catch (System.Exception ex)
            {
                // Logs the declaring type, the method name and the message. The exception is
                // swallowed, so the caller sees no failure.
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType,
                    MethodBase.GetCurrentMethod().Name, ex.Message));
            }

        }

        void changeTheme(MxDialogCellModel model, int index)
        {
            try
            {
                // Row 0 always gets dialog_check_active, whatever the type. Later rows get
                // dialog_checked, or dialog_checked_active when the type is Selected. A type not
                // listed here leaves the color, icon and alpha as they were.
                switch (model.mType)
                {
                    case DialogCellType_e.DialogCellType_Enable:
                        {
                            mTxtView.SetTextColor(MxCommon.getUtilColor(mTxtView.Context, Resource.Color.theme_text));

                            if (index == 0)
                            {
                                mImgView.SetImageResource(Resource.Drawable.dialog_check_active);
                            }
                            else
                            {
                                mImgView.SetImageResource(Resource.Drawable.dialog_checked);
                            }
                            mImgView.Alpha = 1f;
                        }
                        break;

                    case DialogCellType_e.DialogCellType_Disable:
                        {
                            mTxtView.SetTextColor(MxCommon.getUtilColor(mTxtView.Context, Resource.Color.dialog_disable_text_color));

                            if (index == 0)
                            {
                                mImgView.SetImageResource(Resource.Drawable.dialog_check_active);
                            }
                            else
                            {
                                mImgView.SetImageResource(Resource.Drawable.dialog_checked);
                            }
                            // Disabled rows use the same icon choice as enabled ones. Only the
                            // disable text color and this half opacity set them apart.
                            mImgView.Alpha = 0.5f;
                        }
                        break;

                    case DialogCellType_e.DialogCellType_Selected:
                        {
                            mTxtView.SetTextColor(MxCommon.getUtilColor(mTxtView.Context, Resource.Color.theme_text_selected));

                            if (index == 0)
                            {
                                mImgView.SetImageResource(Resource.Drawable.dialog_check_active);
                            }
                            else
                            {
                                mImgView.SetImageResource(Resource.Drawable.dialog_checked_active);
                            }
                            mImgView.Alpha = 1f;
                        }
                        break;

                }
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType,
                    MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

    }
}
