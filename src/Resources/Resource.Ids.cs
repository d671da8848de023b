#pragma warning disable 1591

namespace DorriTor {
	
	public partial class Resource {
		
		public partial class Color {
			
			// aapt resource value: 0x7f050000
			public const int BrilarixTextColor = 2131034112;
			
			// aapt resource value: 0x7f050001
			public const int cell_offline_color = 2131034113;
			
			// aapt resource value: 0x7f050002
			public const int cell_online_color = 2131034114;
			
			// aapt resource value: 0x7f050003
			public const int col_theme_green = 2131034115;
			
			// aapt resource value: 0x7f050004
			public const int col_transparent_5 = 2131034116;
			
			// aapt resource value: 0x7f050005
			public const int col_transparent_7 = 2131034117;
			
			// aapt resource value: 0x7f050006
			public const int communibric_disabled = 2131034118;
			
			// aapt resource value: 0x7f050007
			public const int dark_gray = 2131034119;
			
			// aapt resource value: 0x7f050008
			public const int date_hover_color = 2131034120;
			
			// aapt resource value: 0x7f050009
			public const int date_record_color = 2131034121;
			
			// aapt resource value: 0x7f05000a
			public const int dialog_disable_text_color = 2131034122;
			
			// aapt resource value: 0x7f05000b
			public const int mx_red = 2131034123;
			
			// aapt resource value: 0x7f05000c
			public const int navy_blue = 2131034124;
			
			// aapt resource value: 0x7f05000d
			public const int theme_text = 2131034125;
			
			// aapt resource value: 0x7f05000e
			public const int theme_text_selected = 2131034126;
			
			// aapt resource value: 0x7f05000f
			public const int txtColor2 = 2131034127;
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f0b0000
			public const int AlertMsgLabel = 2131427328;
			
			// aapt resource value: 0x7f0b0001
			public const int BtnCancel = 2131427329;
			
			// aapt resource value: 0x7f0b0002
			public const int BtnOk = 2131427330;
			
			// aapt resource value: 0x7f0b0003
			public const int LayoutVideoContainer = 2131427331;
			
			// aapt resource value: 0x7f0b0004
			public const int Listviews = 2131427332;
			
			// aapt resource value: 0x7f0b0005
			public const int LogsChkBoxID = 2131427333;
			
			// aapt resource value: 0x7f0b0006
			public const int MainView = 2131427334;
			
			// aapt resource value: 0x7f0b0007
			public const int NavigationIcnID = 2131427335;
			
			// aapt resource value: 0x7f0b0008
			public const int OptionTxtID = 2131427336;
			
			// aapt resource value: 0x7f0b0009
			public const int ToastLabel = 2131427337;
			
			// aapt resource value: 0x7f0b000a
			public const int WebViewHelp = 2131427338;
			
			// aapt resource value: 0x7f0b000b
			public const int action_bar_title = 2131427339;
			
			// aapt resource value: 0x7f0b000c
			public const int actionbar_textview = 2131427340;
			
			// aapt resource value: 0x7f0b000d
			public const int actionbar_title = 2131427341;
			
			// aapt resource value: 0x7f0b000e
			public const int backIcon = 2131427342;
			
			// aapt resource value: 0x7f0b000f
			public const int back_button = 2131427343;
			
			// aapt resource value: 0x7f0b0010
			public const int btnAdd = 2131427344;
			
			// aapt resource value: 0x7f0b0011
			public const int btnCall = 2131427345;
			
			// aapt resource value: 0x7f0b0012
			public const int btnClose = 2131427346;
			
			// aapt resource value: 0x7f0b0013
			public const int btnErr = 2131427347;
			
			// aapt resource value: 0x7f0b0014
			public const int btnErrorImg = 2131427348;
			
			// aapt resource value: 0x7f0b0015
			public const int btnGallery = 2131427349;
			
			// aapt resource value: 0x7f0b0016
			public const int btnLiveView = 2131427350;
			
			// aapt resource value: 0x7f0b0018
			public const int btnPlayback = 2131427352;
			
			// aapt resource value: 0x7f0b0019
			public const int btnPlaybackSearch = 2131427353;
			
			// aapt resource value: 0x7f0b001a
			public const int btnSearch = 2131427354;
			
			// aapt resource value: 0x7f0b001c
			public const int btnVedioErrorImg = 2131427356;
			
			// aapt resource value: 0x7f0b001d
			public const int btnWar = 2131427357;
			
			// aapt resource value: 0x7f0b001e
			public const int btnYes = 2131427358;
			
			// aapt resource value: 0x7f0b001f
			public const int btn_DeviceFilterTab = 2131427359;
			
			// aapt resource value: 0x7f0b0020
			public const int btn_EventFilterTab = 2131427360;
			
			// aapt resource value: 0x7f0b0021
			public const int btn_EventFilter_Done = 2131427361;
			
			// aapt resource value: 0x7f0b0024
			public const int btn_cancel = 2131427364;
			
			// aapt resource value: 0x7f0b0025
			public const int btn_delete = 2131427365;
			
			// aapt resource value: 0x7f0b0026
			public const int btn_ok = 2131427366;
			
