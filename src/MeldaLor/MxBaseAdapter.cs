/*
 * Base class for adapters that hold the application and a UI listener through weak references, so
 * an adapter never keeps either alive on its own. Derived adapters reach the application through
 * mApplication and send UI feedback through showMessage and indicatorMsg, which forward to the
 * listener on the main UI thread. Each public method catches its exceptions and logs them through
 * MxLogger instead of throwing. The virtual poll, player, connectivity and notification hooks do
 * nothing here, so subclasses override only the ones they need.
 */
using System;

namespace MeldaLor
{
    public class MxBaseAdapter
    {
        // Variables
        WeakReference mWeakRef = null;
        WeakReference _listerer;

        // Properties
        protected MxApplication mApplication
        {
            // Returns null if the application was never set or has been garbage collected, so
            // callers must expect null.
            get => mWeakRef?.Target as MxApplication;
            set
            {
                // A null assignment is ignored, so this setter can replace the stored application
                // but never clear it.
                if (value != null)
                    mWeakRef = new WeakReference(value);
            }
        }
        protected IMxBaseAdapterListener mListener
        {
            // Like mApplication, this yields null once the listener is collected or if none was
            // given.
            get => _listerer?.Target as IMxBaseAdapterListener;

            set
            {
                if (value != null)
                    _listerer = new WeakReference(value);
            }
        }

        // Constructor - Destructor
        public MxBaseAdapter(MxApplication app)
        {
            mApplication = app;
        }

        public MxBaseAdapter(IMxBaseAdapterListener listener, MxApplication app)
        {
            mApplication = app;
            mListener = listener;
        }

        /// <summary>
        /// The finalizer runs dispose on the finalizer thread when the adapter is collected.
        /// </summary>
        ~MxBaseAdapter()
        {
            dispose();
        }

        // Methods - Virtuals
        public virtual void dispose()
        {
            try
            {
                // The field is nulled directly because assigning null through the mApplication
                // setter leaves the reference unchanged.
                mWeakRef = null;
                mApplication = null;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        public virtual void pollFailedForDevice(MxDeviceDBModel device)
        {
        }

        public virtual void pollLoginSuccessForDevice(MxDeviceDBModel device)
        {

        }

        public virtual void updateCurrentLivePlayer()
        {

        }

        // Methods
        public void showMessage(string msg, bool isErrorMsg)
        {
            try
            {
                // When there is no listener, the message is dropped without any error.
                if (mListener != null)
                    MxUtils.runOnMainUIThread(() => { mListener.showMessage(msg, isErrorMsg); }, false);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        public void indicatorMsg(bool wantToShow, string msg)
        {
            try
            {
                if (mListener != null)
                    MxUtils.runOnMainUIThread(() => { mListener.indicatorMsg(wantToShow, msg); }, false);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        public void onHomeButtonClick()
        {
            try
            {
                // If the application is null, the resulting exception is caught and logged below,
                // so the home click never throws.
                mApplication.mTwoWayAudioMgr.stopTwoWayComm();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        public virtual void updateP2PConnectivityStatus(MxDeviceDBModel deviceDBModel, bool isConnected = false)
        {
        }

        public virtual void notificationEventReceived()
        {
        }
    }
}
