using System;
using System.Linq;

namespace MeldaLor
{
    public class MxSplashAdapter : MxBaseAdapter
    {
        public HomePageAction mHomeAction = HomePageAction.DEVICE_LIST;
        public MxSplashAdapter(MxApplication _app) : base (_app)
        {
            try
            {
                PrepareHomePageAction();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        private void PrepareHomePageAction()
        {
            try
            {
                var deviceList = mApplication.getDeviceList();
                var appSettingDBModel = MxSightDBHelper.sharedInstance.getSettingInfoDBModel();
                string mostFavouriteViewId = null;
                if (appSettingDBModel != null)
                {
                    mostFavouriteViewId = appSettingDBModel.mMostFavouriteId; 
                }

                // The default is live view, and it falls back to the device list only when there
                // are no devices. The favourite branch does not change mHomeAction.
                mHomeAction = HomePageAction.LIVE_VIEW_DEFAULT;
                if (deviceList == null || deviceList.Count == 0)
                {
                    mHomeAction = HomePageAction.DEVICE_LIST;
                }
                else if (mostFavouriteViewId != null && mostFavouriteViewId.Length > 0)
                {
                    var favouriteList = MxSightDBHelper.sharedInstance.getFavouritesList();
                    MxFavouriteDBModel mostFaveViewData = null;
                    foreach (var favModel in favouriteList)
                    {
                        // Always returning true stops All from ending early, so every channel gets
                        // its device reference. A channel whose UUID matches no device gets null.
                        favModel.mChannelList.All(channel => {
                            var device = mApplication.mDeviceList.Find(dvc => dvc.mDeviceUUID.Equals(channel.mDeviceUUID));
                            channel.mDeviceRefObj = device;
                            return true;
                        });
                        // The loop keeps going after a match so that all favourites get device
                        // references. If several favourites share the id, the last one wins.
                        if (favModel.mFavouriteId.Equals(mostFavouriteViewId))
                        {
                            mostFaveViewData = favModel;
                        }
                    }

                    if (mostFaveViewData != null)
                    {
                        setLiveStreamOfFavouriteView(mostFaveViewData);
                    }
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        private void setLiveStreamOfFavouriteView(MxFavouriteDBModel favModel)
        {
            try
            {
                // A null or empty favourite leaves the selection, the favourite id and the view
                // mode unchanged.
                if (favModel != null && favModel.mChannelList != null && favModel.mChannelList.Count > 0)
                {
                    // The list keeps its length. Each slot takes the next channel that has an ID,
                    // and the Remove stops the same channel filling two slots. With 4 slots and 2
                    // such channels, the result is [c1, c2, null, null]. The favourite's own
                    // channel list is drained along the way.
                    mApplication.mSelectedChannelList = mApplication.mSelectedChannelList.Select(channel =>
                    {
                        channel = favModel.mChannelList.Find(chnl => chnl.mChannelID != null);
                        favModel.mChannelList.Remove(channel);
                        return channel;
                    }).ToList();

                    mApplication.mFavouriteViewId = favModel.mFavouriteId;
                    mApplication.mFavouriteViewName = favModel.mFavouriteName;

                    //deselect device list so that each device uses number of cameras as per channel limits
                    mApplication.deselectDeviceListForFavourite();
                    mApplication.setCurrentViewMode(MxConstants.ViewMode_e.ViewMode_MYVIEW);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
