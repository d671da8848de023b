#pragma warning disable 1591

namespace DorriTor {
	
	
	/// <summary>Helper classes that expose any resources in an application.</summary>
	public partial class Resource {
		
		public class String {
			
			/// <summary>String resource</summary>
			public const int abc_action_bar_home_description = 2131820555;
			
			/// <summary>String resource</summary>
			public const int abc_action_bar_up_description = 2131820556;
			
			/// <summary>String resource</summary>
			public const int abc_action_menu_overflow_description = 2131820557;
			
			/// <summary>String resource</summary>
			public const int abc_action_mode_done = 2131820558;
			
			/// <summary>String resource</summary>
			public const int abc_activity_chooser_view_see_all = 2131820559;
			
			/// <summary>String resource</summary>
			public const int abc_activitychooserview_choose_application = 2131820560;
			
			/// <summary>String resource</summary>
			public const int abc_capital_off = 2131820561;
			
			/// <summary>String resource</summary>
			public const int abc_capital_on = 2131820562;
			
			/// <summary>String resource</summary>
			public const int abc_menu_alt_shortcut_label = 2131820563;
			
			/// <summary>String resource</summary>
			public const int abc_menu_ctrl_shortcut_label = 2131820564;
			
			/// <summary>String resource</summary>
			public const int abc_menu_delete_shortcut_label = 2131820565;
			
			/// <summary>String resource</summary>
			public const int abc_menu_enter_shortcut_label = 2131820566;
			
			/// <summary>String resource</summary>
			public const int abc_menu_function_shortcut_label = 2131820567;
			
			/// <summary>String resource</summary>
			public const int abc_menu_meta_shortcut_label = 2131820568;
			
			/// <summary>String resource</summary>
			public const int abc_menu_shift_shortcut_label = 2131820569;
			
			/// <summary>String resource</summary>
			public const int abc_menu_space_shortcut_label = 2131820570;
			
			/// <summary>String resource</summary>
			public const int abc_menu_sym_shortcut_label = 2131820571;
			
			/// <summary>String resource</summary>
			public const int abc_prepend_shortcut_label = 2131820572;
			
			/// <summary>String resource</summary>
			public const int abc_search_hint = 2131820573;
			
			/// <summary>String resource</summary>
			public const int abc_searchview_description_clear = 2131820574;
			
			/// <summary>String resource</summary>
			public const int abc_searchview_description_query = 2131820575;
			
			/// <summary>String resource</summary>
			public const int abc_searchview_description_search = 2131820576;
			
			/// <summary>String resource</summary>
			public const int abc_searchview_description_submit = 2131820577;
			
			/// <summary>String resource</summary>
			public const int abc_searchview_description_voice = 2131820578;
			
			/// <summary>String resource</summary>
			public const int abc_shareactionprovider_share_with = 2131820579;
			
			/// <summary>String resource</summary>
			public const int abc_shareactionprovider_share_with_application = 2131820580;
			
			/// <summary>String resource</summary>
			public const int abc_toolbar_collapse_description = 2131820581;
			
			/// <summary>String resource</summary>
			public const int about_appname = 2131820582;
			
			/// <summary>String resource</summary>
			public const int about_companyname = 2131820583;
			
			/// <summary>String resource</summary>
			public const int about_contact = 2131820584;
			
			/// <summary>String resource</summary>
			public const int about_customercarelink = 2131820585;
			
			/// <summary>String resource</summary>
			public const int about_supportlink = 2131820586;
			
			/// <summary>String resource</summary>
			public const int about_visit = 2131820587;
			
			/// <summary>String resource</summary>
			public const int about_websitename = 2131820588;
			
			/// <summary>String resource</summary>
			public const int ac_firsthalf = 2131820589;
			
			/// <summary>String resource</summary>
			public const int ac_secondhalf = 2131820590;
			
			/// <summary>String resource</summary>
			public const int ac_summary = 2131820591;
			
			/// <summary>String resource</summary>
			public const int account_balance = 2131820592;
			
			/// <summary>String resource</summary>
			public const int account_type = 2131820593;
			
			/// <summary>String resource</summary>
			public const int acoff = 2131820594;
			
			/// <summary>String resource</summary>
			public const int action_Playback = 2131820595;
			
			/// <summary>String resource</summary>
			public const int action_about = 2131820596;
			
			/// <summary>String resource</summary>
			public const int action_auto_login = 2131820597;
			
			/// <summary>String resource</summary>
			public const int action_camera = 2131820598;
			
			/// <summary>String resource</summary>
			public const int action_devices = 2131820599;
			
			/// <summary>String resource</summary>
			public const int action_events = 2131820600;
			
			/// <summary>String resource</summary>
			public const int action_exit = 2131820601;
			
			/// <summary>String resource</summary>
			public const int action_favourite = 2131820602;
			
			/// <summary>String resource</summary>
			public const int action_group = 2131820603;
			
			/// <summary>String resource</summary>
			public const int action_help = 2131820604;
			
			/// <summary>String resource</summary>
			public const int action_insert_db = 2131820605;
			
			/// <summary>String resource</summary>
			public const int action_logout = 2131820606;
			
