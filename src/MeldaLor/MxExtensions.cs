/*
 * Adds a byte array extension that reports whether the array holds any nonzero byte.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using Fragment = AndroidX.Fragment.App.Fragment;
using Android.App;

namespace MeldaLor
{
    public static class MxExtension
    {
        public static bool isValidByteArray(this byte[] array)
        {
            // The loop stops at the first nonzero byte. Null, empty and all-zero arrays return
            // false, while {0, 0, 7} returns true.
            var isValid = false;
            if (array != null && array.Length != 0)
            {
                foreach (var b in array)
                {
                    isValid = b != 0;
                    if (isValid)
                        break;
                }
            }
            return isValid;
        }
    }
}