			// aapt resource value: 0x7f0b0027
			public const int btn_test_conn = 2131427367;
			
			// aapt resource value: 0x7f0b0028
			public const int camNameLabel = 2131427368;
			
			// aapt resource value: 0x7f0b0029
			public const int cameraPreview = 2131427369;
			
			// aapt resource value: 0x7f0b002a
			public const int cancelBtn = 2131427370;
			
			// aapt resource value: 0x7f0b002b
			public const int cb_p2p_relay = 2131427371;
			
			// aapt resource value: 0x7f0b002d
			public const int cb_use_udp = 2131427373;
			
			// aapt resource value: 0x7f0b002e
			public const int cell_view = 2131427374;
			
			// aapt resource value: 0x7f0b002f
			public const int centerView = 2131427375;
			
			// aapt resource value: 0x7f0b0030
			public const int channel_info_rl = 2131427376;
			
			// aapt resource value: 0x7f0b0031
			public const int checkbox_setting = 2131427377;
			
			// aapt resource value: 0x7f0b0032
			public const int clipNameEdit = 2131427378;
			
			// aapt resource value: 0x7f0b0033
			public const int config_utility_btn = 2131427379;
			
			// aapt resource value: 0x7f0b0034
			public const int connectivity_status = 2131427380;
			
			// aapt resource value: 0x7f0b0035
			public const int container = 2131427381;
			
			// aapt resource value: 0x7f0b0036
			public const int ctrl_seek_cell_container = 2131427382;
			
			// aapt resource value: 0x7f0b0037
			public const int ctrl_seek_hor_container = 2131427383;
			
			// aapt resource value: 0x7f0b0038
			public const int ctrl_seek_left_view = 2131427384;
			
			// aapt resource value: 0x7f0b0039
			public const int ctrl_seek_right_view = 2131427385;
			
			// aapt resource value: 0x7f0b003a
			public const int date = 2131427386;
			
			// aapt resource value: 0x7f0b003b
			public const int deviceLabel = 2131427387;
			
			// aapt resource value: 0x7f0b003c
			public const int deviceName = 2131427388;
			
			// aapt resource value: 0x7f0b003d
			public const int device_item_LinearLayout = 2131427389;
			
			// aapt resource value: 0x7f0b003e
			public const int duration = 2131427390;
			
			// aapt resource value: 0x7f0b003f
			public const int ed_host = 2131427391;
			
			// aapt resource value: 0x7f0b0040
			public const int ed_name = 2131427392;
			
			// aapt resource value: 0x7f0b0041
			public const int ed_password = 2131427393;
			
			// aapt resource value: 0x7f0b0042
			public const int ed_port = 2131427394;
			
			// aapt resource value: 0x7f0b0043
			public const int ed_pu_ip = 2131427395;
			
			// aapt resource value: 0x7f0b0044
			public const int ed_pu_port = 2131427396;
			
			// aapt resource value: 0x7f0b0045
			public const int ed_username = 2131427397;
			
			// aapt resource value: 0x7f0b0046
			public const int edit_view_name = 2131427398;
			
			// aapt resource value: 0x7f0b0047
			public const int empty_tv = 2131427399;
			
			// aapt resource value: 0x7f0b0048
			public const int et_connection_mode = 2131427400;
			
			// aapt resource value: 0x7f0b0049
			public const int et_pref_n_m = 2131427401;
			
			// aapt resource value: 0x7f0b004a
			public const int exp_list_notification = 2131427402;
			
			// aapt resource value: 0x7f0b004b
			public const int explist_rs_lists = 2131427403;
			
			// aapt resource value: 0x7f0b004c
			public const int favlist_child_item_chnname_textview = 2131427404;
			
			// aapt resource value: 0x7f0b004d
			public const int favlist_item_cameracount_textview = 2131427405;
			
			// aapt resource value: 0x7f0b004e
			public const int favlist_item_delete_btn = 2131427406;
			
			// aapt resource value: 0x7f0b004f
			public const int favlist_item_devicename_textview = 2131427407;
			
			// aapt resource value: 0x7f0b0050
			public const int favlist_item_fav_btn = 2131427408;
			
			// aapt resource value: 0x7f0b0051
			public const int favlist_item_indicator = 2131427409;
			
			// aapt resource value: 0x7f0b0052
			public const int filterList = 2131427410;
			
			// aapt resource value: 0x7f0b0053
			public const int frameMain = 2131427411;
			
			// aapt resource value: 0x7f0b0054
			public const int group_root_rl = 2131427412;
			
			// aapt resource value: 0x7f0b012d
			public const int gvCalendar = 2131427629;
			
			// aapt resource value: 0x7f0b012e
			public const int gvRPB = 2131427630;
			
			// aapt resource value: 0x7f0b0055
			public const int helpLbl = 2131427413;
			
			// aapt resource value: 0x7f0b0056
			public const int helpText = 2131427414;
			
			// aapt resource value: 0x7f0b0057
			public const int hr_scale_txt = 2131427415;
			
			// aapt resource value: 0x7f0b0058
			public const int hr_selection_frame = 2131427416;
			
			// aapt resource value: 0x7f0b0059
			public const int icon = 2131427417;
			