			/// <summary>String resource</summary>
			public const int action_myview = 2131820607;
			
			/// <summary>String resource</summary>
			public const int action_refresh = 2131820608;
			
			/// <summary>String resource</summary>
			public const int action_search = 2131820609;
			
			/// <summary>String resource</summary>
			public const int action_settings = 2131820610;
			
			/// <summary>String resource</summary>
			public const int add = 2131820611;
			
			/// <summary>String resource</summary>
			public const int add_to_my_view = 2131820612;
			
			/// <summary>String resource</summary>
			public const int adjusted_work_time = 2131820613;
			
			/// <summary>String resource</summary>
			public const int allowed_usage_per_month = 2131820614;
			
			/// <summary>String resource</summary>
			public const int aot = 2131820615;
			
			/// <summary>String resource</summary>
			public const int app_coff_str8 = 2131820616;
			
			/// <summary>String resource</summary>
			public const int app_coff_str9 = 2131820617;
			
			/// <summary>String resource</summary>
			public const int app_name = 2131820618;
			
			/// <summary>String resource</summary>
			public const int app_version = 2131820619;
			
			/// <summary>String resource</summary>
			public const int appbar_scrolling_view_behavior = 2131820620;
			
			/// <summary>String resource</summary>
			public const int application_date = 2131820621;
			
			/// <summary>String resource</summary>
			public const int ascii_set_1_characters = 2131820622;
			
			/// <summary>String resource</summary>
			public const int availabe_cam_count = 2131820623;
			
			/// <summary>String resource</summary>
			public const int back = 2131820624;
			
			/// <summary>String resource</summary>
			public const int bottom_sheet_behavior = 2131820625;
			
			/// <summary>String resource</summary>
			public const int bottomsheet_action_expand_halfway = 2131820626;
			
			/// <summary>String resource</summary>
			public const int btn_ok = 2131820627;
			
			/// <summary>String resource</summary>
			public const int cam_1 = 2131820628;
			
			/// <summary>String resource</summary>
			public const int cam_2 = 2131820629;
			
			/// <summary>String resource</summary>
			public const int cam_3 = 2131820630;
			
			/// <summary>String resource</summary>
			public const int cam_4 = 2131820631;
			
			/// <summary>String resource</summary>
			public const int camera = 2131820632;
			
			/// <summary>String resource</summary>
			public const int camera_not_assigned = 2131820633;
			
			/// <summary>String resource</summary>
			public const int cancel = 2131820634;
			
			/// <summary>String resource</summary>
			public const int carry_over_due = 2131820635;
			
			/// <summary>String resource</summary>
			public const int character_counter_content_description = 2131820636;
			
			/// <summary>String resource</summary>
			public const int character_counter_overflowed_content_description = 2131820637;
			
			/// <summary>String resource</summary>
			public const int character_counter_pattern = 2131820638;
			
			/// <summary>String resource</summary>
			public const int childPos = 2131820639;
			
			/// <summary>String resource</summary>
			public const int chip_text = 2131820640;
			
			/// <summary>String resource</summary>
			public const int clear_text_end_icon_content_description = 2131820641;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_100 = 2131820642;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_11 = 2131820643;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_113 = 2131820644;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_116 = 2131820645;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_117 = 2131820646;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_118 = 2131820647;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_119 = 2131820648;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_120 = 2131820649;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_121 = 2131820650;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_14 = 2131820651;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_18 = 2131820652;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_20 = 2131820653;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_201 = 2131820654;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_202 = 2131820655;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_203 = 2131820656;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_204 = 2131820657;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_205 = 2131820658;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_206 = 2131820659;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_207 = 2131820660;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_209 = 2131820661;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_21 = 2131820662;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_210 = 2131820663;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_211 = 2131820664;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_213 = 2131820665;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_215 = 2131820666;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_216 = 2131820667;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_217 = 2131820668;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_218 = 2131820669;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_219 = 2131820670;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_220 = 2131820671;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_221 = 2131820672;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_222 = 2131820673;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_224 = 2131820674;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_225 = 2131820675;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_226 = 2131820676;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_227 = 2131820677;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_228 = 2131820678;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_229 = 2131820679;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_230 = 2131820680;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_231 = 2131820681;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_232 = 2131820682;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_233 = 2131820683;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_234 = 2131820684;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_235 = 2131820685;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_236 = 2131820686;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_237 = 2131820687;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_238 = 2131820688;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_239 = 2131820689;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_24 = 2131820690;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_240 = 2131820691;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_241 = 2131820692;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_242 = 2131820693;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_243 = 2131820694;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_244 = 2131820695;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_245 = 2131820696;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_246 = 2131820697;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_247 = 2131820698;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_248 = 2131820699;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_249 = 2131820700;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_250 = 2131820701;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_251 = 2131820702;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_252 = 2131820703;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_253 = 2131820704;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_254 = 2131820705;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_255 = 2131820706;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_256 = 2131820707;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_257 = 2131820708;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_258 = 2131820709;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_260 = 2131820710;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_261 = 2131820711;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_266 = 2131820712;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_267 = 2131820713;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_268 = 2131820714;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_276 = 2131820715;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_277 = 2131820716;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_279 = 2131820717;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_287 = 2131820718;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_288 = 2131820719;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_29 = 2131820720;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_294 = 2131820721;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_296 = 2131820722;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_30 = 2131820723;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_300 = 2131820724;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_304 = 2131820725;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_305 = 2131820726;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_307 = 2131820727;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_31 = 2131820728;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_319 = 2131820729;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_328 = 2131820730;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_346 = 2131820731;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_349 = 2131820732;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_350 = 2131820733;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_351 = 2131820734;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_354 = 2131820735;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_39 = 2131820736;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_4 = 2131820737;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_40 = 2131820738;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_401 = 2131820739;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_402 = 2131820740;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_403 = 2131820741;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_404 = 2131820742;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_42 = 2131820743;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_5 = 2131820744;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_50 = 2131820745;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_51 = 2131820746;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_57 = 2131820747;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_59 = 2131820748;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_6 = 2131820749;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_67 = 2131820750;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_68 = 2131820751;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_7 = 2131820752;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_70 = 2131820753;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_73 = 2131820754;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_8 = 2131820755;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_86 = 2131820756;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_9 = 2131820757;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_95 = 2131820758;
			
