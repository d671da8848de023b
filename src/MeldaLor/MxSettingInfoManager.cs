/*
 * Keeps the single in-memory settings model, loaded from the database through
 * MxSightDBHelper.sharedInstance; if none is stored, a new default model is created and saved.
 * Each setter changes one field on the model and then saves the whole model on a background task.
 * The application is held weakly, and saving happens only while it is still alive. Setters reach
 * the save through the model's own mSettingInfoManager back-reference, which loading sets to this
 * manager.
 */
using System;
using System.Threading.Tasks;
using MatrixExtensions_New;

namespace MeldaLor
{
    public class MxSettingInfoManager
    {
        /// <summary>
        /// Weak so that the manager does not keep the application alive.
        /// </summary>
        private WeakReference _application;
        public MxApplication mApplication
        {
            get
            {
                if (this._application != null)
                {
                    return this._application.Target as MxApplication;
                }
                return null;
            }
            set
            {
                this._application = new WeakReference(value);
            }
        }

        /// <summary>
        /// Null if loading threw, in which case every setter throws, logs the exception and saves
        /// nothing.
        /// </summary>
        public MxSettingInfoDBModal mSettingInfoModal;

        public MxSettingInfoManager(MxApplication application)
        {
            try
            {
                this.mApplication = application;
                this.refreshSettingModal();
            }
            catch (Exception ex)
            {

                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// The finalizer only drops the model reference; it saves nothing.
        /// </summary>
        ~MxSettingInfoManager()
        {
            this.mSettingInfoModal = null;
        }

        /// <summary>
        /// Fire-and-forget: the task's result is ignored. The lambda reads mSettingInfoModal when
        /// the task runs, not when this is called. Two quick calls can run at the same time, in
        /// either order.
        /// </summary>
        public void saveSettingsInDatabase()
        {
            try
            {
                if (this.mApplication.IsNotNull())
                {
                    Task.Run(() =>
                    {
                        return MxSightDBHelper.sharedInstance.saveSettingInformation(this.mSettingInfoModal);
                    });
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void refreshSettingModal()
        {
            try
            {
                // Replaces the model object, so code still holding the previous model no longer
                // sees updates made through this manager.
                this.mSettingInfoModal = this.getUserSavedSettingsFromDatabase();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// A loaded model gets its back-reference set to this manager so that the setters can save
        /// it. A missing model is created and saved synchronously, so the next load finds it.
        /// Returns null if the database access threw.
        /// </summary>
        private MxSettingInfoDBModal getUserSavedSettingsFromDatabase()
        {
            MxSettingInfoDBModal tModal = null;
            try
            {
                tModal = MxSightDBHelper.sharedInstance.getSettingInfoDBModel();
                if (tModal != null)
                {
                    tModal.mSettingInfoManager = this;
                }
                else
                {
                    tModal = new MxSettingInfoDBModal(this);
                    MxSightDBHelper.sharedInstance.saveSettingInformation(tModal);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return tModal;
        }

        /// <summary>
        /// The value is changed in memory even when the back-reference is null, in which case
        /// nothing is saved.
        /// </summary>
        public void setDefaultView(Default_View defaultView)
        {
            try
            {
                this.mSettingInfoModal.mDefaultview = defaultView;
                if (this.mSettingInfoModal.mSettingInfoManager.IsNotNull())
                {
                    this.mSettingInfoModal.mSettingInfoManager.saveSettingsInDatabase();
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void setDefaultPageLayout(MxPageMode defaultPagemode)
        {

            try
            {
                this.mSettingInfoModal.mDefaultMode = defaultPagemode;
                // Unlike the other setters, this has no null check: a null back-reference throws
                // after the field has been set, the exception is logged, and the change stays
                // unsaved.
                this.mSettingInfoModal.mSettingInfoManager.saveSettingsInDatabase();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void shouldCaptionWindowEnable(bool isEnable)
        {
            try
            {
                this.mSettingInfoModal.mIsCaptionWindowEnable = isEnable;
                if (this.mSettingInfoModal.mSettingInfoManager.IsNotNull())
                {
                    this.mSettingInfoModal.mSettingInfoManager.saveSettingsInDatabase();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Stores an index into the application's sequence options, not a number of seconds;
        /// MxGeneralSettingsAdapter does the conversion, and an index of -1 is saved as is.
        /// </summary>
        public void setSequenceTimeInterval(int selectedIndex)
        {
            try
            {
                this.mSettingInfoModal.mPreferredSequenceTimeIntervalIndex = selectedIndex;
                if (this.mSettingInfoModal.mSettingInfoManager.IsNotNull())
                {
                    this.mSettingInfoModal.mSettingInfoManager.saveSettingsInDatabase();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

    }
}
