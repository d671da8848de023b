/*
 * Forwards every RecyclerView fling to the scroll manager as a scroll stop and swallows the fling
 * itself, so paging is driven by the manager's snapping logic.
 */
using System;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;
using MeldaLor;

namespace DorriTor
{
    public class MxRVFlingListener : RecyclerView.OnFlingListener
    {
        IScrollManager mSManager;
        public MxRVFlingListener()
        {

        }

        public MxRVFlingListener(IScrollManager sManager)
        {
            try
            {
                mSManager = sManager;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Used when the runtime recreates the wrapper from a Java handle, and no scroll manager is
        /// set on this path.
        /// </summary>
        protected MxRVFlingListener(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        /// <summary>
        /// Returning true tells RecyclerView the fling was handled, so it starts no fling animation
        /// of its own, even when the call above threw.
        /// </summary>
        public override bool OnFling(int p0, int p1)
        {
            try
            {
                mSManager.onScrollStop();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
            return true;
        }
    }
}
