/*
 * Event receive and event search results each arrive as an error code plus a list of event models.
 */
using STUN;
using System.Collections.Generic;

namespace MeldaLor
{
    public interface IMxReceiveEventsTaskListner
    {
        void onReceiveEvents(int errorCode, List<MxEventsDBModel> eventsList);
    }

    public interface IMxSearchEventsTaskListener
    {
        void onEventsSearchResult(int errorCode, List<MxEventsDBModel> eventsList);
    }
}