			// aapt resource value: 0x7f0b005a
			public const int imageOverlay = 2131427418;
			
			// aapt resource value: 0x7f0b005b
			public const int imageViewAddMyView = 2131427419;
			
			// aapt resource value: 0x7f0b005c
			public const int imageViewAudio = 2131427420;
			
			// aapt resource value: 0x7f0b005d
			public const int imageViewClearAll = 2131427421;
			
			// aapt resource value: 0x7f0b005e
			public const int imageViewClearPage = 2131427422;
			
			// aapt resource value: 0x7f0b005f
			public const int imageViewInfo = 2131427423;
			
			// aapt resource value: 0x7f0b0060
			public const int imageViewPtz = 2131427424;
			
			// aapt resource value: 0x7f0b0061
			public const int imageViewRecording = 2131427425;
			
			// aapt resource value: 0x7f0b0062
			public const int imageViewSequence = 2131427426;
			
			// aapt resource value: 0x7f0b0063
			public const int imageViewSnapshot = 2131427427;
			
			// aapt resource value: 0x7f0b0064
			public const int imageViewStartLive = 2131427428;
			
			// aapt resource value: 0x7f0b0065
			public const int imageViewStreamChange = 2131427429;
			
			// aapt resource value: 0x7f0b0066
			public const int imgCheck = 2131427430;
			
			// aapt resource value: 0x7f0b0067
			public const int imgNotifyCheckBox = 2131427431;
			
			// aapt resource value: 0x7f0b0068
			public const int imgSplash = 2131427432;
			
			// aapt resource value: 0x7f0b0069
			public const int img_add = 2131427433;
			
			// aapt resource value: 0x7f0b006a
			public const int img_chkbox = 2131427434;
			
			// aapt resource value: 0x7f0b006b
			public const int img_conf_info = 2131427435;
			
			// aapt resource value: 0x7f0b006c
			public const int img_connection_mode = 2131427436;
			
			// aapt resource value: 0x7f0b006d
			public const int img_delete = 2131427437;
			
			// aapt resource value: 0x7f0b006e
			public const int img_network_mode = 2131427438;
			
			// aapt resource value: 0x7f0b006f
			public const int img_push_noti = 2131427439;
			
			// aapt resource value: 0x7f0b0070
			public const int ivAddBtn = 2131427440;
			
			// aapt resource value: 0x7f0b0071
			public const int ivAddToDash = 2131427441;
			
			// aapt resource value: 0x7f0b0072
			public const int ivAddToMyView = 2131427442;
			
			// aapt resource value: 0x7f0b0073
			public const int ivDelete = 2131427443;
			
			// aapt resource value: 0x7f0b0074
			public const int ivEdit = 2131427444;
			
			// aapt resource value: 0x7f0b0075
			public const int ivEditCamera = 2131427445;
			
			// aapt resource value: 0x7f0b0076
			public const int ivFilter = 2131427446;
			
			// aapt resource value: 0x7f0b0077
			public const int ivPlayChannel = 2131427447;
			
			// aapt resource value: 0x7f0b0078
			public const int ivRefresh = 2131427448;
			
			// aapt resource value: 0x7f0b0079
			public const int ivShare = 2131427449;
			
			// aapt resource value: 0x7f0b007a
			public const int ivStartLiveStreaming = 2131427450;
			
			// aapt resource value: 0x7f0b007b
			public const int iv_FilterSelectedImage = 2131427451;
			
			// aapt resource value: 0x7f0b007c
			public const int iv_filter = 2131427452;
			
			// aapt resource value: 0x7f0b007d
			public const int iv_pb_actn = 2131427453;
			
			// aapt resource value: 0x7f0b007e
			public const int iv_pb_live = 2131427454;
			
			// aapt resource value: 0x7f0b007f
			public const int iv_pb_nvr = 2131427455;
			
			// aapt resource value: 0x7f0b0080
			public const int iv_pb_nvr_icon = 2131427456;
			
			// aapt resource value: 0x7f0b0081
			public const int layout_ptztoolbar_tour = 2131427457;
			
			// aapt resource value: 0x7f0b0082
			public const int layout_ptztoolbar_zoom_in = 2131427458;
			
			// aapt resource value: 0x7f0b0083
			public const int layout_ptztoolbar_zoom_out = 2131427459;
			
			// aapt resource value: 0x7f0b0084
			public const int leftArrow = 2131427460;
			
			// aapt resource value: 0x7f0b0085
			public const int line3 = 2131427461;
			
			// aapt resource value: 0x7f0b0086
			public const int line_below_push_noti = 2131427462;
			
			// aapt resource value: 0x7f0b0087
			public const int line_push_noti = 2131427463;
			
			// aapt resource value: 0x7f0b0088
			public const int linearLayout_Event_Rootview = 2131427464;
			
			// aapt resource value: 0x7f0b0089
			public const int linearProgressIndicator = 2131427465;
			
			// aapt resource value: 0x7f0b008a
			public const int listView_EventFilter = 2131427466;
			
			// aapt resource value: 0x7f0b008b
			public const int live_toolbar1 = 2131427467;
			
