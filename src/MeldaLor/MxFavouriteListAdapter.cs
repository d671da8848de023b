/*
 * Manages the saved favourites list and the application state for showing a favourite as the
 * current view. The list is loaded from the database at construction and cached, and a reload
 * re-reads it and links each channel to its device. Starting a favourite fills the application's
 * selected channel slots, records its id and name and switches to my-view mode. Starting it again
 * or deleting it restores empty slots and live mode. Apart from the id getter, methods catch and
 * log exceptions instead of throwing.
 */
using DorriTor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeldaLor
{
    public class MxFavouriteListAdapter : MxBaseAdapter
    {
        /// <summary>
        /// Most-favourite id read from settings at construction; setMostFavouriteModel saves a new
        /// value to settings without refreshing this field.
        /// </summary>
        private string mMostFavId;
        public string mTitle = "Favourite";
        /// <summary>
        /// Cached favourites; null before the first successful load and after dispose.
        /// </summary>
        private List<MxFavouriteDBModel> mFavouritesList;

        public MxFavouriteListAdapter(MxApplication application) : base(application)
        {
            try
            {
               // The list is loaded before the most-favourite id is read. Each step catches its
               // own exceptions, so a failed load does not stop the id being read.
               getFavouritesList(true);
               setMostFavouriteId();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// The finalizer calls dispose as well, so dispose may run more than once and relies on its
        /// null check of the list.
        /// </summary>
        ~MxFavouriteListAdapter()
        {
            dispose();
        }

        private void setMostFavouriteId()
        {
            try
            {
                MxSettingInfoDBModal settingDBModel = MxSightDBHelper.sharedInstance.getSettingInfoDBModel();

                // With no settings record the id stays null.
                if (settingDBModel != null)
                {
                    mMostFavId = settingDBModel.mMostFavouriteId;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Without reload this returns the cached list as it is, which may be null.
        /// </summary>
        public List<MxFavouriteDBModel> getFavouritesList(Boolean reload = false)
        {
            try
            {
                if (reload)
                {
                    mFavouritesList = MxSightDBHelper.sharedInstance.getFavouritesList();
 
                    foreach (MxFavouriteDBModel favDBModel in mFavouritesList)
                    {
                        // All is used only to visit every channel, since the lambda always returns
                        // true. Each channel gets the device whose UUID matches, or null when no
                        // device in mApplication.mDeviceList matches.
                        favDBModel.mChannelList.All(channel => {
                            MxDeviceDBModel deviceModel = mApplication.mDeviceList.Find(dvc => { return dvc.mDeviceUUID.Equals(channel.mDeviceUUID); });
                            channel.mDeviceRefObj = deviceModel;
                            return true;
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return mFavouritesList;
        }

        /// <summary>
        /// Deletes a favourite from the database and, on success, from the cached list. The view
        /// reset below runs whenever the deleted favourite is the one on view, whether or not the
        /// database delete succeeded.
        /// </summary>
        public Boolean deleteFavourite(MxFavouriteDBModel favouriteModel)
        {
            Boolean result = false;

            try
            {
                result = MxSightDBHelper.sharedInstance.deleteFavouritesConfiguration(favouriteModel);
                if (result && mFavouritesList != null)
                {
                    mFavouritesList.Remove(favouriteModel);
                }
                // A null or empty view id means no favourite is on view, so the reset is skipped.
                if (!string.IsNullOrEmpty(mApplication.mFavouriteViewId) && mApplication.mFavouriteViewId.Equals(favouriteModel.mFavouriteId))
                {
                    mApplication.mSelectedChannelList.Clear();
                    // Slots are refilled with MAX_CHANNEL_SUPPORTED nulls so the selection keeps a
                    // fixed size. stopLiveStreamOfFavouriteView then repeats this reset, clears
                    // the view id and switches to live mode.
                    mApplication.mSelectedChannelList.AddRange(Enumerable.Repeat<MxChannelDBModel>(null, MxConstants.MAX_CHANNEL_SUPPORTED));
                    mApplication.mFavouriteViewName = string.Empty;
                    stopLiveStreamOfFavouriteView(favouriteModel);
                    mApplication.mHasCameraStarted = true;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return result;
        }
        public string getMostFavouriteId()
        {
            return mMostFavId;
        }


        /// <summary>
        /// Toggles the most favourite. If the stored id equals this favourite's id it is cleared,
        /// otherwise it is replaced, and the settings record is saved. Example: with A stored,
        /// passing A gives empty and passing B gives B. Nothing is saved when no settings record
        /// exists.
        /// </summary>
        public void setMostFavouriteModel(MxFavouriteDBModel mFavModel)
        {
            try
            {
                MxSettingInfoDBModal appInfoDBModel = MxSightDBHelper.sharedInstance.getSettingInfoDBModel();
                if (appInfoDBModel != null)
                {
                    // A null stored id is compared as an empty string, so Equals is never called
                    // on null.
                    if ((appInfoDBModel.mMostFavouriteId ==null? "":appInfoDBModel.mMostFavouriteId).Equals(mFavModel.mFavouriteId))
                    {
                        appInfoDBModel.mMostFavouriteId = string.Empty;
                    }
                    else
                    {
                        appInfoDBModel.mMostFavouriteId = mFavModel.mFavouriteId;
                    }
                    MxSightDBHelper.sharedInstance.saveSettingInformation(appInfoDBModel);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Removes one channel from a favourite. A favourite with a single channel is deleted as a
        /// whole through deleteFavourite rather than being left empty.
        /// </summary>
        public Boolean deleteFavouriteCamera(MxFavouriteDBModel favModel, MxChannelDBModel channelModel)
        {
            Boolean result = false;
            try
            {
                if (favModel.mChannelList.Count == 1)
                {
                    result = deleteFavourite(favModel);
                }
                else
                {
                    // The channel leaves the in-memory list before the database update, so it
                    // stays removed there even if the update fails.
                    result = favModel.mChannelList.Remove(channelModel);
                    if (result)
                    {
                        // Any return value from updateData other than 0 is treated as failure.
                        if (MxSightDBHelper.sharedInstance.updateData(favModel) != 0)
                        {
                            result = false;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(mApplication.mFavouriteViewId) && mApplication.mFavouriteViewId.Equals(favModel.mFavouriteId))
                            {
                                // update selected channel list
                                int availableSize = mApplication.mSelectedChannelList.Count;
                                // The selection keeps its previous slot count. Leading slots take
                                // the remaining channels in order, the rest are null, and channels
                                // beyond the slot count are left out. Example: four slots and
                                // channels [c1, c3] give [c1, c3, null, null].
                                mApplication.mSelectedChannelList.Clear();
                                for (int count = 0; count < availableSize; count++)
                                {
                                    MxChannelDBModel chnl = null;
                                    if (favModel.mChannelList.Count > count)
                                    {
                                        chnl = favModel.mChannelList[count];
                                    }
                                    mApplication.mSelectedChannelList.Add(chnl);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return result;

        }
        /// <summary>
        /// Toggles a favourite on the view. If it is already on view it is stopped; otherwise the
        /// selection, view id and name, view mode and player status are switched to it.
        /// mHasCameraStarted is set true on every path that does not throw, including a null
        /// favourite.
        /// </summary>
        public void startLiveStreamOfFavouriteView(MxFavouriteDBModel favModel)
        {
            try
            {
                if (favModel != null)
                {
                    if (favModel.mFavouriteId.Equals(mApplication.mFavouriteViewId))
                    {
                        stopLiveStreamOfFavouriteView(favModel);
                    }
                    else
                    {
                        MxTwoWayCommModel twoWayCommModel = null;
                        if (mApplication != null)
                        {
                            if (mApplication.mTwoWayAudioMgr != null)
                            {
                                twoWayCommModel = mApplication.mTwoWayAudioMgr.getCurrentModel();
                            }
                        }

                        // When two-way communication is active, every device channel's two-way
                        // mode is cleared first, so only channels in the new selection get it back
                        // below. FindAll is used only to visit each channel.
                        if (twoWayCommModel != null && mApplication.mDeviceList != null && mApplication.mDeviceList.Count > 0)
                        {
                            foreach (var device in mApplication.mDeviceList)
                            {
                                if (device.mChannelList != null && device.mChannelList.Count > 0)
                                {
                                    device.mChannelList.FindAll(channelDBLocalModel =>
                                    {
                                        if (channelDBLocalModel != null)
                                        {
                                            channelDBLocalModel.mTwoWayMode = MxTwoWayCommMode_e.TWO_WAY_NONE_MODE;
                                        }
                                        return true;
                                    });
                                }

                            }
                        }

                        List<MxChannelDBModel> favChannelList = new List<MxChannelDBModel>(favModel.mChannelList);
                        // Slots are filled in order with the favourite's channels that have a
                        // non-null id. Each is taken once from a copy, so the favourite's own list
                        // is untouched, and extra slots get null. Audio is switched off on each
                        // placed channel.
                        mApplication.mSelectedChannelList = mApplication.mSelectedChannelList.Select(channel => {
                            channel = favChannelList.Find(chnl => { return chnl.mChannelID != null; });
                            favChannelList.Remove(channel);
                            if (channel != null)
                            {
                                channel.mIsAudioOn = false;
                            }
                            return channel;
                        }).ToList();

                        mApplication.mFavouriteViewId = favModel.mFavouriteId;
                        mApplication.mFavouriteViewName = favModel.mFavouriteName;

                        mApplication.deselectDeviceListForFavourite();
                        if (twoWayCommModel != null)
                        {
                            // The two-way mode is restored only on channels whose exact type is
                            // MxChannelDBModel. In device mode it goes to every selected channel
                            // of that device; in channel mode it goes only to the channel matching
                            // both device and channel id.
                            mApplication.mSelectedChannelList.FindAll(channelDBModel =>
                            {
                                if (channelDBModel != null && channelDBModel.GetType() == typeof(MxChannelDBModel) && twoWayCommModel != null)
                                {
                                    if (twoWayCommModel.mCommMode == MxTwoWayCommMode_e.TWO_WAY_DEVICE_MODE)
                                    {
                                        if (channelDBModel.mDeviceUUID.Equals(twoWayCommModel.mDeviceModel.mDeviceUUID))
                                        {
                                            channelDBModel.mTwoWayMode = MxTwoWayCommMode_e.TWO_WAY_DEVICE_MODE;
                                        }
                                    }
                                    else if (twoWayCommModel.mCommMode == MxTwoWayCommMode_e.TWO_WAY_CHANNEL_MODE && channelDBModel.mDeviceUUID.Equals(twoWayCommModel.mDeviceModel.mDeviceUUID) && channelDBModel.mChannelID.Equals(twoWayCommModel.mChannelModel.mChannelID))
                                    {
                                        channelDBModel.mTwoWayMode = MxTwoWayCommMode_e.TWO_WAY_CHANNEL_MODE;
                                    }
                                }
                                return true;
                            });
                        }

                        mApplication.setCurrentViewMode(MxConstants.ViewMode_e.ViewMode_MYVIEW);

                        // Every live player is switched to watermark status as part of the view
                        // change.
                        foreach (MxLivePlayer video in mApplication.mListLivePlayer)
                        {
                            ((IMxVideoPlayer)video).setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_WATER_MARK);
                        }
                    }
                }
                mApplication.mHasCameraStarted = true;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Restores the no-favourite state: MAX_CHANNEL_SUPPORTED empty slots, an empty view id and
        /// name, and live view mode.
        /// </summary>
        private void stopLiveStreamOfFavouriteView(MxFavouriteDBModel favModel)
        {
            try
            {
                mApplication.mSelectedChannelList.Clear();
                mApplication.mSelectedChannelList.AddRange(Enumerable.Repeat<MxChannelDBModel>(null, MxConstants.MAX_CHANNEL_SUPPORTED));
                mApplication.mFavouriteViewId = string.Empty;
                mApplication.mFavouriteViewName = string.Empty;
                mApplication.setCurrentViewMode(MxConstants.ViewMode_e.ViewMode_LIVE);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Base cleanup runs first, then the cached list is cleared and dropped, so a later call
        /// without reload returns null.
        /// </summary>
        public override void dispose()
        {
            try
            {
                base.dispose();
                if (mFavouritesList != null)
                {
                    mFavouritesList.Clear();
                    mFavouritesList = null;
                }
     
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