			/// <summary>String resource</summary>
			public const int comm_error_code_999 = 2131820759;
			
			/// <summary>String resource</summary>
			public const int common_google_play_services_enable_button = 2131820760;
			
			/// <summary>String resource</summary>
			public const int common_google_play_services_enable_text = 2131820761;
			
			/// <summary>String resource</summary>
			public const int common_google_play_services_enable_title = 2131820762;
			
			/// <summary>String resource</summary>
			public const int common_google_play_services_install_button = 2131820763;
			
			/// <summary>String resource</summary>
			public const int common_google_play_services_install_text = 2131820764;
			
			/// <summary>String resource</summary>
			public const int common_google_play_services_install_title = 2131820765;
			
			/// <summary>String resource</summary>
			public const int common_google_play_services_notification_channel_name = 2131820766;
			
			/// <summary>String resource</summary>
			public const int common_google_play_services_notification_ticker = 2131820767;
			
			/// <summary>String resource</summary>
			public const int common_google_play_services_unknown_issue = 2131820768;
			
			/// <summary>String resource</summary>
			public const int common_google_play_services_unsupported_text = 2131820769;
			
			/// <summary>String resource</summary>
			public const int common_google_play_services_update_button = 2131820770;
			
			/// <summary>String resource</summary>
			public const int common_google_play_services_update_text = 2131820771;
			
			/// <summary>String resource</summary>
			public const int common_google_play_services_update_title = 2131820772;
			
			/// <summary>String resource</summary>
			public const int common_google_play_services_updating_text = 2131820773;
			
			/// <summary>String resource</summary>
			public const int common_google_play_services_wear_update_text = 2131820774;
			
			/// <summary>String resource</summary>
			public const int common_open_on_phone = 2131820775;
			
			/// <summary>String resource</summary>
			public const int common_signin_button_text = 2131820776;
			
			/// <summary>String resource</summary>
			public const int common_signin_button_text_long = 2131820777;
			
			/// <summary>String resource</summary>
			public const int conf_backward = 2131820778;
			
			/// <summary>String resource</summary>
			public const int conf_forward = 2131820779;
			
			/// <summary>String resource</summary>
			public const int conf_lab_Connectivity = 2131820780;
			
			/// <summary>String resource</summary>
			public const int conf_lab_connectionmode = 2131820781;
			
			/// <summary>String resource</summary>
			public const int conf_lab_delete = 2131820782;
			
			/// <summary>String resource</summary>
			public const int conf_lab_devicename = 2131820783;
			
			/// <summary>String resource</summary>
			public const int conf_lab_fallbacktorelay = 2131820784;
			
			/// <summary>String resource</summary>
			public const int conf_lab_ipaddress = 2131820785;
			
			/// <summary>String resource</summary>
			public const int conf_lab_password = 2131820786;
			
			/// <summary>String resource</summary>
			public const int conf_lab_port = 2131820787;
			
			/// <summary>String resource</summary>
			public const int conf_lab_testconnection = 2131820788;
			
			/// <summary>String resource</summary>
			public const int conf_lab_username = 2131820789;
			
			/// <summary>String resource</summary>
			public const int conf_note_fallbacktorelay = 2131820790;
			
			/// <summary>String resource</summary>
			public const int confirmation_date = 2131820791;
			
			/// <summary>String resource</summary>
			public const int copy_toast_msg = 2131820792;
			
			/// <summary>String resource</summary>
			public const int currbal = 2131820793;
			
			/// <summary>String resource</summary>
			public const int current_month_usage = 2131820794;
			
			/// <summary>String resource</summary>
			public const int date = 2131820795;
			
			/// <summary>String resource</summary>
			public const int default_mode = 2131820796;
			
			/// <summary>String resource</summary>
			public const int default_mode_1x1 = 2131820797;
			
			/// <summary>String resource</summary>
			public const int default_mode_2x2 = 2131820798;
			
			/// <summary>String resource</summary>
			public const int default_port = 2131820799;
			
			/// <summary>String resource</summary>
			public const int default_prefered_network = 2131820800;
			
