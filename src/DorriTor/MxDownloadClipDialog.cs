/*
 * Runs a full-screen dialog where the user names a clip, starts and stops its download through the
 * playback adapter, and then shares the result. A status field moves from OFF to DOWNLOADING when
 * save is pressed with a non-blank name. It returns to OFF when the user stops the download or
 * downloadFailed runs, and moves to COMPLETED when downloadCompleted runs; the save button's icon
 * and action follow that field. downloadCompleted copies each finished file into the device's
 * Movies collection and gathers the resulting URIs for the share action. Short status messages
 * appear under the name field and a five-second timer hides them again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.Content;
using Google.Android.Material.ProgressIndicator;
using Java.IO;
using static MeldaLor.MxConstants;
using File = Java.IO.File;

namespace DorriTor
{
    /// <summary>
    /// Acts as the click listener for its own cancel and save buttons.
    /// </summary>
    public class MxDownloadClipDialog : MxBaseDialogFragment, View.IOnClickListener, IMxPopupControl
    {
        private Dialog mDialog;
        private EditText mClipNameText;

        private LinearProgressIndicator mLinearProgress;
        private ImageView mCancelBtn;
        private ImageView mDownloadBtn;
        /// <summary>
        /// Text placed in the name field when the dialog is built, so it must be set before the
        /// dialog is created; afterwards setClipName changes the field directly.
        /// </summary>
        public string mClipName;
        /// <summary>
        /// Current download state; decides what the save button does and whether the cancel button
        /// asks for confirmation first.
        /// </summary>
        private MxClipDownloadStatus mClipStatus;
        /// <summary>
        /// Adapter that receives every start, stop and termination call; it stays null when the
        /// instance comes from the JNI constructor.
        /// </summary>
        private MeldaLor.MxPlayBackMainAdapter mRPBAdapter;
        private MxPopupControlView alertPopup;
        /// <summary>
        /// URI of the clip most recently saved by downloadCompleted.
        /// </summary>
        private Android.Net.Uri mUriSavedVideo;
        /// <summary>
        /// Every URI saved by downloadCompleted, passed as the stream list of the share intent;
        /// recreated empty each time the dialog is built.
        /// </summary>
        private IList<IParcelable> mUriList;
        private TextView mClipStatusMsg;

        /// <summary>
        /// Hides the status message; at most one exists at a time because it is replaced whenever a
        /// message is shown.
        /// </summary>
        private System.Timers.Timer mClipStatusMsgTimer;
        /// <summary>
        /// Milliseconds a status message stays visible.
        /// </summary>
        private const int CLIP_MSG_WAIT_TIME = 5000;

        /// <summary>
        /// Used by the Xamarin runtime to wrap an existing Java object; no adapter is set on this
        /// path.
        /// </summary>
        public MxDownloadClipDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public MxDownloadClipDialog(MeldaLor.MxPlayBackMainAdapter rpbAdapter) : base()
        {
            mRPBAdapter = rpbAdapter;
        }

        /// <summary>
        /// Builds an untitled full-screen dialog with a transparent window so only the layout's own
        /// background shows, wires both buttons, and resets the state to OFF with an empty URI
        /// list. If any step throws, the exception is logged and the base dialog is returned
        /// instead.
        /// </summary>
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            try
            {

                mDialog = new Dialog(Activity);
                mDialog.Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
                mDialog.Window.RequestFeature(WindowFeatures.NoTitle);
                mDialog.SetContentView(Resource.Layout.mx_layout_download_clip);
                mDialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
                // Cancelable, so the back key also closes the dialog and runs OnCancel without
                // passing through stopClipDownload.
                mDialog.SetCancelable(true);
                mClipNameText = mDialog.FindViewById<EditText>(Resource.Id.clipNameEdit) as EditText;
                mClipNameText.Text = mClipName;
                // Puts the cursor after the seeded name so typing appends to it.
                mClipNameText.SetSelection(mClipNameText.Text.Length);
                mLinearProgress = mDialog.FindViewById<LinearProgressIndicator>(Resource.Id.linearProgressIndicator);
                mCancelBtn = mDialog.FindViewById<ImageView>(Resource.Id.cancelBtn);
                mDownloadBtn = mDialog.FindViewById<ImageView>(Resource.Id.saveBtn);
                mClipStatusMsg = mDialog.FindViewById<TextView>(Resource.Id.txtClipMsg);
                // The message line stays hidden until showClipStatusMsg is called.
                mClipStatusMsg.Visibility = ViewStates.Gone;

                mCancelBtn.SetOnClickListener(this);
                mDownloadBtn.SetOnClickListener(this);
                mClipStatus = MeldaLor.MxConstants.MxClipDownloadStatus.OFF;
                mDownloadBtn.SetImageResource(Resource.Drawable.mx_download);
                mClipNameText.Enabled = true;
                hideKeyboard();
                mUriList = new List<IParcelable>();
                
                return mDialog;

            }
            catch (Exception exception)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message));
                return base.OnCreateDialog(savedInstanceState);
            }
        }

        /// <summary>
        /// Runs whenever the dialog is canceled, including from stopClipDownload and the back key;
        /// tells the adapter to end its download manager and detaches any popup view still attached
        /// to a parent.
        /// </summary>
        public override void OnCancel(IDialogInterface dialog)
        {
            try
            {
                mRPBAdapter.terminateClipDownloadManager();

                if (alertPopup != null) 
                {
	                ViewGroup viewParent = (ViewGroup)alertPopup.Parent;
	                if (viewParent != null)
	                {
	                    viewParent.RemoveView(alertPopup);
	                }
	                alertPopup = null;
                }
            }
            catch (Exception exception)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message));
            }
        }

        /// <summary>
        /// Only while a download is running is the adapter told to stop its stream task; the
        /// matching resume call is in applicationIsComingToForeground. In every state the keyboard
        /// is hidden.
        /// </summary>
        public void applicationIsGoingToBackground()
        {
            try
            {
                if (mClipStatus == MeldaLor.MxConstants.MxClipDownloadStatus.DOWNLOADING)
                {
                    mRPBAdapter.stopRPBStreamTaskOnInterruption();
                }
				hideKeyboard();

			}
			catch (Exception exception)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message));
            }
        }

        /// <summary>
        /// Counterpart of applicationIsGoingToBackground: the adapter rebuilds the clip only if the
        /// state is still DOWNLOADING when the app returns.
        /// </summary>
        public void applicationIsComingToForeground()
        {
            try
            {
                if (mClipStatus == MeldaLor.MxConstants.MxClipDownloadStatus.DOWNLOADING)
                {
                    mRPBAdapter.createClipOnAppResumeAfterInterruption();
                }
                hideKeyboard();
            }
            catch (Exception exception)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message));
            }
        }

        public void OnClick(View v)
        {
            try
            {
                switch (v.Id)
                {
                    case (Resource.Id.cancelBtn):
                        {
                            // While downloading, closing needs confirmation: No leaves everything
                            // running and Yes stops and closes. In any other state the dialog
                            // stops and closes at once.
                            if(mClipStatus == MxClipDownloadStatus.DOWNLOADING)
                            {
                                AlertDialog.Builder alert = new AlertDialog.Builder(Context);
                                alert.SetMessage("Clip Downloading will get stopped. Do you want to continue?");
                                alert.SetNegativeButton("No", (senderAlert, args) =>
                                {
                                    return;
                                });
                                alert.SetPositiveButton("Yes", (senderAlert, args) =>
                                {
                                    stopClipDownload();
                                });
                                Android.App.Dialog dialog = alert.Create();
                                dialog.Show();
                            }
                            else
                            {
                                stopClipDownload();
                            }
                        }
                        break;
                    case (Resource.Id.saveBtn):
                        {
                            // The save button depends on the state: OFF starts a download,
                            // DOWNLOADING stops it but keeps the dialog open, and COMPLETED shares
                            // the saved files.
                            if (mClipStatus == MxClipDownloadStatus.OFF)
                            {
                                // A name of only spaces counts as empty, e.g. three spaces trim to
                                // length 0 and show the error message instead of starting.
                                if(mClipNameText.Text.Trim().Length == 0)
                                {
                                    showClipStatusMsg(false, "Enter Clip Name");
                                }
                                else
                                {
                                    MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.DEBUG, "Clip Dialog Start");
                                    // The name field is locked and the progress bar shown for the
                                    // whole download; the text is passed on as typed, without
                                    // trimming.
                                    mClipStatus = MeldaLor.MxConstants.MxClipDownloadStatus.DOWNLOADING;
                                    mDownloadBtn.SetImageResource(Resource.Drawable.mx_img_download_stop);
                                    mClipNameText.Enabled = false;
                                    mLinearProgress.Visibility = ViewStates.Visible;

                                    mRPBAdapter.startClipDownload(mClipNameText.Text);
                                }
                            }
                            else if (mClipStatus == MxClipDownloadStatus.DOWNLOADING)
                            {
                                mClipStatus = MeldaLor.MxConstants.MxClipDownloadStatus.OFF;
                                mDownloadBtn.SetImageResource(Resource.Drawable.mx_download);
                                mClipNameText.Enabled = true;
                                mLinearProgress.Visibility = ViewStates.Invisible;
                                // Passes false, whereas the close path in stopClipDownload passes
                                // true; the dialog stays open so the user can start again.
                                mRPBAdapter.stopClipDownload(false);
                            }else if(mClipStatus == MxClipDownloadStatus.COMPLETED){

                                Intent sendIntent = new Intent(Intent.ActionSendMultiple);
                                sendIntent.SetType("video/*");
                                sendIntent.SetFlags(ActivityFlags.MultipleTask);
                                sendIntent.PutParcelableArrayListExtra(Intent.ExtraStream, (IList<IParcelable>) mUriList);
                                
                                Intent shareIntent = Intent.CreateChooser(sendIntent, "Share Clip");
                                shareIntent.SetFlags(ActivityFlags.MultipleTask);

                                SightApplication.ecmsApp.getCurrentActivity().StartActivityForResult(shareIntent, 8888);
                            }

                            // Runs after every save-button action, whichever branch was taken.
                            hideKeyboard();
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message));
            }
        }

        /// <summary>
        /// Shared close path for the cancel button, its Yes answer and alert index 0: the state
        /// goes to OFF, the adapter is stopped with true, and Cancel then triggers OnCancel.
        /// </summary>
        private void stopClipDownload()
        {
            try
            {
                mClipStatus = MeldaLor.MxConstants.MxClipDownloadStatus.OFF;
                mRPBAdapter.stopClipDownload(true);
                mDialog.Cancel();
            }
            catch (Exception exception)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message));
            }
        }

        /// <summary>
        /// Uses the name field's window token, so OnCreateDialog must have run first; any failure
        /// is only logged.
        /// </summary>
        public void hideKeyboard()
        {
            try
            {
                var inputManger = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
                inputManger.HideSoftInputFromWindow(mClipNameText.WindowToken, 0);
            }
            catch (Exception exception)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message));
            }
        }

        /// <summary>
        /// Posts the text and colour change to the main thread so callers on any thread can use it,
        /// then restarts the hide timer. Success shows white text; failure uses the hex colour
        /// below.
        /// </summary>
        private void showClipStatusMsg(bool success, string msg)
        {
            try
            {
                MeldaLor.MxUtils.runOnMainUIThread(() =>
                {
                    mClipStatusMsg.Visibility = ViewStates.Visible;
                    mClipStatusMsg.Text = msg;

                    if(success)
                    {
                        mClipStatusMsg.SetTextColor(Color.White);

                    }else
                    {
                        mClipStatusMsg.SetTextColor(Color.ParseColor("#cc6666"));
                    }
                },
                false);

                startClipMsgTimer(true);
            }catch (Exception exception){
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message));
            }
        }

        /// <summary>
        /// With start true, it first tears down any existing timer through the false branch. For
        /// example, a message at 0 s and another at 3 s keep the text visible until about 8 s. With
        /// start false, it stops, unhooks and disposes the timer and clears the field.
        /// </summary>
        private void startClipMsgTimer(Boolean start)
        {
            try
            {
                if (start)
                {
                    startClipMsgTimer(false);
                    mClipStatusMsgTimer = new System.Timers.Timer(CLIP_MSG_WAIT_TIME);
                    // The timer would repeat every 5 s by default; the Elapsed handler disposes it
                    // after the first tick, which makes it one-shot.
                    mClipStatusMsgTimer.Enabled = true;
                    mClipStatusMsgTimer.Elapsed += connetionDetailsTimer_Elapsed;
                    mClipStatusMsgTimer.Start();
                }
                else if (mClipStatusMsgTimer != null)
                {
                    mClipStatusMsgTimer.Stop();
                    mClipStatusMsgTimer.Enabled = false;
                    mClipStatusMsgTimer.Elapsed -= connetionDetailsTimer_Elapsed;
                    mClipStatusMsgTimer.Close();
                    mClipStatusMsgTimer.Dispose();
                    mClipStatusMsgTimer = null;
                }
            }
            catch (System.Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so hiding the message goes through the main-thread helper
        /// before the timer is torn down.
        /// </summary>
        private void connetionDetailsTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.DEBUG, "Clip Msg Timer Elapsed");
                MeldaLor.MxUtils.runOnMainUIThread(() =>
                {
                    mClipStatusMsg.Visibility = ViewStates.Gone;
                }, false);
                startClipMsgTimer(false);
            }
            catch (System.Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Replaces the field's text with the name after the validation helper removes special
        /// characters; it needs OnCreateDialog to have found the field.
        /// </summary>
        public void setClipName(string clipText){
            mClipNameText.Text = MeldaLor.MxValidation.RemoveSpecialCharacters(clipText);
        }

        /// <summary>
        /// Switches the UI to the COMPLETED share state, then copies each clip's output file into
        /// the shared Movies location and appends the resulting URI to mUriList. The copy method
        /// depends on the OS version, checked for each clip.
        /// </summary>
        public void downloadCompleted(List<MeldaLor.MxClipDetailModel> filePaths){
            try
            {
                showClipStatusMsg(true, "Clip downloaded");
                mClipStatus = MeldaLor.MxConstants.MxClipDownloadStatus.COMPLETED;
                mDownloadBtn.SetImageResource(Resource.Drawable.mx_img_share);
                mLinearProgress.Visibility = ViewStates.Invisible;


                // One ContentValues object serves every clip; after each copy it is cleared and
                // filled again.
                ContentValues values = new ContentValues();
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.DEBUG, "OS Version : " + Android.OS.Build.VERSION.SdkInt.ToString());
                foreach (MeldaLor.MxClipDetailModel model in filePaths){
                    // Android Q and later: insert a MediaStore video entry under the Movies
                    // relative path, write the bytes through the returned URI, then set IsPending
                    // to 0.
                    if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Q)
                    {

                        values.Put(MediaStore.MediaColumns.Title, model.mClipName);
                        values.Put(MediaStore.MediaColumns.DisplayName, model.mClipName);
                        values.Put(MediaStore.MediaColumns.DateAdded, DateTime.Now.ToString());
                        values.Put(MediaStore.MediaColumns.RelativePath, Android.OS.Environment.DirectoryMovies);
                        // Codec type 1 is saved as AVI and any other value as MP4; the older
                        // branch uses the same rule for the file extension.
                        if(model.mVideoCodecType == 1){
                            values.Put(MediaStore.MediaColumns.MimeType, "video/avi");
                        }else{
                            values.Put(MediaStore.MediaColumns.MimeType, "video/mp4");
                        }

                        // The insert returns the content URI that the copy below opens for
                        // writing.
                        mUriSavedVideo = Activity.ContentResolver.Insert(MediaStore.Video.Media.ExternalContentUri, values);
                        try
                        {
                            // Get Reference to OutputStream by Which we can write in media DB
                            ParcelFileDescriptor pfd = Activity.ContentResolver.OpenFileDescriptor(mUriSavedVideo, "w");
                            FileOutputStream fos = new FileOutputStream(pfd.FileDescriptor);
                            FileInputStream fis = new FileInputStream(model.mClipOutputPath);

                            // Copies in 8 KB chunks until Read returns 0 or less, e.g. a
                            // 20000-byte file is written as 8192, 8192 and 3616 bytes.
                            byte[] buffer = new byte[8 * 1024];
                            int len;
                            while ((len = fis.Read(buffer)) > 0){
                                try
                                {
                                    fos.Write(buffer, 0, len);
                                }
                                catch (IOException e)
                                {
                                    // A failed write closes all three handles, deletes the partly
                                    // written MediaStore entry, reports failure with termination
                                    // requested and returns. Later clips in the list are not
                                    // saved, and URIs already added stay in mUriList.
                                    MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
                                    fos.Close();
                                    fis.Close();
                                    pfd.Close();

                                    Activity.ContentResolver.Delete(mUriSavedVideo, null, null);
                                    downloadFailed(MeldaLor.MxErrorCodeHelper.getSharedInstance().getErrorMsg(MeldaLor.MxConstants.ERROR_CLIP_DOWNLOAD_FAIL.ToString()), true);
                                    MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.DEBUG, "Video Saved to gallery error");
                                    return;
                                }
                            }

                            fos.Close();
                            fis.Close();
                            pfd.Close();

                        }catch (System.Exception e){
                            // Other failures, such as opening the descriptor or the source file,
                            // are only logged; the IsPending update below still runs and the URI
                            // is still added.
                            MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
                        }

                        values.Clear();
                        // Clearing first means the update writes only IsPending; 0 marks the entry
                        // as no longer pending, so other apps can see it.
                        values.Put(MediaStore.MediaColumns.IsPending, 0);

                        Activity.ContentResolver.Update(mUriSavedVideo, values, null, null);
                        mUriList.Add(mUriSavedVideo);
                    }
                    else
                    {
                        try
                        {
                            // Before Android Q: copy the file straight into the public Movies
                            // directory, named after the clip plus the extension.
                            File fileForSave = new File(model.mClipOutputPath);
                            File downloadsDir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryMovies);
                            File savedVideo;
                            if (model.mVideoCodecType == 1){
                                savedVideo = new File(downloadsDir, model.mClipName + ".avi");
                            }else{
                                savedVideo = new File(downloadsDir, model.mClipName + ".mp4");
                            }

                            // Creates the Movies directory if it is missing, before the output
                            // stream opens a file in it.
                            downloadsDir.Mkdirs();

                            Java.IO.InputStream input = new FileInputStream(fileForSave);
                            Java.IO.OutputStream output = new FileOutputStream(savedVideo);
                            
                            byte[] buffer = new byte[8 * 1024];
                            int len;
                            
                            while ((len = input.Read(buffer)) > 0)
                            {
                                try
                                {
                                    output.Write(buffer, 0, len);
                                }
                                catch (IOException e)
                                {
                                    // A failed write closes both streams, deletes the partial
                                    // file, reports failure with termination and returns without
                                    // saving the remaining clips.
                                    MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
                                    input.Close();
                                    output.Close();
                                    savedVideo.Delete();

                                    downloadFailed(MeldaLor.MxErrorCodeHelper.getSharedInstance().getErrorMsg(MeldaLor.MxConstants.ERROR_CLIP_DOWNLOAD_FAIL.ToString()), true);

                                    MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.DEBUG, "Video Saved to gallery error");
                                    return;
                                }
                            }

                            input.Close();
                            output.Close();

                            // Asks the media scanner to index the new file so it appears in
                            // gallery apps.
                            Android.Media.MediaScannerConnection.ScanFile(Activity.ApplicationContext, new string[] { savedVideo.ToString() }, null, null);

                            // Below Android N a plain file URI is used. From N on, file URIs
                            // cannot be shared with other apps, so FileProvider builds the URI
                            // with the package name plus .provider as authority.
                            if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.N)
                            {
                                mUriSavedVideo = Android.Net.Uri.FromFile(savedVideo);
                            }
                            else
                            {
                                mUriSavedVideo = FileProvider.GetUriForFile(Activity.ApplicationContext,
                                    Activity.ApplicationContext.PackageName + ".provider",
                                    savedVideo);
                            }
                            mUriList.Add(mUriSavedVideo);
                            
                        }
                        catch (System.Exception e)
                        {
                            // Any failure in this branch is logged and the clip is skipped without
                            // a URI.
                            MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
                        }
                    }
                }
            }
            catch (Exception exception){
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message));
            }
        }

        /// <summary>
        /// Reports a failed or aborted download: UI changes run on the main thread, the state
        /// returns to OFF so save starts a new download, and the adapter is stopped with
        /// shouldTerminate, which defaults to false.
        /// </summary>
        public void downloadFailed(string errorMsg, bool shouldTerminate = false)
        {
            try
            {
                MeldaLor.MxUtils.runOnMainUIThread(() =>
                {
                    showClipStatusMsg(false, errorMsg);
                    mLinearProgress.Visibility = ViewStates.Invisible;
                    mDownloadBtn.SetImageResource(Resource.Drawable.mx_download);
                    mClipNameText.Enabled = true;
                }, false);

                // The state is set on the calling thread, outside the posted UI block.
                mClipStatus = MeldaLor.MxConstants.MxClipDownloadStatus.OFF;

                mRPBAdapter.stopClipDownload(shouldTerminate);
			} catch (Exception exception){
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message));
            }
        }

        /// <summary>
        /// Index 0 stops the download and closes the dialog; every other index does nothing.
        /// </summary>
        public void mxAlertButtonPressedWithIndex(int index)
        {
            try
            {
                if(index == 0)
                {
                    stopClipDownload();
                }
            }
            catch (Exception exception)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message));
            }
        }
    }
}
