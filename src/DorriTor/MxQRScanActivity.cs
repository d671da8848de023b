/*
 * Runs a QR scanning screen that accepts codes from two sources: live camera frames and an image
 * picked from the gallery. Camera frames arrive through OnPreview and go onto a queue whose
 * handler rotates each one and passes it to the barcode detector. A gallery image is read in
 * OnActivityResult and goes to the same detector. A detected string is handed to the QR adapter,
 * and its answer comes back through onQRScannedData, which either returns a "MacAddress" extra to
 * the caller or shows an error over the paused camera. The isFromPermission and isFromGallery
 * flags let OnResume keep a shown result instead of resetting the screen. MxImageView draws the
 * dimmed overlay with a clear scanning window whose border colour reports the outcome.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.Graphics;
using Android.Gms.Vision;
using Android.Gms.Vision.Barcodes;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using DeveloperGit;
using Com.Matrix.Camerapreview.FR;
using MeldaLor;
using MeldaLor.Adapter;
using System;
using System.IO;
using System.Reflection;
using static Com.Matrix.Camerapreview.FR.MxFRCameraPreview;

namespace DorriTor
{
    /// <summary>
    /// Declaring ScreenSize and Orientation changes means a rotation does not recreate the
    /// activity; OnConfigurationChanged runs instead and recomputes the frame.
    /// </summary>
    [Activity(Theme = "@style/Theme.Transparent", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MxQRScanActivity : MxBaseActivity, View.IOnClickListener, IMxCallback, IMxPermissionInfoDialog, IMxQRAdapterListener
    {
        private MxFRCameraPreview mCameraPreview;
        private RelativeLayout mMsgView;
        private TextView mMsgLbl;
        private MxImageView mImageOverlay;
        private TextView mHelpText;
        private Button mOkBtn;
        private ImageButton mHelpImageBtn;
        public ActionBar mActionBar;
        public TextView mRightActionTV;
        public ImageView mGalleyImage;
        /// <summary>
        /// Created with this activity as its listener, so parse results come back through
        /// onQRScannedData.
        /// </summary>
        private MxQRAdapter mQRAdapter;
        /// <summary>
        /// Holds camera frames between OnPreview, which enqueues them, and
        /// performExecution_DecodeQR, which decodes them. It is set to null in OnBackPressed.
        /// </summary>
        private MxQueueManager<MxCameraResultModel> mAddFRResultQueue;
        private BarcodeDetector mBarcodeDetector;
        private Vibrator mVibrator;
        /// <summary>
        /// Help text placed into mHelpText by resetData; the help button toggles whether it is
        /// visible.
        /// </summary>
        private const string mHelpMsg = "Step 1: Focus the camera in front of QR code.\r\n\r\nStep 2: Adjust the camera in such a way that the whole QR code fits inside the camera screen.\r\n\r\nStep 3: Once focused QR code will be read automatically.";

        private const string reqCameraPermission = "android.permission.CAMERA";
        /// <summary>
        /// Must match the camera case in userDeniedPermission, which picks its denial message by
        /// this code.
        /// </summary>
        private const int reqCodeForCameraPermission = 500;

        private const string reqReadStoragePermission = "android.permission.WRITE_EXTERNAL_STORAGE";
        /// <summary>
        /// Used for the gallery permission request below Android Q; userDeniedPermission matches
        /// this value.
        /// </summary>
        private const int reqCodeForReadStoragePermission = 123;

        /// <summary>
        /// Set when a permission result arrives, so the OnResume that follows skips resetData once
        /// and then clears the flag.
        /// </summary>
        private bool isFromPermission = false;
        /// <summary>
        /// Set when the gallery returns an image, so OnResume keeps the scan outcome on screen.
        /// updateQRScanningFrame clears it.
        /// </summary>
        private bool isFromGallery = false;
        /// <summary>
        /// Request code for the gallery pick; OnActivityResult only processes results carrying this
        /// code.
        /// </summary>
        private const int reqCodeFromGallery = 1;

        #region OVERRIDE_METHODS
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.QrScanLayout);
                prepareUI();
                // Canceled is the default result, so leaving by back press reports no scan;
                // onQRScannedData replaces it with Ok on success.
                SetResult(Result.Canceled);

                // Hides any soft keyboard left open by the calling screen, but only if some view
                // currently holds focus.
                using (InputMethodManager inputMethodManager = (InputMethodManager)GetSystemService(Context.InputMethodService))
                {
                    View CurrentFocusView = CurrentFocus;
                    if (CurrentFocusView != null)
                    {
                        inputMethodManager.HideSoftInputFromWindow(CurrentFocusView.WindowToken, HideSoftInputFlags.None);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        protected override void OnResume()
        {
            try
            {
                base.OnResume();
                // OnActivityResult and OnRequestPermissionsResult both run before this resume, so
                // their flags are already set here. Skipping the reset keeps a gallery result's
                // red or green frame and message visible.
                if (!isFromPermission && !isFromGallery)
                {
                    resetData();
                }
                isFromPermission = false;
                // Also clears isFromGallery, so the next ordinary resume resets the screen again.
                updateQRScanningFrame();
            }
            catch (Exception ex)
            {

            }
        }

        protected override void OnPause()
        {
            try
            {
                base.OnPause();
                // Stopping the preview while paused means no frames reach OnPreview until
                // resetData starts it again.
                pauseCamera();
            }
            catch (Exception ex)
            {

            }
        }

        public override void OnBackPressed()
        {
            MxUtils.runOnMainUIThread(() =>
            {
                try
                {
                    // The whole exit runs only while the queue still exists. Once it has been
                    // disposed and set to null, a further back press does nothing here.
                    if (mAddFRResultQueue != null)
                    {
                        // Detaching the handler before stopping the queue keeps any remaining
                        // frame from being decoded while the activity closes.
                        mAddFRResultQueue.performExecution -= performExecution_DecodeQR;
                        mAddFRResultQueue.stopExecution();
                        mAddFRResultQueue.Dispose();
                        mAddFRResultQueue = null;

                        // Unregisters this activity as the preview callback, so OnPreview stops
                        // receiving frames.
                        stopCamera();
                        base.OnBackPressed();
                    }
                }
                catch (Exception ex)
                {

                }
            }, false);
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                base.Dispose(disposing);
                GC.Collect();
            }
            catch (Exception ex)
            {

            }
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            try
            {
                base.OnConfigurationChanged(newConfig);
                // The display size changes on rotation, so the scanning window is recomputed
                // before the preview restarts.
                updateQRScanningFrame();
                mCameraPreview.StopCameraPreview();
                mCameraPreview.StartCameraPreview();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.ERROR, GetType().Name + " : " + MethodBase.GetCurrentMethod() + " - " + ex.Message);
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            try
            {
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                // Marks the next OnResume as following a permission dialog, so it does not reset
                // the screen.
                isFromPermission = true;
                // Stops at the first permission it recognises. A grant starts the camera or opens
                // the gallery; a denial ends the loop with no further action in this method.
                for (int i = 0; i < permissions.Length; i++)
                {
                    if (permissions[i] == reqCameraPermission)
                    {
                        if (grantResults[i] == Permission.Granted)
                        {
                            mCameraPreview.StartCameraPreview();
                        }
                        break;
                    }
                    else if (permissions[i] == reqReadStoragePermission)
                    {
                        if (grantResults[i] == Permission.Granted)
                        {
                            openPhotoGallery();
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            Bitmap myBitmap = null;
            byte[] imageBytes = null;
            try
            {
                base.OnActivityResult(requestCode, resultCode, data);
                // Any result other than Ok, such as the user backing out of the picker, leaves the
                // screen and the flags unchanged.
                if (((int)resultCode) == ((int)Result.Ok))
                {
                    // Set before checking the request code, so any Ok result makes the next
                    // OnResume skip resetData.
                    isFromGallery = true;
                    if (requestCode == reqCodeFromGallery)
                    {
                        Android.Net.Uri contentURI = data.Data;
                        string selectedImagePath = null;

                        string[] proj = { MediaStore.Images.ImageColumns.Data };

                        // Looks up the image's path through the MediaStore data column; the image
                        // itself is read through the content stream below.
                        using (ICursor cursor = this.ContentResolver.Query(contentURI, proj, null, null, null))
                        {
                            if (cursor != null)
                            {
                                int column_index = cursor.GetColumnIndexOrThrow(MediaStore.Images.ImageColumns.Data);
                                cursor.MoveToFirst();
                                selectedImagePath = cursor.GetString(column_index);
                            }
                        }
                        // Reads the picked image through the ContentResolver stream and copies all
                        // of its bytes into memory before decoding.
                        using (var streamReader = new StreamReader(this.ContentResolver.OpenInputStream(contentURI)))
                        {
                            using (var memoryStream = new MemoryStream())
                            {
                                streamReader.BaseStream.CopyTo(memoryStream);
                                imageBytes = memoryStream.ToArray();
                            }
                        }

                        if (imageBytes != null)
                        {
                            myBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                            // Passing true makes a picture with no QR code report "Invalid QR"
                            // instead of being silently ignored as camera frames are.
                            detectBarCode(myBitmap, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            finally
            {
                myBitmap = null;
            }
        }
        #endregion

        #region UI_METHODS
        private void prepareUI()
        {
            try
            {
                // The camera API type and output format below are set before RegisterCallback, so
                // frames reach OnPreview with these settings.
                mCameraPreview = FindViewById<MxFRCameraPreview>(Resource.Id.cameraPreview);
                mCameraPreview.CameraAPIType = 1;
                mCameraPreview.OutputImageFormat = -11;

                mHelpText = FindViewById<TextView>(Resource.Id.helpText);
                mMsgView = FindViewById<RelativeLayout>(Resource.Id.msgView);
                mMsgLbl = FindViewById<TextView>(Resource.Id.msgLbl);
                mOkBtn = FindViewById<Button>(Resource.Id.okButton);
                mHelpImageBtn = FindViewById<ImageButton>(Resource.Id.helpLbl);
                mImageOverlay = FindViewById<MxImageView>(Resource.Id.imageOverlay);
                mVibrator = ((Vibrator)GetSystemService(Context.VibratorService));

                mOkBtn.SetOnClickListener(this);
                mHelpImageBtn.SetOnClickListener(this);

                mCameraPreview.RegisterCallback(this);

                Title = "Verify QR Code";

                // The default title, home and up elements are hidden, and a custom view supplies
                // the title, back icon and gallery button instead.
                mActionBar = ActionBar;
                mActionBar.DisplayOptions = ActionBarDisplayOptions.ShowCustom;
                mActionBar.SetDisplayHomeAsUpEnabled(false);
                mActionBar.SetDisplayShowHomeEnabled(false);
                mActionBar.SetDisplayShowTitleEnabled(false);

                View view = ((LayoutInflater)GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.custom_actionBar_additional_layout, null);

                TextView title = view.FindViewById<TextView>(Resource.Id.realHome);
                title.Text = "Verify QR Code";
                view.FindViewById<LinearLayout>(Resource.Id.backIcon).SetOnClickListener(this);
                mRightActionTV = view.FindViewById<TextView>(Resource.Id.upDown);
                // The right-hand label of the shared action bar layout is hidden; only the gallery
                // button is shown here.
                mRightActionTV.Visibility = ViewStates.Gone;

                mGalleyImage = view.FindViewById<ImageView>(Resource.Id.btnGallery) as ImageView;
                mGalleyImage.Visibility = ViewStates.Visible;
                mGalleyImage.SetOnClickListener(this);

                mActionBar.CustomView = view;

                BarcodeDetector.Builder barcodeDetectorBuilder = new BarcodeDetector.Builder(ApplicationContext);
                // Limiting the detector to the QR format means other barcode types in a frame are
                // not reported.
                barcodeDetectorBuilder.SetBarcodeFormats(BarcodeFormat.QrCode);
                mBarcodeDetector = barcodeDetectorBuilder.Build();

                // LIFO ordering means the most recent frame is taken first. The handler is
                // attached before startExecution, so the first dequeued frame already has a
                // consumer.
                mAddFRResultQueue = new MxQueueManager<MeldaLor.MxCameraResultModel>(DeveloperGit.MxQueueManager_OpType.LIFO, true);
                mAddFRResultQueue.performExecution += performExecution_DecodeQR;
                mAddFRResultQueue.startExecution();

                mQRAdapter = new MxQRAdapter(this, SightApplication.mApplicationNew);

                isFromPermission = false;
                isFromGallery = false;

                // If the camera permission is missing, an info dialog is shown with code 500; the
                // grant later starts the preview in OnRequestPermissionsResult.
                if (!MxPermissionManager.hasPermission(this, reqCameraPermission))
                {
                    getPermissionManager().showPermissionInfoDialog(MxCommon.ALERT_CAMERA_PERMISSION_REQUIRED, reqCameraPermission, reqCodeForCameraPermission, this);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Places a square of 250 density-independent pixels, centred horizontally, with its centre
        /// 30 dp above the screen centre. For a 1080x1920 screen at density 2: x = 540 - 250 = 290,
        /// y = 960 - 310 = 650, x2 = 790, y2 = 1150. The frame's centre row is therefore 900
        /// against a screen centre of 960.
        /// </summary>
        private void updateQRScanningFrame()
        {
            try
            {
                Android.Views.Display display = WindowManager.DefaultDisplay;
                Android.Graphics.Point size = new Android.Graphics.Point();
                display.GetSize(size);
                int width = size.X;
                int height = size.Y;
                // The density comes from the system resources rather than this activity's
                // resources.
                int xCoOrdinate = (width / 2) - (int)(125 * Android.Content.Res.Resources.System.DisplayMetrics.Density);
                int yCoOrdinate = (height / 2) - (int)(155 * Android.Content.Res.Resources.System.DisplayMetrics.Density);
                int x2CoOrdinate = xCoOrdinate + (int)(250 * Android.Content.Res.Resources.System.DisplayMetrics.Density);
                int y2CoOrdinate = yCoOrdinate + (int)(250 * Android.Content.Res.Resources.System.DisplayMetrics.Density);
                // Only stores the coordinates; the new rectangle appears on the overlay's next
                // draw.
                mImageOverlay.setCoOrdinates(xCoOrdinate, yCoOrdinate, x2CoOrdinate, y2CoOrdinate);

                isFromGallery = false;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        #endregion

        #region QR_ACTION_METHODS

        /// <summary>
        /// Queue handler for one camera frame. It decodes the stored image bytes, rotates them by
        /// the frame's orientation, and runs QR detection. The photo-library flag is left false, so
        /// a frame without a QR code is dropped without any message.
        /// </summary>
        private void performExecution_DecodeQR(object queueObj)
        {
            try
            {
                MxCameraResultModel mxCameraResultModel = (MxCameraResultModel)queueObj;

                Bitmap bitmap = BitmapFactory.DecodeByteArray(mxCameraResultModel.mImageData, 0, mxCameraResultModel.mImageData.Length);
                var matrix = new Android.Graphics.Matrix();
                matrix.PostRotate((float)mxCameraResultModel.mOrientation);

                // Rotating by mOrientation puts the image upright before detection. For example,
                // an orientation of 90 turns a landscape frame into portrait. The final argument
                // turns on filtering during the transform.
                bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
                detectBarCode(bitmap);
                // The rotated bitmap is recycled as soon as detection has read it.
                bitmap.Recycle();
                bitmap = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        private void openPhotoGallery()
        {
            try
            {
                // Opens the system picker on external image content; the chosen image comes back
                // in OnActivityResult under reqCodeFromGallery.
                Intent galleryIntent = new Intent(Intent.ActionPick, MediaStore.Images.Media.ExternalContentUri);
                StartActivityForResult(galleryIntent, reqCodeFromGallery);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Only the first barcode the detector returns is used. If none is found, a gallery image
        /// reports an empty string, which onQRCodeDetected treats as invalid, while a camera frame
        /// reports nothing.
        /// </summary>
        private void detectBarCode(Bitmap bitmap, bool isFromPhotoLibrary = false)
        {
            try
            {
                Frame frame = new Frame.Builder().SetBitmap(bitmap).Build();
                SparseArray barcodes = mBarcodeDetector.Detect(frame);
                string qrData = "";
                if (barcodes.Size() != 0)
                {
                    qrData = ((Barcode)barcodes.ValueAt(0)).RawValue;
                    System.Console.WriteLine("QR data received: " + qrData);
                    onQRCodeDetected(qrData);
                }
                else if (isFromPhotoLibrary)
                {
                    // An empty string takes the same "Invalid QR" path as a code whose raw value
                    // is empty.
                    onQRCodeDetected(string.Empty);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Returns the screen to live scanning: it restarts the preview, sets the frame to white,
        /// and hides the message panel and help text. It is called from OnResume and from the OK
        /// button.
        /// </summary>
        private void resetData()
        {
            try
            {
                mCameraPreview.StartCameraPreview();
                mImageOverlay.SetColor(Android.Graphics.Color.White);
                mImageOverlay.Invalidate();
                mMsgView.Visibility = ViewStates.Invisible;
                mHelpText.Visibility = ViewStates.Invisible;
                mHelpText.Text = mHelpMsg;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Stops only the preview on the UI thread; the callback stays registered, so resetData can
        /// resume scanning.
        /// </summary>
        private void pauseCamera()
        {
            try
            {
                MxUtils.runOnMainUIThread(() =>
                {
                    mCameraPreview.StopCameraPreview();
                }, false);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Unlike pauseCamera, this removes the preview callback, which is only done when leaving
        /// through OnBackPressed.
        /// </summary>
        private void stopCamera()
        {
            try
            {
                MxUtils.runOnMainUIThread(() =>
                {
                    mCameraPreview.UnregisterCallback();
                }, false);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// The camera is paused first, so the outcome stays on screen until the user taps OK. A
        /// valid string turns the frame green and goes to the adapter, whose verdict arrives in
        /// onQRScannedData.
        /// </summary>
        private void onQRCodeDetected(string qrString)
        {
            try
            {
                pauseCamera();
                if (string.IsNullOrEmpty(qrString))
                {
                    MxUtils.runOnMainUIThread(() =>
                    {
                        notifyQRCaptureEvent(false);
                        showInvalidQRData("Invalid QR");
                    }, false);
                }
                else
                {
                    notifyQRCaptureEvent(true);
                    // Success or failure is decided later, in onQRScannedData; at this point the
                    // frame is green because a code was read, not because it was accepted.
                    mQRAdapter.parseQRData(qrString);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Shows the message panel with the given text. It stays visible until resetData hides it.
        /// </summary>
        private void showInvalidQRData(string errorMsg)
        {
            try
            {
                mMsgView.Visibility = ViewStates.Visible;
                mMsgLbl.Text = errorMsg;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Green means a code was read and red means it was rejected or missing. Both outcomes also
        /// vibrate for 300 units passed to MxCommon.startVibrate. Nothing is drawn or vibrated when
        /// mCameraPreview is null.
        /// </summary>
        private void notifyQRCaptureEvent(bool qrIsValid)
        {
            MxUtils.runOnMainUIThread(() =>
            {
                try
                {
                    if (mCameraPreview != null)
                    {
                        if(qrIsValid)
                        {
                            mImageOverlay.SetColor(Android.Graphics.Color.Green);
                        }
                        else
                        {
                            mImageOverlay.SetColor(Android.Graphics.Color.Red);
                        }
                        mImageOverlay.Invalidate();
                        MxCommon.startVibrate(mVibrator, 300);
                    }
                }
                catch (Exception ex)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
                }
            }, false);
        }

        #endregion

        #region DELEGATE_METHODS_IMPLEMENTED

        public void onDialogDismiss()
        {

        }

        /// <summary>
        /// Called with the request code given to showPermissionInfoDialog; codes other than 123 and
        /// 500 show nothing.
        /// </summary>
        public void userDeniedPermission(int requestCode)
        {
            switch (requestCode)
            {
                case reqCodeForReadStoragePermission:
                    {
                        showMessage("Gallery access denied", true);
                        break;
                    }
                case reqCodeForCameraPermission:
                    {
                        showMessage("Camera access denied", true);
                        break;
                    }
            }
        }

        public void OnClick(View v)
        {
            try
            {
                switch (v.Id)
                {
                    case Resource.Id.helpLbl:
                        {
                            if (mHelpText.Visibility != ViewStates.Visible)
                            {
                                mHelpText.Visibility = ViewStates.Visible;
                            }
                            else
                            {
                                mHelpText.Visibility = ViewStates.Invisible;
                            }
                            break;
                        }
                    case Resource.Id.btnGallery:
                        {
                            // From Android Q onward the picker opens without the storage
                            // permission check; below Q the permission is requested first, and a
                            // grant opens the picker from OnRequestPermissionsResult.
                            if (Build.VERSION.SdkInt < BuildVersionCodes.Q && !MxPermissionManager.hasPermission(this, reqReadStoragePermission))
                            {
                                getPermissionManager().showPermissionInfoDialog(MxCommon.ALERT_GALLERY_PERMISSION_REQUIRED, reqReadStoragePermission, reqCodeForReadStoragePermission, this);
                            }
                            else
                            {
                                openPhotoGallery();
                            }
                            break;
                        }
                    case Resource.Id.okButton:
                        {
                            // The OK button dismisses a shown result and resumes live scanning.
                            resetData();
                            break;
                        }
                    case Resource.Id.backIcon:
                        {
                            // Routes through OnBackPressed so the queue and camera are torn down
                            // the same way as with the hardware back key.
                            OnBackPressed();
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void OnPreview(byte[] imageData, int previewWidth, int previewHeight, int orientation, int imageFormat, bool isFaceDetected)
        {
            try
            {
                System.Console.WriteLine("Frame received");
                // Each preview frame is wrapped with its size, orientation and format so the queue
                // handler can rebuild and rotate it later.
                MeldaLor.MxCameraResultModel mxCameraResultModel = new MeldaLor.MxCameraResultModel(imageData, previewWidth, previewHeight, orientation, imageFormat, isFaceDetected);
                mAddFRResultQueue.enqueObj(mxCameraResultModel, -1);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void onQRScannedData(string macAddress, string errorMsg)
        {
            try
            {
                // An empty errorMsg means the adapter accepted the code. The activity then returns
                // Ok with the "MacAddress" extra and finishes; otherwise the frame turns red and
                // the error is shown.
                if (string.IsNullOrEmpty(errorMsg))
                {
                    Intent intent = new Intent();
                    intent.PutExtra("MacAddress", macAddress);
                    SetResult(Result.Ok, intent);
                    Finish();
                }
                else
                {
                    MxUtils.runOnMainUIThread(() =>
                    {
                        notifyQRCaptureEvent(false);
                        showInvalidQRData(errorMsg);
                    }, false);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        #endregion
    }

    /// <summary>
    /// Scanning overlay that dims the whole view, outlines the scan rectangle in the current
    /// colour, and leaves the inside of the rectangle clear. It also routes touches into a gesture
    /// detector.
    /// </summary>
    class MxImageView : ImageView, Android.Views.View.IOnTouchListener, Android.Views.GestureDetector.IOnGestureListener
    {
        Canvas temp;
        Bitmap bitmap;
        Android.Graphics.Color mColor = Android.Graphics.Color.White;
        GestureDetector mGestureDetector;

        private WeakReference mWeakObj;

        /// <summary>
        /// Held through a weak reference, so reading it returns null once the target has been
        /// collected. Assigning null is ignored and keeps any earlier reference.
        /// </summary>
        IMxImageView mListener
        {
            get
            {
                if (mWeakObj != null)
                {
                    return mWeakObj.Target as IMxImageView;
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    mWeakObj = new WeakReference(value);
                }
            }
        }
        float xCoOrdinate, yCoOrdinate, x2CoOrdinate, y2CoOrdinate;

        /// <summary>
        /// Constructor used by the Xamarin runtime to wrap an existing Java object. Like the other
        /// constructors, it calls init so touch handling is always attached.
        /// </summary>
        protected MxImageView(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            init();
        }

        /// <summary>
        /// Registers this view as its own touch listener and as the gesture listener, so raw
        /// touches reach OnTouch and then the gesture callbacks.
        /// </summary>
        void init()
        {
            SetOnTouchListener(this);
            mGestureDetector = new GestureDetector(this);
        }

        public MxImageView(Context context) : base(context)
        {
            init();
        }

        public MxImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            init();
        }

        public MxImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            init();
        }

        public MxImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            init();
        }

        /// <summary>
        /// Coordinates are in view pixels as computed by updateQRScanningFrame; OnDraw reads them
        /// on the next redraw.
        /// </summary>
        public void setCoOrdinates(float x, float y, float x2, float y2)
        {
            xCoOrdinate = x;
            yCoOrdinate = y;
            x2CoOrdinate = x2;
            y2CoOrdinate = y2;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            try
            {
                // An off-screen bitmap is needed because the Clear transfer mode must erase pixels
                // of this layer, not the camera image behind it. A new bitmap is made on each draw
                // and recycled once it has been copied.
                bitmap = Bitmap.CreateBitmap(canvas.Width, canvas.Height, Bitmap.Config.Argb8888);

                temp = new Canvas(bitmap);

                Paint paint = new Paint(PaintFlags.AntiAlias);

                paint.AntiAlias = true;
                paint.Color = Android.Graphics.Color.Black;
                // An alpha of 99 out of 255 makes the black fill about 39 percent opaque, so the
                // camera remains visible but dimmed.
                paint.Alpha = 99;
                paint.SetStyle(Paint.Style.Fill);

                temp.DrawRect(0, 0, temp.Width, temp.Height, paint);

                Android.Graphics.Paint paintRect = new Android.Graphics.Paint();
                paintRect.Color = Android.Graphics.Color.Transparent;
                // A Paint fills by default, so drawing with this Clear mode erases the whole
                // rectangle to full transparency.
                paintRect.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.Clear));

                paint.Color = mColor;
                paint.StrokeWidth = 10;
                paint.SetStyle(Paint.Style.Stroke);

                // The stroke is drawn before the clear, and the order matters. A 10 pixel stroke
                // straddles the edge, 5 pixels outside and 5 inside. The clear then removes the
                // inner half, leaving a 5 pixel coloured border around a clear window.
                temp.DrawRect(xCoOrdinate, yCoOrdinate, x2CoOrdinate, y2CoOrdinate, paint);
                temp.DrawRect(xCoOrdinate, yCoOrdinate, x2CoOrdinate, y2CoOrdinate, paintRect);

                canvas.DrawBitmap(bitmap, 0, 0, new Paint());

                bitmap.Recycle();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}" + GetType().Name + MethodBase.GetCurrentMethod().Name + ":" + ex.Message);
            }
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            return mGestureDetector.OnTouchEvent(e);
        }

        /// <summary>
        /// Returning true claims the gesture at touch-down; without it the detector would not
        /// report the later single tap.
        /// </summary>
        public bool OnDown(MotionEvent e)
        {
            return true;
        }

        public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            return true;
        }

        public void OnLongPress(MotionEvent e)
        {

        }

        public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            return true;
        }

        public void OnShowPress(MotionEvent e)
        {
        }

        /// <summary>
        /// Reads the tap position in view coordinates and passes it to
        /// sendCallbackBasedOnCoordinate.
        /// </summary>
        public bool OnSingleTapUp(MotionEvent e)
        {
            float xCordinate = e.GetX();
            float yCordinate = e.GetY();
            sendCallbackBasedOnCoordinate(xCordinate, yCordinate);
            return true;
        }

        void sendCallbackBasedOnCoordinate(float xCord, float yCord)
        {

        }

        /// <summary>
        /// Only stores the colour; callers call Invalidate so OnDraw repaints the border with it.
        /// </summary>
        internal void SetColor(Android.Graphics.Color color)
        {
            mColor = color;
        }
    }
}