			/// <summary>String resource</summary>
			public const int default_time_interval = 2131820801;
			
			/// <summary>String resource</summary>
			public const int default_view = 2131820802;
			
			/// <summary>String resource</summary>
			public const int default_viewmode_fullscreen = 2131820803;
			
			/// <summary>String resource</summary>
			public const int default_viewmode_maintainAspect = 2131820804;
			
			/// <summary>String resource</summary>
			public const int default_web_client_id = 2131820805;
			
			/// <summary>String resource</summary>
			public const int delete_myview = 2131820806;
			
			/// <summary>String resource</summary>
			public const int device_list = 2131820807;
			
			/// <summary>String resource</summary>
			public const int device_version = 2131820808;
			
			/// <summary>String resource</summary>
			public const int dialog_progress_msg_connecting = 2131820809;
			
			/// <summary>String resource</summary>
			public const int dialog_progress_msg_creating_my_view = 2131820810;
			
			/// <summary>String resource</summary>
			public const int dialog_progress_msg_editing_my_view = 2131820811;
			
			/// <summary>String resource</summary>
			public const int dialog_progress_msg_loading = 2131820812;
			
			/// <summary>String resource</summary>
			public const int dialog_progress_msg_logging_out = 2131820813;
			
			/// <summary>String resource</summary>
			public const int dialog_progress_msg_searching = 2131820814;
			
			/// <summary>String resource</summary>
			public const int dialog_rs_cam_title = 2131820815;
			
			/// <summary>String resource</summary>
			public const int digits_pattern_ip = 2131820816;
			
			/// <summary>String resource</summary>
			public const int digits_pattern_port = 2131820817;
			
			/// <summary>String resource</summary>
			public const int dir_name = 2131820818;
			
			/// <summary>String resource</summary>
			public const int discount_level = 2131820819;
			
			/// <summary>String resource</summary>
			public const int downloaded = 2131820820;
			
			/// <summary>String resource</summary>
			public const int downloading = 2131820821;
			
			/// <summary>String resource</summary>
			public const int empty_string = 2131820822;
			
			/// <summary>String resource</summary>
			public const int enrolled_fingers = 2131820823;
			
			/// <summary>String resource</summary>
			public const int enrolled_palms = 2131820824;
			
			/// <summary>String resource</summary>
			public const int enter_the_name_of_view = 2131820825;
			
			/// <summary>String resource</summary>
			public const int error_icon_content_description = 2131820826;
			
			/// <summary>String resource</summary>
			public const int error_sync_mismatch = 2131820827;
			
			/// <summary>String resource</summary>
			public const int ewhours = 2131820828;
			
			/// <summary>String resource</summary>
			public const int exit = 2131820829;
			
			/// <summary>String resource</summary>
			public const int exit_msg = 2131820830;
			
			/// <summary>String resource</summary>
			public const int exposed_dropdown_menu_content_description = 2131820831;
			
			/// <summary>String resource</summary>
			public const int fab_transformation_scrim_behavior = 2131820832;
			
			/// <summary>String resource</summary>
			public const int fab_transformation_sheet_behavior = 2131820833;
			
			/// <summary>String resource</summary>
			public const int fallback_menu_item_copy_link = 2131820834;
			
			/// <summary>String resource</summary>
			public const int fallback_menu_item_open_in_browser = 2131820835;
			
			/// <summary>String resource</summary>
			public const int fallback_menu_item_share_link = 2131820836;
			
			/// <summary>String resource</summary>
			public const int father_name = 2131820837;
			
			/// <summary>String resource</summary>
			public const int fcm_fallback_notification_channel_label = 2131820838;
			
			/// <summary>String resource</summary>
			public const int friday = 2131820839;
			
			/// <summary>String resource</summary>
			public const int gcm_defaultSenderId = 2131820840;
			
			/// <summary>String resource</summary>
			public const int google_api_key = 2131820841;
			
			/// <summary>String resource</summary>
			public const int google_app_id = 2131820842;
			
			/// <summary>String resource</summary>
			public const int google_crash_reporting_api_key = 2131820843;
			
			/// <summary>String resource</summary>
			public const int google_storage_bucket = 2131820844;
			
			/// <summary>String resource</summary>
			public const int groupPos = 2131820845;
			
			/// <summary>String resource</summary>
			public const int header_ttl_account = 2131820846;
			
			/// <summary>String resource</summary>
			public const int hello_world = 2131820847;
			
			/// <summary>String resource</summary>
			public const int hide_bottom_view_on_scroll_behavior = 2131820848;
			
			/// <summary>String resource</summary>
			public const int home = 2131820849;
			
			/// <summary>String resource</summary>
			public const int home_cal_title = 2131820850;
			
			/// <summary>String resource</summary>
			public const int hrs12 = 2131820851;
			
			/// <summary>String resource</summary>
			public const int hrs24 = 2131820852;
			
			/// <summary>String resource</summary>
			public const int hrs3 = 2131820853;
			
			/// <summary>String resource</summary>
			public const int hrs3_ = 2131820854;
			
			/// <summary>String resource</summary>
			public const int hrs6 = 2131820855;
			
			/// <summary>String resource</summary>
			public const int icon_content_description = 2131820856;
			
