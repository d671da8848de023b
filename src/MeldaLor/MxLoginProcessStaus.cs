/*
 * Holds one step reported during login: which LOGIN_PROCESS_STATUS was reached, whether that step
 * succeeded, and whether it was flagged as a response.
 */
using System;
using System.Reflection;
namespace MeldaLor
{
    public class MxLoginProcessStaus
    {
        #region - Public Variables -
        public LOGIN_PROCESS_STATUS mStatus { get; set; }//Process
        public bool mIsSuccess { get; set; }// status
        public bool mIsResponse { get; set; }
        #endregion


        #region - Constructors -
        /// <summary>
        /// Given only a status, the object records a successful step that is not a response; pass
        /// isSuccess as false to report the step failing.
        /// </summary>
        public MxLoginProcessStaus(LOGIN_PROCESS_STATUS status, bool isSuccess = true, bool isResponse = false)
        {
            try
            {
                mStatus = status;
                mIsSuccess = isSuccess;
                mIsResponse = isResponse;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, MethodBase.GetCurrentMethod().DeclaringType + " - " + MethodBase.GetCurrentMethod().Name + ", " + ex.Message);
            }
        }
        #endregion
    }
}