			// aapt resource value: 0x7f0b008c
			public const int llAccountSettingsandSearchPlayback = 2131427468;
			
			// aapt resource value: 0x7f0b008d
			public const int llActionTitle = 2131427469;
			
			// aapt resource value: 0x7f0b008e
			public const int llActionTitlePlayback = 2131427470;
			
			// aapt resource value: 0x7f0b008f
			public const int llBack = 2131427471;
			
			// aapt resource value: 0x7f0b0090
			public const int llCameraNameIcon = 2131427472;
			
			// aapt resource value: 0x7f0b0091
			public const int llCancelBtn = 2131427473;
			
			// aapt resource value: 0x7f0b0092
			public const int llDate = 2131427474;
			
			// aapt resource value: 0x7f0b0093
			public const int llDevice = 2131427475;
			
			// aapt resource value: 0x7f0b0094
			public const int llEndTime = 2131427476;
			
			// aapt resource value: 0x7f0b0095
			public const int llError = 2131427477;
			
			// aapt resource value: 0x7f0b0096
			public const int llEvents = 2131427478;
			
			// aapt resource value: 0x7f0b0097
			public const int llFragmentHome = 2131427479;
			
			// aapt resource value: 0x7f0b0098
			public const int llLiveSub = 2131427480;
			
			// aapt resource value: 0x7f0b0099
			public const int llNvrNameIcon = 2131427481;
			
			// aapt resource value: 0x7f0b009a
			public const int llStartTime = 2131427482;
			
			// aapt resource value: 0x7f0b009b
			public const int llStatus = 2131427483;
			
			// aapt resource value: 0x7f0b009c
			public const int llTitle = 2131427484;
			
			// aapt resource value: 0x7f0b009d
			public const int llTopHead = 2131427485;
			
			// aapt resource value: 0x7f0b009e
			public const int ll_act_title = 2131427486;
			
			// aapt resource value: 0x7f0b009f
			public const int ll_action_bar = 2131427487;
			
			// aapt resource value: 0x7f0b00a0
			public const int ll_conn_conn = 2131427488;
			
			// aapt resource value: 0x7f0b00a1
			public const int ll_pb_nvr = 2131427489;
			
			// aapt resource value: 0x7f0b00a2
			public const int ll_settings_back = 2131427490;
			
			// aapt resource value: 0x7f0b00a3
			public const int ll_title = 2131427491;
			
			// aapt resource value: 0x7f0b00a4
			public const int llactionbar_title = 2131427492;
			
			// aapt resource value: 0x7f0b00a5
			public const int lstFavourite = 2131427493;
			
			// aapt resource value: 0x7f0b00a6
			public const int lvDevices = 2131427494;
			
			// aapt resource value: 0x7f0b00a7
			public const int lvDisplaySettings = 2131427495;
			
			// aapt resource value: 0x7f0b00a8
			public const int lvLiveEvents = 2131427496;
			
			// aapt resource value: 0x7f0b00a9
			public const int lvOutputResponse = 2131427497;
			
			// aapt resource value: 0x7f0b00aa
			public const int lvPlayBack = 2131427498;
			
			// aapt resource value: 0x7f0b00ab
			public const int lv_model_list = 2131427499;
			
			// aapt resource value: 0x7f0b00ac
			public const int lv_setting = 2131427500;
			
			// aapt resource value: 0x7f0b00ad
			public const int mainView = 2131427501;
			
			// aapt resource value: 0x7f0b00ae
			public const int menu_add_to_fav = 2131427502;
			
			// aapt resource value: 0x7f0b00af
			public const int menu_cfgbtn_action = 2131427503;
			
			// aapt resource value: 0x7f0b00b0
			public const int menu_liveview_btn_action = 2131427504;
			
			// aapt resource value: 0x7f0b00b1
			public const int msgLbl = 2131427505;
			
			// aapt resource value: 0x7f0b00b2
			public const int msgView = 2131427506;
			
			// aapt resource value: 0x7f0b00b3
			public const int mx_audio_source_cell_img = 2131427507;
			
			// aapt resource value: 0x7f0b00b4
			public const int mx_audio_source_cell_txt = 2131427508;
			
			// aapt resource value: 0x7f0b00b5
			public const int mx_dialoglist_listview = 2131427509;
			
			// aapt resource value: 0x7f0b00b6
			public const int mx_dialoglist_txt_title = 2131427510;
			
			// aapt resource value: 0x7f0b00b7
			public const int mx_layout_overlay_layout1 = 2131427511;
			
			// aapt resource value: 0x7f0b00b8
			public const int mx_layout_overlay_layout2 = 2131427512;
			
			// aapt resource value: 0x7f0b00b9
			public const int mx_layout_overlay_layout3 = 2131427513;
			
			// aapt resource value: 0x7f0b00ba
			public const int mx_layout_overlay_layout4 = 2131427514;
			
			// aapt resource value: 0x7f0b00bb
			public const int mx_layout_overlay_ll_parent = 2131427515;
			
			// aapt resource value: 0x7f0b00bc
			public const int mx_pb_camerastv = 2131427516;
			
			// aapt resource value: 0x7f0b00bd
			public const int mx_pb_endtimetv = 2131427517;
			