			/// <summary>String resource</summary>
			public const int internal_comm_error = 2131820857;
			
			/// <summary>String resource</summary>
			public const int internal_comm_error_code_16 = 2131820858;
			
			/// <summary>String resource</summary>
			public const int internal_comm_error_pb_over = 2131820859;
			
			/// <summary>String resource</summary>
			public const int invalid_error_code = 2131820860;
			
			/// <summary>String resource</summary>
			public const int item_view_role_description = 2131820861;
			
			/// <summary>String resource</summary>
			public const int label_short_date = 2131820862;
			
			/// <summary>String resource</summary>
			public const int last_payment_amt = 2131820863;
			
			/// <summary>String resource</summary>
			public const int last_payment_date = 2131820864;
			
			/// <summary>String resource</summary>
			public const int last_recharge_amt = 2131820865;
			
			/// <summary>String resource</summary>
			public const int last_recharge_date = 2131820866;
			
			/// <summary>String resource</summary>
			public const int lb_control_display_fast_forward_multiplier = 2131820867;
			
			/// <summary>String resource</summary>
			public const int lb_control_display_rewind_multiplier = 2131820868;
			
			/// <summary>String resource</summary>
			public const int lb_guidedaction_continue_title = 2131820869;
			
			/// <summary>String resource</summary>
			public const int lb_guidedaction_finish_title = 2131820870;
			
			/// <summary>String resource</summary>
			public const int lb_media_player_error = 2131820871;
			
			/// <summary>String resource</summary>
			public const int lb_navigation_menu_contentDescription = 2131820872;
			
			/// <summary>String resource</summary>
			public const int lb_onboarding_accessibility_next = 2131820873;
			
			/// <summary>String resource</summary>
			public const int lb_onboarding_get_started = 2131820874;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_closed_captioning_disable = 2131820875;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_closed_captioning_enable = 2131820876;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_fast_forward = 2131820877;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_fast_forward_multiplier = 2131820878;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_hidden = 2131820879;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_high_quality_disable = 2131820880;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_high_quality_enable = 2131820881;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_more_actions = 2131820882;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_pause = 2131820883;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_picture_in_picture = 2131820884;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_play = 2131820885;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_repeat_all = 2131820886;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_repeat_none = 2131820887;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_repeat_one = 2131820888;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_rewind = 2131820889;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_rewind_multiplier = 2131820890;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_shown = 2131820891;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_shuffle_disable = 2131820892;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_shuffle_enable = 2131820893;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_skip_next = 2131820894;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_skip_previous = 2131820895;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_thumb_down = 2131820896;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_thumb_down_outline = 2131820897;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_thumb_up = 2131820898;
			
			/// <summary>String resource</summary>
			public const int lb_playback_controls_thumb_up_outline = 2131820899;
			
			/// <summary>String resource</summary>
			public const int lb_playback_time_separator = 2131820900;
			
			/// <summary>String resource</summary>
			public const int lb_search_bar_hint = 2131820901;
			
			/// <summary>String resource</summary>
			public const int lb_search_bar_hint_speech = 2131820902;
			
			/// <summary>String resource</summary>
			public const int lb_search_bar_hint_with_title = 2131820903;
			
			/// <summary>String resource</summary>
			public const int lb_search_bar_hint_with_title_speech = 2131820904;
			
			/// <summary>String resource</summary>
			public const int loginErrMsg = 2131820905;
			
			/// <summary>String resource</summary>
			public const int login_enterprise_address = 2131820906;
			
			/// <summary>String resource</summary>
			public const int login_password = 2131820907;
			
			/// <summary>String resource</summary>
			public const int login_port = 2131820908;
			
			/// <summary>String resource</summary>
			public const int login_username = 2131820909;
			
			/// <summary>String resource</summary>
			public const int material_clock_display_divider = 2131820910;
			
			/// <summary>String resource</summary>
			public const int material_clock_toggle_content_description = 2131820911;
			
			/// <summary>String resource</summary>
			public const int material_hour_selection = 2131820912;
			
			/// <summary>String resource</summary>
			public const int material_hour_suffix = 2131820913;
			
			/// <summary>String resource</summary>
			public const int material_minute_selection = 2131820914;
			
			/// <summary>String resource</summary>
			public const int material_minute_suffix = 2131820915;
			
			/// <summary>String resource</summary>
			public const int material_motion_easing_accelerated = 2131820916;
			
			/// <summary>String resource</summary>
			public const int material_motion_easing_decelerated = 2131820917;
			
			/// <summary>String resource</summary>
			public const int material_motion_easing_emphasized = 2131820918;
			
			/// <summary>String resource</summary>
			public const int material_motion_easing_linear = 2131820919;
			
			/// <summary>String resource</summary>
			public const int material_motion_easing_standard = 2131820920;
			
			/// <summary>String resource</summary>
			public const int material_slider_range_end = 2131820921;
			
			/// <summary>String resource</summary>
			public const int material_slider_range_start = 2131820922;
			
			/// <summary>String resource</summary>
			public const int material_timepicker_am = 2131820923;
			
			/// <summary>String resource</summary>
			public const int material_timepicker_clock_mode_description = 2131820924;
			
