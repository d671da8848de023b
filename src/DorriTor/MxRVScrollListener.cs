/*
 * Turns RecyclerView scroll events into calls on an IScrollManager. Each horizontal delta goes to
 * onScroll. Returning to idle after a drag or after settling goes to onScrollStop. Two flags
 * remember which of these states was entered since the last idle that cleared them.
 */
using System;
using AndroidX.RecyclerView.Widget;
using MeldaLor;

namespace DorriTor
{
    public class MxRVScrollListener : RecyclerView.OnScrollListener
    {
        IScrollManager mSManager;
        bool isScroll;
        bool isFling;
        public MxRVScrollListener(IScrollManager mSManager, MxRecyclerView mxRV)
        {
            try
            {
                this.mSManager = mSManager;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            try
            {
                base.OnScrolled(recyclerView, dx, dy);

                // Only dx is forwarded, so vertical movement never changes the manager's tracked
                // offset.
                mSManager.onScroll(dx);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            try
            {
                base.OnScrollStateChanged(recyclerView, newState);
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "newState- " + newState.ToString() + "  onScrollStop "+ isScroll.ToString()+ " " + isFling.ToString());
                switch (newState)
                {
                    // Idle after a drag clears the drag flag, and idle after settling alone, such
                    // as a programmatic SmoothScrollBy, clears the settle flag; each path calls
                    // onScrollStop once.
                    case RecyclerView.ScrollStateIdle:
                        // When a drag was followed by settling, both flags are true, so only the
                        // second branch runs and isFling stays set. Example: Dragging, Settling,
                        // Idle gives one onScrollStop through the isScroll branch. A later
                        // Settling then Idle with no drag calls it again through this branch.
                        if (isFling && !isScroll)
                        {
                            mSManager.onScrollStop();
                            isFling = false;
                        }
                        if (isScroll)
                        {
                            mSManager.onScrollStop();
                            isScroll = false;
                        }
                        break;
                    case RecyclerView.ScrollStateDragging:
                        isScroll = true;
                        break;
                    case RecyclerView.ScrollStateSettling:
                        isFling = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }
    }
}