			// aapt resource value: 0x7f0b00be
			public const int mx_pb_starttimetv = 2131427518;
			
			// aapt resource value: 0x7f0b00bf
			public const int mx_pb_typetv = 2131427519;
			
			// aapt resource value: 0x7f0b00c0
			public const int mxactionBar = 2131427520;
			
			// aapt resource value: 0x7f0b00c1
			public const int mxactionBarTitle = 2131427521;
			
			// aapt resource value: 0x7f0b00c2
			public const int mxdemo_main_layout = 2131427522;
			
			// aapt resource value: 0x7f0b00c3
			public const int okButton = 2131427523;
			
			// aapt resource value: 0x7f0b00c4
			public const int pb_sliderend = 2131427524;
			
			// aapt resource value: 0x7f0b00c5
			public const int pb_sliderstart = 2131427525;
			
			// aapt resource value: 0x7f0b00c6
			public const int playback_datetv = 2131427526;
			
			// aapt resource value: 0x7f0b00c7
			public const int playback_listview = 2131427527;
			
			// aapt resource value: 0x7f0b00c8
			public const int popProgressbar = 2131427528;
			
			// aapt resource value: 0x7f0b00c9
			public const int popTextView = 2131427529;
			
			// aapt resource value: 0x7f0b00ca
			public const int progressBar1 = 2131427530;
			
			// aapt resource value: 0x7f0b00cb
			public const int qrCode = 2131427531;
			
			// aapt resource value: 0x7f0b00cc
			public const int realHome = 2131427532;
			
			// aapt resource value: 0x7f0b00cd
			public const int refresh_layout = 2131427533;
			
			// aapt resource value: 0x7f0b00ce
			public const int rightArrow = 2131427534;
			
			// aapt resource value: 0x7f0b00cf
			public const int rlPushNotification = 2131427535;
			
			// aapt resource value: 0x7f0b00d0
			public const int rl_conn = 2131427536;
			
			// aapt resource value: 0x7f0b00d1
			public const int rl_connectiov_relay = 2131427537;
			
			// aapt resource value: 0x7f0b00d2
			public const int rl_n_m = 2131427538;
			
			// aapt resource value: 0x7f0b00d3
			public const int rl_port = 2131427539;
			
			// aapt resource value: 0x7f0b00d4
			public const int rl_pu_ip = 2131427540;
			
			// aapt resource value: 0x7f0b00d5
			public const int rl_pu_port = 2131427541;
			
			// aapt resource value: 0x7f0b00d6
			public const int rl_push_noti = 2131427542;
			
			// aapt resource value: 0x7f0b012f
			public const int rpbSeekbarSingle = 2131427631;
			
			// aapt resource value: 0x7f0b0130
			public const int rpbSeekbarView = 2131427632;
			
			// aapt resource value: 0x7f0b0131
			public const int rpbToolbar = 2131427633;
			
			// aapt resource value: 0x7f0b00d7
			public const int rpb_gl_surface = 2131427543;
			
			// aapt resource value: 0x7f0b00d8
			public const int saveBtn = 2131427544;
			
			// aapt resource value: 0x7f0b00d9
			public const int scale_12hrs_txt = 2131427545;
			
			// aapt resource value: 0x7f0b00da
			public const int scale_24hrs_txt = 2131427546;
			
			// aapt resource value: 0x7f0b00db
			public const int scale_3hrs_txt = 2131427547;
			
			// aapt resource value: 0x7f0b00dc
			public const int scale_6hrs_txt = 2131427548;
			
			// aapt resource value: 0x7f0b00dd
			public const int seek_bar = 2131427549;
			
			// aapt resource value: 0x7f0b00de
			public const int some_error_view_rl = 2131427550;
			
			// aapt resource value: 0x7f0b00df
			public const int srScrollView = 2131427551;
			
			// aapt resource value: 0x7f0b00e0
			public const int swipeRefreshLayout = 2131427552;
			
			// aapt resource value: 0x7f0b00e1
			public const int text1 = 2131427553;
			
			// aapt resource value: 0x7f0b00e2
			public const int textView4 = 2131427554;
			
			// aapt resource value: 0x7f0b00e3
			public const int textView_event_filter_dialog_title = 2131427555;
			
			// aapt resource value: 0x7f0b00e4
			public const int textureView = 2131427556;
			
			// aapt resource value: 0x7f0b00e5
			public const int title = 2131427557;
			
			// aapt resource value: 0x7f0b00e6
			public const int toolbarActionButton = 2131427558;
			
			// aapt resource value: 0x7f0b00e7
			public const int toolbarActionTitle = 2131427559;
			
			// aapt resource value: 0x7f0b00e8
			public const int toolbar_rpb_audio = 2131427560;
			
			// aapt resource value: 0x7f0b00e9
			public const int toolbar_rpb_backforward = 2131427561;
			
			// aapt resource value: 0x7f0b00ea
			public const int toolbar_rpb_clipDownload = 2131427562;
			
			// aapt resource value: 0x7f0b00eb
			public const int toolbar_rpb_fastforward = 2131427563;
			