			/// <summary>String resource</summary>
			public const int material_timepicker_hour = 2131820925;
			
			/// <summary>String resource</summary>
			public const int material_timepicker_minute = 2131820926;
			
			/// <summary>String resource</summary>
			public const int material_timepicker_pm = 2131820927;
			
			/// <summary>String resource</summary>
			public const int material_timepicker_select_time = 2131820928;
			
			/// <summary>String resource</summary>
			public const int material_timepicker_text_input_mode_description = 2131820929;
			
			/// <summary>String resource</summary>
			public const int max_usage_lmt = 2131820930;
			
			/// <summary>String resource</summary>
			public const int menu_refresh = 2131820931;
			
			/// <summary>String resource</summary>
			public const int menu_settings = 2131820932;
			
			/// <summary>String resource</summary>
			public const int monday = 2131820933;
			
			/// <summary>String resource</summary>
			public const int month_name = 2131820934;
			
			/// <summary>String resource</summary>
			public const int mtrl_badge_numberless_content_description = 2131820935;
			
			/// <summary>String resource</summary>
			public const int mtrl_chip_close_icon_content_description = 2131820936;
			
			/// <summary>String resource</summary>
			public const int mtrl_exceed_max_badge_number_content_description = 2131820937;
			
			/// <summary>String resource</summary>
			public const int mtrl_exceed_max_badge_number_suffix = 2131820938;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_a11y_next_month = 2131820939;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_a11y_prev_month = 2131820940;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_announce_current_selection = 2131820941;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_cancel = 2131820942;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_confirm = 2131820943;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_date_header_selected = 2131820944;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_date_header_title = 2131820945;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_date_header_unselected = 2131820946;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_day_of_week_column_header = 2131820947;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_invalid_format = 2131820948;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_invalid_format_example = 2131820949;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_invalid_format_use = 2131820950;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_invalid_range = 2131820951;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_navigate_to_year_description = 2131820952;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_out_of_range = 2131820953;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_range_header_only_end_selected = 2131820954;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_range_header_only_start_selected = 2131820955;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_range_header_selected = 2131820956;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_range_header_title = 2131820957;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_range_header_unselected = 2131820958;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_save = 2131820959;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_text_input_date_hint = 2131820960;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_text_input_date_range_end_hint = 2131820961;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_text_input_date_range_start_hint = 2131820962;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_text_input_day_abbr = 2131820963;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_text_input_month_abbr = 2131820964;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_text_input_year_abbr = 2131820965;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_toggle_to_calendar_input_mode = 2131820966;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_toggle_to_day_selection = 2131820967;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_toggle_to_text_input_mode = 2131820968;
			
			/// <summary>String resource</summary>
			public const int mtrl_picker_toggle_to_year_selection = 2131820969;
			
			/// <summary>String resource</summary>
			public const int my_view = 2131820970;
			
			/// <summary>String resource</summary>
			public const int net_work_time = 2131820971;
			
			/// <summary>String resource</summary>
			public const int no_cameras_configured = 2131820972;
			
			/// <summary>String resource</summary>
			public const int no_my_views_created = 2131820973;
			
			/// <summary>String resource</summary>
			public const int no_user_rights = 2131820974;
			
			/// <summary>String resource</summary>
			public const int notif_lbl_date = 2131820975;
			
			/// <summary>String resource</summary>
			public const int notif_lbl_device = 2131820976;
			
			/// <summary>String resource</summary>
			public const int notif_lbl_empty_list = 2131820977;
			
			/// <summary>String resource</summary>
			public const int notif_lbl_end_time = 2131820978;
			
			/// <summary>String resource</summary>
			public const int notif_lbl_event_type = 2131820979;
			
			/// <summary>String resource</summary>
			public const int notif_lbl_search = 2131820980;
			
			/// <summary>String resource</summary>
			public const int notif_lbl_start_time = 2131820981;
			
			/// <summary>String resource</summary>
			public const int notif_title_notification_search = 2131820982;
			
			/// <summary>String resource</summary>
			public const int notif_title_notifications = 2131820983;
			
			/// <summary>String resource</summary>
			public const int ok = 2131820984;
			
			/// <summary>String resource</summary>
			public const int orb_search_action = 2131820985;
			
			/// <summary>String resource</summary>
			public const int password_toggle_content_description = 2131820986;
			
			/// <summary>String resource</summary>
			public const int path_password_eye = 2131820987;
			
			/// <summary>String resource</summary>
			public const int path_password_eye_mask_strike_through = 2131820988;
			
			/// <summary>String resource</summary>
			public const int path_password_eye_mask_visible = 2131820989;
			
			/// <summary>String resource</summary>
			public const int path_password_strike_through = 2131820990;
			
			/// <summary>String resource</summary>
			public const int pbl_camera = 2131820991;
			
			/// <summary>String resource</summary>
			public const int pbl_endtime = 2131820992;
			
			/// <summary>String resource</summary>
			public const int pbl_starttime = 2131820993;
			
			/// <summary>String resource</summary>
			public const int pbl_type = 2131820994;
			
			/// <summary>String resource</summary>
			public const int playback = 2131820995;
			
