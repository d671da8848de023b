/*
 * Saves favourite groups of channels through the shared database helper, inserting new ones and
 * updating edited ones. When the edited favourite is the one currently on view, the application's
 * selected channel slots are refilled from its updated channel list. Both methods log any
 * exception and return the helper's result, or false if the helper call itself threw.
 */
using DorriTor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeldaLor
{
    public class MxAddToFavouriteAdapter : MxBaseAdapter
    {
        public static readonly string TITLE = "Favourite";
        public MxAddToFavouriteAdapter(MxApplication _app) : base(_app)
        {

        }

        ~MxAddToFavouriteAdapter()
        {
            dispose();
        }

        public Boolean editFavourite(MxFavouriteDBModel favouriteModel)
        {
            Boolean result = false;
            try
            {

                result = MxSightDBHelper.sharedInstance.updateFavouritesConfiguration(favouriteModel);
                if (mApplication.mFavouriteViewId == favouriteModel.mFavouriteId)
                {
                    // update selected channel list
                    var remainingChannels = favouriteModel.mChannelList.ToList();
                    // Each slot, in order, takes the first remaining channel with a non-null id,
                    // which is then removed, so the slot count stays the same and leftover slots
                    // get null. ToList forces this to run in slot order. Example: three slots and
                    // channels [a, b] give [a, b, null].
                    mApplication.mSelectedChannelList = mApplication.mSelectedChannelList.Select(channel => {
                        channel = remainingChannels.Find(chnl => { return chnl.mChannelID != null; });
                        remainingChannels.Remove(channel);
                        return channel;
                    }).ToList();

                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return result;
        }


        public Boolean addFavourite(MxFavouriteDBModel favouriteModel)
        {
            Boolean result = false;
            try
            {

                result = MxSightDBHelper.sharedInstance.insertFavouritesConfiguration(favouriteModel);

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return result;
        }
        public override void dispose()
        {
            base.dispose();
        }
    }
}