			// aapt resource value: 0x7f0b00ec
			public const int toolbar_rpb_play = 2131427564;
			
			// aapt resource value: 0x7f0b00ed
			public const int toolbar_rpb_revsereplay = 2131427565;
			
			// aapt resource value: 0x7f0b00ee
			public const int toolbar_rpb_speedtitle = 2131427566;
			
			// aapt resource value: 0x7f0b00ef
			public const int toolbar_rpb_stop = 2131427567;
			
			// aapt resource value: 0x7f0b00f0
			public const int tvAbTitle = 2131427568;
			
			// aapt resource value: 0x7f0b00f1
			public const int tvActionRight = 2131427569;
			
			// aapt resource value: 0x7f0b00f2
			public const int tvActionTitle = 2131427570;
			
			// aapt resource value: 0x7f0b00f3
			public const int tvBadge = 2131427571;
			
			// aapt resource value: 0x7f0b00f4
			public const int tvBottomButtonText = 2131427572;
			
			// aapt resource value: 0x7f0b00f5
			public const int tvCamName = 2131427573;
			
			// aapt resource value: 0x7f0b00f6
			public const int tvCameraName = 2131427574;
			
			// aapt resource value: 0x7f0b00f7
			public const int tvCustCare = 2131427575;
			
			// aapt resource value: 0x7f0b00f8
			public const int tvDialogModelTitle = 2131427576;
			
			// aapt resource value: 0x7f0b00f9
			public const int tvDone = 2131427577;
			
			// aapt resource value: 0x7f0b00fa
			public const int tvEmpty = 2131427578;
			
			// aapt resource value: 0x7f0b00fb
			public const int tvEnablePushNotification = 2131427579;
			
			// aapt resource value: 0x7f0b00fc
			public const int tvError = 2131427580;
			
			// aapt resource value: 0x7f0b00fd
			public const int tvEventStartTime = 2131427581;
			
			// aapt resource value: 0x7f0b00fe
			public const int tvEventTitle = 2131427582;
			
			// aapt resource value: 0x7f0b00ff
			public const int tvFilterTitle = 2131427583;
			
			// aapt resource value: 0x7f0b0100
			public const int tvLogoutErrorDescription = 2131427584;
			
			// aapt resource value: 0x7f0b0101
			public const int tvName = 2131427585;
			
			// aapt resource value: 0x7f0b0102
			public const int tvNvrName = 2131427586;
			
			// aapt resource value: 0x7f0b0103
			public const int tvPageNo = 2131427587;
			
			// aapt resource value: 0x7f0b0104
			public const int tvSelectdDate = 2131427588;
			
			// aapt resource value: 0x7f0b0105
			public const int tvSelectdEvent = 2131427589;
			
			// aapt resource value: 0x7f0b0106
			public const int tvSelectdStart = 2131427590;
			
			// aapt resource value: 0x7f0b0107
			public const int tvSelectedDevice = 2131427591;
			
			// aapt resource value: 0x7f0b0108
			public const int tvSelectedEnd = 2131427592;
			
			// aapt resource value: 0x7f0b0109
			public const int tvSupport = 2131427593;
			
			// aapt resource value: 0x7f0b010a
			public const int tvTitle = 2131427594;
			
			// aapt resource value: 0x7f0b010b
			public const int tvTitlePlayBack = 2131427595;
			
			// aapt resource value: 0x7f0b010c
			public const int tvValue = 2131427596;
			
			// aapt resource value: 0x7f0b010d
			public const int tvViewTitlePlayback = 2131427597;
			
			// aapt resource value: 0x7f0b010e
			public const int tvWebsiteLink = 2131427598;
			
			// aapt resource value: 0x7f0b010f
			public const int tv_FilterTitle = 2131427599;
			
			// aapt resource value: 0x7f0b0110
			public const int tv_SME_Notif_Permission_Note = 2131427600;
			
			// aapt resource value: 0x7f0b0111
			public const int tv_act_title = 2131427601;
			
			// aapt resource value: 0x7f0b0112
			public const int tv_connection_mode = 2131427602;
			
			// aapt resource value: 0x7f0b0113
			public const int tv_mode = 2131427603;
			
			// aapt resource value: 0x7f0b0114
			public const int tv_pb_nvr = 2131427604;
			
			// aapt resource value: 0x7f0b0115
			public const int tv_private_n = 2131427605;
			
			// aapt resource value: 0x7f0b0116
			public const int tv_relay_note = 2131427606;
			
			// aapt resource value: 0x7f0b0117
			public const int tv_setting_name = 2131427607;
			
			// aapt resource value: 0x7f0b0118
			public const int tv_setting_value = 2131427608;
			
			// aapt resource value: 0x7f0b0119
			public const int tv_uuid = 2131427609;
			
			// aapt resource value: 0x7f0b011a
			public const int tv_version_id = 2131427610;
			
			// aapt resource value: 0x7f0b011b
			public const int tvlivesubItemName = 2131427611;
			
			// aapt resource value: 0x7f0b011c
			public const int tvlivetopItemName = 2131427612;
			
			// aapt resource value: 0x7f0b011d
			public const int tx_holder = 2131427613;
			