			/// <summary>String resource</summary>
			public const int pref_auto_sync_summary = 2131820996;
			
			/// <summary>String resource</summary>
			public const int pref_auto_sync_title = 2131820997;
			
			/// <summary>String resource</summary>
			public const int pref_camera_on_window_summary = 2131820998;
			
			/// <summary>String resource</summary>
			public const int pref_caption_window_title = 2131820999;
			
			/// <summary>String resource</summary>
			public const int pref_default_mode_title = 2131821000;
			
			/// <summary>String resource</summary>
			public const int pref_default_view_title = 2131821001;
			
			/// <summary>String resource</summary>
			public const int pref_dialog_title_default_mode = 2131821002;
			
			/// <summary>String resource</summary>
			public const int pref_dialog_title_default_view = 2131821003;
			
			/// <summary>String resource</summary>
			public const int pref_dialog_title_http_port = 2131821004;
			
			/// <summary>String resource</summary>
			public const int pref_dialog_title_preferred_network = 2131821005;
			
			/// <summary>String resource</summary>
			public const int pref_dialog_title_sequence_interval = 2131821006;
			
			/// <summary>String resource</summary>
			public const int pref_dialog_title_server_ip_address = 2131821007;
			
			/// <summary>String resource</summary>
			public const int pref_header_camera_name_on_window = 2131821008;
			
			/// <summary>String resource</summary>
			public const int pref_header_display_title = 2131821009;
			
			/// <summary>String resource</summary>
			public const int pref_header_general = 2131821010;
			
			/// <summary>String resource</summary>
			public const int pref_header_general_title = 2131821011;
			
			/// <summary>String resource</summary>
			public const int pref_header_prefered_network = 2131821012;
			
			/// <summary>String resource</summary>
			public const int pref_header_private_network = 2131821013;
			
			/// <summary>String resource</summary>
			public const int pref_header_public_network = 2131821014;
			
			/// <summary>String resource</summary>
			public const int pref_header_server_title = 2131821015;
			
			/// <summary>String resource</summary>
			public const int pref_header_set_default = 2131821016;
			
			/// <summary>String resource</summary>
			public const int pref_http_port_hint = 2131821017;
			
			/// <summary>String resource</summary>
			public const int pref_http_port_title = 2131821018;
			
			/// <summary>String resource</summary>
			public const int pref_preferred_network_summary = 2131821019;
			
			/// <summary>String resource</summary>
			public const int pref_preferred_network_title = 2131821020;
			
			/// <summary>String resource</summary>
			public const int pref_private_http_port_summary = 2131821021;
			
			/// <summary>String resource</summary>
			public const int pref_private_server_ip_address_hint = 2131821022;
			
			/// <summary>String resource</summary>
			public const int pref_private_server_ip_address_summary = 2131821023;
			
			/// <summary>String resource</summary>
			public const int pref_private_server_ip_address_title = 2131821024;
			
			/// <summary>String resource</summary>
			public const int pref_public_http_port_summary = 2131821025;
			
			/// <summary>String resource</summary>
			public const int pref_public_server_ip_address_hint = 2131821026;
			
			/// <summary>String resource</summary>
			public const int pref_public_server_ip_address_summary = 2131821027;
			
			/// <summary>String resource</summary>
			public const int pref_public_server_ip_address_title = 2131821028;
			
			/// <summary>String resource</summary>
			public const int pref_sequence_time_interval_summary = 2131821029;
			
			/// <summary>String resource</summary>
			public const int pref_sequence_time_interval_title = 2131821030;
			
			/// <summary>String resource</summary>
			public const int pref_summary_default_view = 2131821031;
			
			/// <summary>String resource</summary>
			public const int pref_summary_mode_default = 2131821032;
			
			/// <summary>String resource</summary>
			public const int project_id = 2131821033;
			
			/// <summary>String resource</summary>
			public const int pvr_grp_no = 2131821034;
			
			/// <summary>String resource</summary>
			public const int refresh = 2131821035;
			
			/// <summary>String resource</summary>
			public const int remark_hint = 2131821036;
			
			/// <summary>String resource</summary>
			public const int reqbal = 2131821037;
			
			/// <summary>String resource</summary>
			public const int rsdisconnectErrMsg = 2131821038;
			
			/// <summary>String resource</summary>
			public const int saturday = 2131821039;
			
			/// <summary>String resource</summary>
			public const int search = 2131821040;
			
			/// <summary>String resource</summary>
			public const int search_menu_title = 2131821041;
			
			/// <summary>String resource</summary>
			public const int select = 2131821042;
			
			/// <summary>String resource</summary>
			public const int select_date = 2131821043;
			
			/// <summary>String resource</summary>
			public const int select_fav = 2131821044;
			
			/// <summary>String resource</summary>
			public const int settings = 2131821045;
			
			/// <summary>String resource</summary>
			public const int speed = 2131821046;
			
			/// <summary>String resource</summary>
			public const int start_live_view = 2131821047;
			
			/// <summary>String resource</summary>
			public const int status_bar_notification_info_overflow = 2131821048;
			
			/// <summary>String resource</summary>
			public const int stay_signed_in = 2131821049;
			
			/// <summary>String resource</summary>
			public const int str_autho_as_coff = 2131821050;
			
