/*
 * Holds one favourite as a database model deriving from MxBaseDBClass: an id, a display name and
 * the channels it groups.
 */
using System;
using System.Collections.Generic;

namespace MeldaLor
{
    public class MxFavouriteDBModel : MxBaseDBClass
    {
       
      
        public string mFavouriteId { get; set; }
        public string mFavouriteName { get; set; }
        public List<MxChannelDBModel> mChannelList { get; set; }

        public MxFavouriteDBModel()
        {
            try
            {
                // Every new instance gets a random GUID string as its id, so a fresh model is
                // distinct until mFavouriteId is overwritten.
                mFavouriteId = Guid.NewGuid().ToString();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