			// aapt resource value: 0x7f0b011e
			public const int txtCaption = 2131427614;
			
			// aapt resource value: 0x7f0b011f
			public const int txtClipMsg = 2131427615;
			
			// aapt resource value: 0x7f0b0120
			public const int txtInformation = 2131427616;
			
			// aapt resource value: 0x7f0b0121
			public const int txtScrollTime = 2131427617;
			
			// aapt resource value: 0x7f0b0122
			public const int txtStatus = 2131427618;
			
			// aapt resource value: 0x7f0b0123
			public const int txtWaterMark = 2131427619;
			
			// aapt resource value: 0x7f0b0124
			public const int txt_model_title = 2131427620;
			
			// aapt resource value: 0x7f0b0125
			public const int txt_push_noti = 2131427621;
			
			// aapt resource value: 0x7f0b0126
			public const int type = 2131427622;
			
			// aapt resource value: 0x7f0b0127
			public const int upDown = 2131427623;
			
			// aapt resource value: 0x7f0b0128
			public const int gridLive = 2131427624;
			
			// aapt resource value: 0x7f0b0129
			public const int ivLayoutMode = 2131427625;
			
			// aapt resource value: 0x7f0b012a
			public const int liveToolbar = 2131427626;
			
			// aapt resource value: 0x7f0b012b
			public const int ptzToolbar = 2131427627;
			
			// aapt resource value: 0x7f0b012c
			public const int searchView = 2131427628;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f0e0000
			public const int CustomLivePlayerLayout = 2131623936;
			
			// aapt resource value: 0x7f0e0001
			public const int Favorite_list_item = 2131623937;
			
			// aapt resource value: 0x7f0e0002
			public const int Favorites_list_child_item = 2131623938;
			
			// aapt resource value: 0x7f0e0003
			public const int InformationViewHolder = 2131623939;
			
			// aapt resource value: 0x7f0e0004
			public const int LiveToolbar_Layout = 2131623940;
			
			// aapt resource value: 0x7f0e0005
			public const int MxAudioDialogCellViewInfo = 2131623941;
			
			// aapt resource value: 0x7f0e0006
			public const int MxDialogList = 2131623942;
			
			// aapt resource value: 0x7f0e0007
			public const int MxLayoutOverlay = 2131623943;
			
			// aapt resource value: 0x7f0e0008
			public const int MxSeekScrollView = 2131623944;
			
			// aapt resource value: 0x7f0e0009
			public const int MxSeekbarEventsView = 2131623945;
			
			// aapt resource value: 0x7f0e000a
			public const int PlusSearchListCounry = 2131623946;
			
			// aapt resource value: 0x7f0e000b
			public const int Popup_Alert = 2131623947;
			
			// aapt resource value: 0x7f0e000c
			public const int Popup_ProgressBar = 2131623948;
			
			// aapt resource value: 0x7f0e000d
			public const int Popup_Tost = 2131623949;
			
			// aapt resource value: 0x7f0e000e
			public const int QrScanLayout = 2131623950;
			
			// aapt resource value: 0x7f0e000f
			public const int RPBLayout = 2131623951;
			
			// aapt resource value: 0x7f0e0010
			public const int SplashLayout = 2131623952;
			
			// aapt resource value: 0x7f0e0011
			public const int action_bar_title = 2131623953;
			
			// aapt resource value: 0x7f0e0012
			public const int action_favourite_title = 2131623954;
			
			// aapt resource value: 0x7f0e0013
			public const int action_title = 2131623955;
			
			// aapt resource value: 0x7f0e0014
			public const int actionbar_header_playback = 2131623956;
			
			// aapt resource value: 0x7f0e0015
			public const int actionbar_title = 2131623957;
			
			// aapt resource value: 0x7f0e0016
			public const int activity_about = 2131623958;
			
			// aapt resource value: 0x7f0e0017
			public const int activity_event_search_results = 2131623959;
			
			// aapt resource value: 0x7f0e0018
			public const int activity_help = 2131623960;
			
			// aapt resource value: 0x7f0e0019
			public const int activity_notification_configuration = 2131623961;
			
			// aapt resource value: 0x7f0e004f
			public const int activity_playback_main = 2131624015;
			
			// aapt resource value: 0x7f0e001a
			public const int custom_actionBar_additional_layout = 2131623962;
			
			// aapt resource value: 0x7f0e001b
			public const int custom_actionbar_view = 2131623963;
			
			// aapt resource value: 0x7f0e001c
			public const int demo_v1 = 2131623964;
			
			// aapt resource value: 0x7f0e001d
			public const int dialog_add_to_view = 2131623965;
			
			// aapt resource value: 0x7f0e001e
			public const int dialog_addview = 2131623966;
			
			// aapt resource value: 0x7f0e001f
			public const int event_custom_title = 2131623967;
			
			// aapt resource value: 0x7f0e0020
			public const int event_device_filter_dialog_layout = 2131623968;
			
			// aapt resource value: 0x7f0e0021
			public const int favourite_preset_list_item = 2131623969;
			
			// aapt resource value: 0x7f0e0022
			public const int filter_dialog_list_cell = 2131623970;
			
