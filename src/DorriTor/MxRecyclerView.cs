/*
 * RecyclerView that pages its content one screen width at a time and reports the current page. It
 * registers its own scroll and fling listeners, which call back into it as the IScrollManager.
 * onScroll accumulates the horizontal offset in scrollX. onScrollStop either smooth-scrolls to the
 * nearest page edge in the direction of travel or, once aligned, computes the page and notifies
 * the delegate. The snap scroll ends in another idle state, which triggers onScrollStop again to
 * report the page. Programmatic moves reset the offset and set it directly, and page numbers are
 * 1-based.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MeldaLor;

namespace DorriTor
{
    public class MxRecyclerView : RecyclerView,IScrollManager
    {
        Context mContext ;
        MxGridLayoutManager mGridLayoutManager;
        IMxRecyclerViewDelegate mDelegate;
        /// <summary>
        /// scrollX is the tracked horizontal offset in pixels from the start of page 1. lastScrollX
        /// is its value at the previous stop and decides the snap direction. curPageNum is 1-based.
        /// </summary>
        int scrollX, lastScrollX, curPageNum, lastScrollPxl, scrollDefect;
        /// <summary>
        /// Display width and height in pixels, and the width serves as the page width in all paging
        /// arithmetic.
        /// </summary>
        public int mWidthComparator, mHeightComparator;
        int mFirstVisibleItem, mLastVisibleItem;
        bool isDefectOccur;
        MxRVScrollListener mRVScrollListner;
        MxRVFlingListener mRVFlingListner;

        public MxRecyclerView(Context context) : base(context)
        {
            Initialize(context);
        }

        public MxRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public MxRecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context);
        }

        /// <summary>
        /// Runtime constructor for an existing Java handle, which skips Initialize, so no listeners
        /// are registered and the display size is not read on this path.
        /// </summary>
        protected MxRecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        void Initialize(Context context)
        {
            try
            {
                mContext = context;
                setWidthHeightInPixel(mContext);
                scrollX = 0;
                lastScrollX = 0;
                curPageNum = 1;
                isDefectOccur = false;
                mFirstVisibleItem = -1;
                mLastVisibleItem = -1;

                // Both listeners report back to this instance, and the fling listener consumes
                // flings so only onScrollStop moves between pages.
                mRVScrollListner = new MxRVScrollListener(this, this);
                mRVFlingListner = new MxRVFlingListener(this);

                AddOnScrollListener(mRVScrollListner);
                SetOnFlingListener(mRVFlingListner);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        

        void setWidthHeightInPixel(Context context)
        {
            try
            {
                
                // Uses the display metrics rather than the view's measured width, so every page is
                // taken to be one full screen wide.
                DisplayMetrics dm = this.Resources.DisplayMetrics;
                mWidthComparator = dm.WidthPixels;
                mHeightComparator = dm.HeightPixels;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        void setFirstLastItem()
        {
        }

        /// <summary>
        /// Jumps without animation to the start of the given page, first back to position 0 and
        /// then a horizontal ScrollBy of (page - 1) screen widths. Example: page 3 on a 1080-pixel
        /// display scrolls by 2160. The offset depends only on page, and camNum appears only in the
        /// log line.
        /// </summary>
        void scrollToCameraWithPage(int camNum, int page)
        {
            try
            {
                ScrollToPosition(0);
                scrollX = 0;
                lastScrollX = 0;

                int widthAdder = (page - 1) * mWidthComparator;
                System.Console.WriteLine("debugx " + GetType().Name + "  camnum-" + camNum.ToString() + " ,widthAdder-"+widthAdder.ToString());
                bool tmpModeChange = false;

                // If the layout manager is set not to scroll horizontally, it is switched on only
                // around ScrollBy and switched back afterwards, leaving its mode as it was.
                if (mGridLayoutManager != null && !mGridLayoutManager.getIsScrollHorizontally())
                {
                    //Setting temp horizontal mode to scroll to that camera view
                    mGridLayoutManager.setIsScrollHorizontally(true);
                    tmpModeChange = true;
                }

                this.ScrollBy(widthAdder, 0);
                // The offsets are assigned rather than accumulated, so afterwards scrollX sits
                // exactly on a page edge and a following onScrollStop finds no remainder.
                scrollX = widthAdder;
                lastScrollX = widthAdder;

                if (tmpModeChange)
                {
                    mGridLayoutManager.setIsScrollHorizontally(false);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void assignGridLayoutManager(MxGridLayoutManager gridLayoutManager)
        {
            try
            {
                mGridLayoutManager = gridLayoutManager;
                // A layout manager that is already attached is left in place, but the reference is
                // stored either way and used by scrollToCameraWithPage.
                if (this.GetLayoutManager() == null)
                {
                    this.SetLayoutManager(gridLayoutManager);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void setDelegate(IMxRecyclerViewDelegate rvDelegate)
        {
            try
            {
                mDelegate = rvDelegate;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public int getCurrentPageNumber()
        {
            return curPageNum;
        }

        /// <summary>
        /// Returns the first and last adapter positions on the current page. Example: spanCount 2
        /// gives 4 cells a page, so page 3 returns {8, 11}. The last index is clamped to
        /// MAX_CHANNEL_SUPPORTED - 1, and on an exception the method returns null.
        /// </summary>
        public int[] getFirstLastItemFromPage(int spanCount)
        {
            try
            {
                int hm = spanCount * spanCount;
                int frst = (curPageNum * hm) - hm;
                int frst1 = (curPageNum * hm) - 1;
                frst1 = (frst1 >= MxConstants.MAX_CHANNEL_SUPPORTED) ? MxConstants.MAX_CHANNEL_SUPPORTED - 1 : frst1;
                int[] lst = { frst, frst1 };
                System.Console.WriteLine("debugx " + GetType().Name + " - " + hm.ToString() +", curPageNum-"+curPageNum.ToString() +" ,  fst-" + frst.ToString() + " lst-" + frst1.ToString());
                return lst;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
                return null;
            }
        }




        /// <summary>
        /// Resets the offsets and the page to 1 and tells the delegate directly, without waiting
        /// for a scroll event.
        /// </summary>
        public void scrollToFirstPage()
        {
            try
            {
                ScrollToPosition(0);
                scrollX = 0;
                lastScrollX = 0;
                curPageNum = 1;
                setFirstLastItem();
                if (mDelegate != null)
                {
                    mDelegate.onPageChange(curPageNum);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void scrollToCamera(int camNum)
        {
            try
            {
                // Display metrics are re-read so the page width matches the current display before
                // scrolling to the current page.
                setWidthHeightInPixel(mContext);
                scrollToCameraWithPage(camNum, curPageNum);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void scrollToCameraOnLayoutChange(int camNum, int spanCount)
        {
            try
            {
                int hm = spanCount * spanCount;
                // The page comes from the 0-based camera index. Example: spanCount 3 gives 9 cells
                // a page, so camNum 10 lands on page 2.
                curPageNum = ((camNum) / hm) + 1 ;
                scrollToCameraWithPage(camNum, curPageNum);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void onScroll(int scrollerValue)
        {
            try
            {
                // Receives each dx from the scroll listener, and the running sum is the offset
                // used by onScrollStop and onPageStop.
                scrollX += scrollerValue;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        

        /// <summary>
        /// Snaps to a page edge, with examples at width 1080. scrollX 1300 after lastScrollX 1080
        /// leaves a remainder of 220 and moves forward by 860 to 2160. scrollX 900 after 1080 moves
        /// back by 900 to 0. The snap's own idle calls this again with remainder 0, which sets
        /// curPageNum to scrollX / width + 1, here 3 or 1, and tells the delegate.
        /// </summary>
        public void onScrollStop()
        {
            try
            {
                System.Console.WriteLine("debugx " + GetType().Name + " onScrollStop call");
                int dif = mWidthComparator;
                int modul = scrollX % dif;
                int smth = 0;
                if (modul != 0)
                {
                    if (scrollX > lastScrollX)
                    {
                        smth = dif - modul;
                    }
                    else
                    {
                        smth = modul * -1;
                    }
                    SmoothScrollBy(smth, 0);
                }
                else
                {
                    curPageNum = (scrollX / dif)+1;
                    if (mDelegate != null)
                    {
                        System.Console.WriteLine("debugx " + GetType().Name + " onPageChange call "+ curPageNum.ToString());
                        mDelegate.onPageChange(curPageNum);
                    }
                }
                // Recorded in both branches, so the next stop compares against this offset to
                // choose the snap direction.
                lastScrollX = scrollX;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Reports the page containing scrollX without snapping, and integer division rounds down,
        /// so scrollX 1500 at width 1080 gives page 2.
        /// </summary>
        public void onPageStop()
        {
            try
            {
                int dif = mWidthComparator;
                curPageNum = (scrollX / dif) +1;
                if (mDelegate != null)
                {
                    mDelegate.onPageChange(curPageNum);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }
    }
}
