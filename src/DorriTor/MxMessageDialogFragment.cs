/*
 * Shows a progress dialog that the user cannot dismiss, with a message and an optional title taken
 * from the fragment's argument bundle. OnCreate copies the arguments into fields, and
 * OnCreateDialog then builds the dialog from those fields. Any exception while reading the
 * arguments is logged instead of thrown.
 */
using Android.OS;
using Android.App;
using MeldaLor;
using System.Reflection;

namespace DorriTor
{
    public class MxMessageDialogFragment : MxBaseDialogFragment
    {
        public static string ARG_MESSAGE_DIALOG_TITLE = "arg_msg_dialog_title";
        public static string ARG_MESSAGE_DIALOG_MSG = "arg_msg_dialog_msg";
        public static string ARG_HAS_DISPLAY_MESSAGE_DIALOG_TITLE = "arg_msg_displayTitle";

        private string m_msgDialogTitle;
        private string m_msgDialogMessage;
        private bool m_hasDisplayDialogTitle;

        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                var arguments = Arguments;

                if (arguments != null)
                {
                    m_msgDialogTitle = arguments.GetString(ARG_MESSAGE_DIALOG_TITLE);
                    m_msgDialogMessage = arguments.GetString(ARG_MESSAGE_DIALOG_MSG);
                    // GetBoolean returns false when the key is absent, so the title stays hidden
                    // unless the caller sets this flag.
                    m_hasDisplayDialogTitle = arguments.GetBoolean(ARG_HAS_DISPLAY_MESSAGE_DIALOG_TITLE);
                }
                // The dialog fragment cannot be dismissed by back press or an outside tap.
                Cancelable = false;
            }
            catch (System.Exception error)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, error.Message));
            }
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            string title = "";
            if (m_hasDisplayDialogTitle)
            {
                title = m_msgDialogTitle;
            }
            // The spinner is indeterminate (true) and the dialog itself is not cancelable (false).
            return ProgressDialog.Show(Activity, title, m_msgDialogMessage, true, false);
        }
    }
}