			// aapt resource value: 0x7f0e0023
			public const int fr_dlg_playback_new = 2131623971;
			
			// aapt resource value: 0x7f0e0024
			public const int item_mx_activities_back_toolbar = 2131623972;
			
			// aapt resource value: 0x7f0e0025
			public const int items_calendar_date = 2131623973;
			
			// aapt resource value: 0x7f0e0026
			public const int layout_actionbar = 2131623974;
			
			// aapt resource value: 0x7f0e0027
			public const int layout_device_configuration = 2131623975;
			
			// aapt resource value: 0x7f0e0028
			public const int layout_devicemodel_dialog = 2131623976;
			
			// aapt resource value: 0x7f0e0029
			public const int layout_favourite_list = 2131623977;
			
			// aapt resource value: 0x7f0e002a
			public const int layout_my_view_actionbar = 2131623978;
			
			// aapt resource value: 0x7f0e002b
			public const int layout_ptz_toolbar = 2131623979;
			
			// aapt resource value: 0x7f0e002c
			public const int layout_rs_lists = 2131623980;
			
			// aapt resource value: 0x7f0e002d
			public const int layout_single_row_text = 2131623981;
			
			// aapt resource value: 0x7f0e002e
			public const int live_item = 2131623982;
			
			// aapt resource value: 0x7f0e002f
			public const int live_top_header_item = 2131623983;
			
			// aapt resource value: 0x7f0e0030
			public const int ll_event_notification_list = 2131623984;
			
			// aapt resource value: 0x7f0e0031
			public const int ls_footer_playback_search_button = 2131623985;
			
			// aapt resource value: 0x7f0e0032
			public const int ls_item_playback_section = 2131623986;
			
			// aapt resource value: 0x7f0e0033
			public const int lyt_actionbar_customtitle = 2131623987;
			
			// aapt resource value: 0x7f0e0034
			public const int lyt_config_utility = 2131623988;
			
			// aapt resource value: 0x7f0e0035
			public const int lyt_filter = 2131623989;
			
			// aapt resource value: 0x7f0e0036
			public const int lyt_row_item_filter = 2131623990;
			
			// aapt resource value: 0x7f0e0037
			public const int lyt_utility = 2131623991;
			
			// aapt resource value: 0x7f0e0038
			public const int main_custom_action_bar = 2131623992;
			
			// aapt resource value: 0x7f0e0039
			public const int model_list_item = 2131623993;
			
			// aapt resource value: 0x7f0e003a
			public const int model_list_name = 2131623994;
			
			// aapt resource value: 0x7f0e003b
			public const int mx_actionbar_templet = 2131623995;
			
			// aapt resource value: 0x7f0e003c
			public const int mx_activity_event_search = 2131623996;
			
			// aapt resource value: 0x7f0e003d
			public const int mx_customactionbar = 2131623997;
			
			// aapt resource value: 0x7f0e003e
			public const int mx_layout_download_clip = 2131623998;
			
			// aapt resource value: 0x7f0e003f
			public const int mx_layout_splash_screen_tv = 2131623999;
			
			// aapt resource value: 0x7f0e0040
			public const int mx_notification_device_type_item = 2131624000;
			
			// aapt resource value: 0x7f0e0041
			public const int mx_pb_playbackslistviewitem = 2131624001;
			
			// aapt resource value: 0x7f0e0042
			public const int mx_setting_activity = 2131624002;
			
			// aapt resource value: 0x7f0e0043
			public const int mx_setting_list_item = 2131624003;
			
			// aapt resource value: 0x7f0e0044
			public const int mx_settings_tempalte_item = 2131624004;
			
			// aapt resource value: 0x7f0e0045
			public const int pb_list_new = 2131624005;
			
			// aapt resource value: 0x7f0e0046
			public const int progress_wheel_view = 2131624006;
			
			// aapt resource value: 0x7f0e0047
			public const int recyclerview_live_item = 2131624007;
			
			// aapt resource value: 0x7f0e0048
			public const int row_pb_event_new = 2131624008;
			
			// aapt resource value: 0x7f0e0049
			public const int rpb_player = 2131624009;
			
			// aapt resource value: 0x7f0e004a
			public const int rpb_recycler_item = 2131624010;
			
			// aapt resource value: 0x7f0e004b
			public const int seekbar_view_single = 2131624011;
			
			// aapt resource value: 0x7f0e004c
			public const int setting_list_item = 2131624012;
			
			// aapt resource value: 0x7f0e004d
			public const int settings = 2131624013;
			
			// aapt resource value: 0x7f0e004e
			public const int activity_home = 2131624014;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class Mipmap {
			
			// aapt resource value: 0x7f0f0000
			public const int down_arrow = 2131689472;
			
			// aapt resource value: 0x7f0f0001
			public const int fav_checked = 2131689473;
			
			// aapt resource value: 0x7f0f0002
			public const int fav_uncheck = 2131689474;
			
			// aapt resource value: 0x7f0f0003
			public const int icon_notification = 2131689475;
			
			// aapt resource value: 0x7f0f0004
			public const int up_arrow = 2131689476;
			
			static Mipmap() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Mipmap() {
			}
		}
	}
}
#pragma warning restore 1591