			/// <summary>String resource</summary>
			public const int str_autho_as_overtime = 2131821051;
			
			/// <summary>String resource</summary>
			public const int str_seconds = 2131821052;
			
			/// <summary>String resource</summary>
			public const int stream_change = 2131821053;
			
			/// <summary>String resource</summary>
			public const int stream_type_high_bandwidth = 2131821054;
			
			/// <summary>String resource</summary>
			public const int stream_type_live = 2131821055;
			
			/// <summary>String resource</summary>
			public const int stream_type_low_bandwidth = 2131821056;
			
			/// <summary>String resource</summary>
			public const int stream_type_recording = 2131821057;
			
			/// <summary>String resource</summary>
			public const int sunday = 2131821058;
			
			/// <summary>String resource</summary>
			public const int surface_msg_connecting = 2131821059;
			
			/// <summary>String resource</summary>
			public const int surface_msg_video_loss = 2131821060;
			
			/// <summary>String resource</summary>
			public const int surface_msg_video_stopped = 2131821061;
			
			/// <summary>String resource</summary>
			public const int thursday = 2131821062;
			
			/// <summary>String resource</summary>
			public const int title_expanded_screen = 2131821063;
			
			/// <summary>String resource</summary>
			public const int title_month_name = 2131821064;
			
			/// <summary>String resource</summary>
			public const int total_cam_count = 2131821065;
			
			/// <summary>String resource</summary>
			public const int total_usage = 2131821066;
			
			/// <summary>String resource</summary>
			public const int tuesday = 2131821067;
			
			/// <summary>String resource</summary>
			public const int tv_24_hrs = 2131821068;
			
			/// <summary>String resource</summary>
			public const int user_status = 2131821069;
			
			/// <summary>String resource</summary>
			public const int val_str_different_rs_connected_on_my_view = 2131821070;
			
			/// <summary>String resource</summary>
			public const int val_str_enter_ip_add = 2131821071;
			
			/// <summary>String resource</summary>
			public const int val_str_enter_my_view_name = 2131821072;
			
			/// <summary>String resource</summary>
			public const int val_str_enter_pass = 2131821073;
			
			/// <summary>String resource</summary>
			public const int val_str_enter_port = 2131821074;
			
			/// <summary>String resource</summary>
			public const int val_str_enter_user_name = 2131821075;
			
			/// <summary>String resource</summary>
			public const int val_str_enter_valid_ip_add = 2131821076;
			
			/// <summary>String resource</summary>
			public const int val_str_memory_full = 2131821077;
			
			/// <summary>String resource</summary>
			public const int val_str_no_camera_configured = 2131821078;
			
			/// <summary>String resource</summary>
			public const int val_str_no_connection = 2131821079;
			
			/// <summary>String resource</summary>
			public const int val_str_no_records_found = 2131821080;
			
			/// <summary>String resource</summary>
			public const int val_str_recording_server_disconnected = 2131821081;
			
			/// <summary>String resource</summary>
			public const int val_str_sd_card_not_found = 2131821082;
			
			/// <summary>String resource</summary>
			public const int val_str_set_pref_network = 2131821083;
			
			/// <summary>String resource</summary>
			public const int val_str_set_pref_port = 2131821084;
			
			/// <summary>String resource</summary>
			public const int val_str_unable_to_connect_server = 2131821085;
			
			/// <summary>String resource</summary>
			public const int wednesday = 2131821086;
			
			/// <summary>String resource</summary>
			public const int Clip_Name_Validation = 2131820544;
			
			/// <summary>String resource</summary>
			public const int Early_In_Duration = 2131820545;
			
			/// <summary>String resource</summary>
			public const int Early_Out_Duration = 2131820546;
			
			/// <summary>String resource</summary>
			public const int Extra_Work_Duration = 2131820547;
			
			/// <summary>String resource</summary>
			public const int GroupIncharge1 = 2131820548;
			
			/// <summary>String resource</summary>
			public const int GroupIncharge2 = 2131820549;
			
			/// <summary>String resource</summary>
			public const int Late_In_Duration = 2131820550;
			
			/// <summary>String resource</summary>
			public const int Licence_no = 2131820551;
			
			/// <summary>String resource</summary>
			public const int Medical_History = 2131820552;
			
			/// <summary>String resource</summary>
			public const int QR_Retry = 2131820553;
			
			/// <summary>String resource</summary>
			public const int Time_00 = 2131820554;
			
			// aapt resource value: 0x7f11021f
			public const int preferred_network_mode = 2131821087;
			
			// aapt resource value: 0x7f110220
			public const int str_connection_mode = 2131821088;
			
			// aapt resource value: 0x7f110221
			public const int time_squence_change = 2131821089;
			
			/// <summary>
			/// Runs once per application domain, before any static method of this class is called
			/// or any of its static fields is read. The global:: qualifier binds the call to the
			/// platform's Android.Runtime namespace, so a type or namespace named Android or
			/// Runtime inside DorriTor cannot take its place.
			/// </summary>
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			/// <summary>
			/// Private so that no instance can be created. The class only groups constants, and all
			/// access goes through Resource.String.name.
			/// </summary>
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
