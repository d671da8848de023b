/*
 * Relays Android call-state changes to subscribers of onCallStateChangedEvent, passing the
 * CallState as the sender, and logs each state.
 */
using Android.Telephony;
using Android.Runtime;
using System;
using MeldaLor;
using System.Reflection;

namespace DorriTor
{
    class MxPhoneStateListener : PhoneStateListener
    {
        public event EventHandler onCallStateChangedEvent;
        /// <summary>
        /// The JNI constructor the runtime uses to wrap an existing Java listener object.
        /// </summary>
        protected MxPhoneStateListener(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
	    {
	    }
        public MxPhoneStateListener ()
			: base ()
		{
		}
        public override void OnCallStateChanged (CallState state, string phoneNumber)
        {
            base.OnCallStateChanged (state, phoneNumber);
            try
            {
                // The state is passed as the sender and the event args are null. If raising the
                // event fails, including when nothing is subscribed, the catch below logs the
                // exception and the debug line is not written.
                onCallStateChangedEvent(state, null);
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1} {2}", GetType().Name, MxUtils.getCallerName("OnCallStateChanged"), state));
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }

        }
    }
}
