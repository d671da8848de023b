/*
 * Holds references to one group header row's layout, name text, info and checkbox images, and the
 * group position it shows.
 */
using System;
using Android.Widget;
using JavaObject = Java.Lang.Object;

namespace DorriTor
{
    public class MxExRSListHeaderView
    {
        #region Properties

        public LinearLayout mLayoutParent { get; set; }
        public TextView mRSNameTxtView { get; set; }
        public ImageView mRSInfoBtn { get; set; }
        public ImageView mImgCheckBox { get; set; }
        public int mRSTag { get; set; }
        #endregion
    }
}
