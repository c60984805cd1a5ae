#pragma warning disable 1591

namespace BRIMEVEL.AndroidApp.Student {
	
	
	/// <summary>
	///  Automatically generated class. Do not edit!!!
	/// </summary>
	public partial class Resource {
		
		public partial class String {
			
			public const int abc_action_bar_home_description = 2131820554;
			
			public const int abc_action_bar_up_description = 2131820555;
			
			public const int abc_action_menu_overflow_description = 2131820556;
			
			public const int abc_action_mode_done = 2131820557;
			
			public const int abc_activitychooserview_choose_application = 2131820559;
			
			public const int abc_activity_chooser_view_see_all = 2131820558;
			
			public const int abc_capital_off = 2131820560;
			
			public const int abc_capital_on = 2131820561;
			
			public const int abc_menu_alt_shortcut_label = 2131820562;
			
			public const int abc_menu_ctrl_shortcut_label = 2131820563;
			
			public const int abc_menu_delete_shortcut_label = 2131820564;
			
			public const int abc_menu_enter_shortcut_label = 2131820565;
			
			public const int abc_menu_function_shortcut_label = 2131820566;
			
			public const int abc_menu_meta_shortcut_label = 2131820567;
			
			public const int abc_menu_shift_shortcut_label = 2131820568;
			
			public const int abc_menu_space_shortcut_label = 2131820569;
			
			public const int abc_menu_sym_shortcut_label = 2131820570;
			
			public const int abc_prepend_shortcut_label = 2131820571;
			
			public const int abc_searchview_description_clear = 2131820573;
			
			public const int abc_searchview_description_query = 2131820574;
			
			public const int abc_searchview_description_search = 2131820575;
			
			public const int abc_searchview_description_submit = 2131820576;
			
			public const int abc_searchview_description_voice = 2131820577;
			
			public const int abc_search_hint = 2131820572;
			
			public const int abc_shareactionprovider_share_with = 2131820578;
			
			public const int abc_shareactionprovider_share_with_application = 2131820579;
			
			public const int abc_toolbar_collapse_description = 2131820580;
			
			public const int absences = 2131820581;
			
			public const int absent_text = 2131820582;
			
			public const int academy_db_not_found = 2131820583;
			
			public const int academy_denied_record_voice = 2131820584;
			
			public const int academy_info_not_recived = 2131820585;
			
			public const int academy_not_found = 2131820586;
			
			public const int Accept = 2131820544;
			
			public const int accept_rules = 2131820588;
			
			public const int access_files_denied = 2131820589;
			
			public const int action_main_menu = 2131820590;
			
			public const int action_sign_in_short = 2131820591;
			
			public const int add_discount_code = 2131820592;
			
			public const int album_name_all = 2131820593;
			
			public const int all = 2131820594;
			
			public const int answer_correct = 2131820595;
			
			public const int answer_not_correct = 2131820596;
			
			public const int answer_student = 2131820597;
			
			public const int answer_teacher = 2131820598;
			
			public const int answer_txt_hint = 2131820599;
			
			public const int appbar_scrolling_view_behavior = 2131820603;
			
			public const int app_name = 2131820600;
			
			public const int app_parent_version = 2131820601;
			
			public const int app_version = 2131820602;
			
			public const int application_notfound = 2131820604;
			
			public const int audiofile_notfound = 2131820605;
			
			public const int auto_download = 2131820606;
			
			public const int back = 2131820607;
			
			public const int barcode_camera_distance = 2131820608;
			
			public const int barcode_value_not_found = 2131820609;
			
			public const int base_register = 2131820610;
			
			public const int be_continue = 2131820611;
			
			public const int birthday = 2131820612;
			
			public const int block_private_chat = 2131820613;
			
			public const int bottomsheet_action_expand_halfway = 2131820615;
			
			public const int bottom_sheet_behavior = 2131820614;
			
			public const int boy = 2131820616;
			
			public const int branchs_reload_soon = 2131820618;
			
			public const int branch_select = 2131820617;
			
			public const int browser = 2131820619;
			
			public const int button_apply = 2131820620;
			
			public const int button_apply_default = 2131820621;
			
			public const int button_back = 2131820622;
			
			public const int button_ok = 2131820623;
			
			public const int button_original = 2131820624;
			
			public const int button_preview = 2131820625;
			
			public const int button_sure = 2131820626;
			
			public const int button_sure_default = 2131820627;
			
			public const int cafe_bazzar_not_found = 2131820628;
			
			public const int camera = 2131820629;
			
			public const int camera_access_denied = 2131820630;
			
			public const int camera_inuse = 2131820631;
			
			public const int cancel = 2131820632;
			
			public const int CancelDownload = 2131820545;
			
			public const int CancelDownloadText = 2131820546;
			
			public const int canceled = 2131820633;
			
			public const int cannot_exit_from_online_teach = 2131820634;
			
			public const int cannot_see_future_session_details = 2131820635;
			
			public const int cannot_see_sessions_not_started_files = 2131820636;
			
			public const int cant_offline_training_below_api_16 = 2131820637;
			
			public const int cant_online_payment_below_api_16 = 2131820638;
			
			public const int cant_open_below_api_19 = 2131820639;
			
			public const int capacity = 2131820640;
			
			public const int captcha_code = 2131820641;
			
			public const int character_counter_content_description = 2131820642;
			
			public const int character_counter_overflowed_content_description = 2131820643;
			
			public const int character_counter_pattern = 2131820644;
			
			public const int chat_room = 2131820645;
			
			public const int check_code = 2131820646;
			
			public const int check_net_access_and_reenter = 2131820647;
			
			public const int chip_text = 2131820648;
			
			public const int clas = 2131820649;
			
			public const int class_filecount = 2131820650;
			
			public const int class_remaining = 2131820651;
			
			public const int class_scores = 2131820652;
			
			public const int class_title = 2131820653;
			
			public const int clear_text_end_icon_content_description = 2131820654;
			
			public const int common_google_play_services_unknown_issue = 2131820655;
			
			public const int compress_picture = 2131820656;
			
			public const int compress_picture_question = 2131820657;
			
			public const int compress_video = 2131820658;
			
			public const int compress_video_question = 2131820659;
			
			public const int config_update_changes = 2131820660;
			
			public const int Confirmation = 2131820547;
			
			public const int connection_failed = 2131820661;
			
			public const int contacts = 2131820662;
			
			public const int continue_register = 2131820663;
			
			public const int copied = 2131820664;
			
			public const int copy = 2131820665;
			
			public const int copy_toast_msg = 2131820666;
			
			public const int corrected = 2131820667;
			
			public const int Correction = 2131820548;
			
			public const int course = 2131820668;
			
			public const int course_name = 2131820669;
			
			public const int course_title = 2131820670;
			
			public const int curent_online_class = 2131820671;
			
			public const int current_password_title = 2131820672;
			
			public const int current_session = 2131820673;
			
			public const int current_version = 2131820674;
			
			public const int date = 2131820675;
			
			public const int debits = 2131820676;
			
			public const int default_web_client_id = 2131820677;
			
			public const int delete = 2131820678;
			
			public const int delete_image = 2131820679;
			
			public const int delete_message = 2131820680;
			
			public const int delete_message_desc = 2131820681;
			
			public const int delete_message_group_desc = 2131820682;
			
			public const int desc = 2131820683;
			
			public const int desc_title = 2131820684;
			
			public const int details = 2131820685;
			
			public const int device_runner = 2131820686;
			
			public const int dialog_cancel = 2131820687;
			
			public const int dialog_ok = 2131820688;
			
			public const int discount = 2131820689;
			
			public const int discount_code = 2131820690;
			
			public const int discription = 2131820691;
			
			public const int dissuasion = 2131820692;
			
			public const int done = 2131820694;
			
			public const int done_homwork = 2131820695;
			
			public const int do_u_want_save_practice = 2131820693;
			
			public const int dont_show_again = 2131820696;
			
			public const int dont_update = 2131820697;
			
			public const int dot_icon = 2131820698;
			
			public const int double_back_to_exit = 2131820699;
			
			public const int double_press_to_exit = 2131820700;
			
			public const int download = 2131820701;
			
			public const int download_new_update = 2131820702;
			
			public const int edit = 2131820703;
			
			public const int educational_calendar = 2131820705;
			
			public const int edu_file = 2131820704;
			
			public const int empty_text = 2131820706;
			
			public const int end = 2131820707;
			
			public const int enter_birthday = 2131820708;
			
			public const int enter_code = 2131820709;
			
			public const int enter_lastname = 2131820710;
			
			public const int enter_mobile = 2131820711;
			
			public const int enter_name = 2131820712;
			
			public const int enter_password = 2131820714;
			
			public const int enter_survey = 2131820715;
			
			public const int enter_validate_code = 2131820716;
			
			public const int enter_validate_mobile = 2131820717;
			
			public const int entrance = 2131820718;
			
			public const int error = 2131820719;
			
			public const int error_create_direcotry_ftp = 2131820720;
			
			public const int error_field_required = 2131820721;
			
			public const int error_file_type = 2131820722;
			
			public const int error_icon_content_description = 2131820723;
			
			public const int error_in_get_children_info = 2131820724;
			
			public const int error_in_record_voice = 2131820725;
			
			public const int error_incorrect_password = 2131820726;
			
			public const int error_invalid_mobile = 2131820727;
			
			public const int error_invalid_national_code = 2131820728;
			
			public const int error_invalid_password = 2131820729;
			
			public const int error_invalid_standard = 2131820730;
			
			public const int error_no_video_activity = 2131820731;
			
			public const int error_over_count = 2131820732;
			
			public const int error_over_count_default = 2131820733;
			
			public const int error_over_original_count = 2131820734;
			
			public const int error_over_original_size = 2131820735;
			
			public const int error_over_quality = 2131820736;
			
			public const int error_password_not_entered = 2131820737;
			
			public const int error_recovery_password = 2131820738;
			
			public const int error_run_onlinetraining = 2131820739;
			
			public const int error_type_conflict = 2131820740;
			
			public const int error_under_quality = 2131820741;
			
			public const int error_username_required = 2131820742;
			
			public const int exam = 2131820743;
			
			public const int exit = 2131820744;
			
			public const int exposed_dropdown_menu_content_description = 2131820745;
			
			public const int extra_classes = 2131820746;
			
			public const int fab_transformation_scrim_behavior = 2131820747;
			
			public const int fab_transformation_sheet_behavior = 2131820748;
			
			public const int failed = 2131820749;
			
			public const int fallback_menu_item_copy_link = 2131820750;
			
			public const int fallback_menu_item_open_in_browser = 2131820751;
			
			public const int fallback_menu_item_share_link = 2131820752;
			
			public const int fcm_fallback_notification_channel_label = 2131820753;
			
			public const int file = 2131820754;
			
			public const int files_count = 2131820757;
			
			public const int file_preview_err = 2131820755;
			
			public const int file_settings = 2131820756;
			
			public const int final_exam_score = 2131820758;
			
			public const int final_score = 2131820759;
			
			public const int finantial_status = 2131820760;
			
			public const int finish_online_teach_dialog_message = 2131820761;
			
			public const int finish_online_teach_dialog_title = 2131820762;
			
			public const int finish_online_teach_message = 2131820763;
			
			public const int force = 2131820764;
			
			public const int forget_password = 2131820765;
			
			public const int free = 2131820766;
			
			public const int free_capacity = 2131820767;
			
			public const int from = 2131820768;
			
			public const int gallery = 2131820769;
			
			public const int gate_connection_error = 2131820770;
			
			public const int gcm_defaultSenderId = 2131820771;
			
			public const int gender = 2131820772;
			
			public const int girl = 2131820773;
			
			public const int girl_boy = 2131820774;
			
			public const int google_api_key = 2131820775;
			
			public const int google_app_id = 2131820776;
			
			public const int google_crash_reporting_api_key = 2131820777;
			
			public const int google_storage_bucket = 2131820778;
			
			public const int group_members = 2131820779;
			
			public const int has = 2131820780;
			
			public const int hide_bottom_view_on_scroll_behavior = 2131820781;
			
			public const int hintsearchview = 2131820782;
			
			public const int home_page = 2131820783;
			
			public const int homwork_teacher = 2131820784;
			
			public const int http_sys_error = 2131820785;
			
			public const int icon_content_description = 2131820786;
			
			public const int important_test = 2131820787;
			
			public const int information_not_saved = 2131820788;
			
			public const int internal_server_error = 2131820789;
			
			public const int invalid_file = 2131820790;
			
			public const int invalid_national_code = 2131820791;
			
			public const int iran_sans_font = 2131820792;
			
			public const int item_view_role_description = 2131820793;
			
			public const int join_to_class = 2131820794;
			
			public const int language = 2131820795;
			
			public const int language_changed = 2131820796;
			
			public const int lastname = 2131820797;
			
			public const int latency_text = 2131820798;
			
			public const int level_test = 2131820799;
			
			public const int list_session = 2131820800;
			
			public const int list_survey_title = 2131820801;
			
			public const int LOADING = 2131820549;
			
			public const int lock_session = 2131820802;
			
			public const int login = 2131820803;
			
			public const int login_not_recived_info = 2131820804;
			
			public const int login_with_mobile = 2131820805;
			
			public const int login_with_qrcode = 2131820806;
			
			public const int login_with_qrcode_description = 2131820807;
			
			public const int maharat_text = 2131820808;
			
			public const int main_menu_amozeshi = 2131820809;
			
			public const int main_menu_asedqw = 2131820810;
			
			public const int main_menu_certificate = 2131820811;
			
			public const int main_menu_class_score = 2131820812;
			
			public const int main_menu_educational_history = 2131820813;
			
			public const int main_menu_extraclass = 2131820814;
			
			public const int main_menu_haftegi = 2131820815;
			
			public const int main_menu_manage_files = 2131820816;
			
			public const int main_menu_messages = 2131820817;
			
			public const int main_menu_my_shop = 2131820818;
			
			public const int main_menu_online_payment = 2131820819;
			
			public const int main_menu_payment_list = 2131820820;
			
			public const int main_menu_pre_register_class = 2131820821;
			
			public const int main_menu_register_class = 2131820822;
			
			public const int main_menu_shop = 2131820823;
			
			public const int main_menu_shop_group = 2131820824;
			
			public const int main_menu_survey = 2131820825;
			
			public const int main_menu_survey_employee = 2131820826;
			
			public const int main_menu_survey_group = 2131820827;
			
			public const int main_menu_survey_teacher = 2131820828;
			
			public const int main_menu_teach_Offline = 2131820829;
			
			public const int main_menu_teach_online = 2131820830;
			
			public const int main_menu_update_app = 2131820831;
			
			public const int main_menu_workbook = 2131820832;
			
			public const int manage_files_select_class = 2131820833;
			
			public const int material_clock_display_divider = 2131820834;
			
			public const int material_clock_toggle_content_description = 2131820835;
			
			public const int material_hour_selection = 2131820836;
			
			public const int material_hour_suffix = 2131820837;
			
			public const int material_minute_selection = 2131820838;
			
			public const int material_minute_suffix = 2131820839;
			
			public const int material_motion_easing_accelerated = 2131820840;
			
			public const int material_motion_easing_decelerated = 2131820841;
			
			public const int material_motion_easing_emphasized = 2131820842;
			
			public const int material_motion_easing_linear = 2131820843;
			
			public const int material_motion_easing_standard = 2131820844;
			
			public const int material_slider_range_end = 2131820845;
			
			public const int material_slider_range_start = 2131820846;
			
			public const int material_timepicker_am = 2131820847;
			
			public const int material_timepicker_clock_mode_description = 2131820848;
			
			public const int material_timepicker_hour = 2131820849;
			
			public const int material_timepicker_minute = 2131820850;
			
			public const int material_timepicker_pm = 2131820851;
			
			public const int material_timepicker_select_time = 2131820852;
			
			public const int material_timepicker_text_input_mode_description = 2131820853;
			
			public const int max_upload_size = 2131820854;
			
			public const int member = 2131820855;
			
			public const int messages = 2131820856;
			
			public const int mic_inuse = 2131820857;
			
			public const int mid_exam_score = 2131820858;
			
			public const int mobile = 2131820859;
			
			public const int more_information = 2131820860;
			
			public const int mtrl_badge_numberless_content_description = 2131820861;
			
			public const int mtrl_chip_close_icon_content_description = 2131820862;
			
			public const int mtrl_exceed_max_badge_number_content_description = 2131820863;
			
			public const int mtrl_exceed_max_badge_number_suffix = 2131820864;
			
			public const int mtrl_picker_a11y_next_month = 2131820865;
			
			public const int mtrl_picker_a11y_prev_month = 2131820866;
			
			public const int mtrl_picker_announce_current_selection = 2131820867;
			
			public const int mtrl_picker_cancel = 2131820868;
			
			public const int mtrl_picker_confirm = 2131820869;
			
			public const int mtrl_picker_date_header_selected = 2131820870;
			
			public const int mtrl_picker_date_header_title = 2131820871;
			
			public const int mtrl_picker_date_header_unselected = 2131820872;
			
			public const int mtrl_picker_day_of_week_column_header = 2131820873;
			
			public const int mtrl_picker_invalid_format = 2131820874;
			
			public const int mtrl_picker_invalid_format_example = 2131820875;
			
			public const int mtrl_picker_invalid_format_use = 2131820876;
			
			public const int mtrl_picker_invalid_range = 2131820877;
			
			public const int mtrl_picker_navigate_to_year_description = 2131820878;
			
			public const int mtrl_picker_out_of_range = 2131820879;
			
			public const int mtrl_picker_range_header_only_end_selected = 2131820880;
			
			public const int mtrl_picker_range_header_only_start_selected = 2131820881;
			
			public const int mtrl_picker_range_header_selected = 2131820882;
			
			public const int mtrl_picker_range_header_title = 2131820883;
			
			public const int mtrl_picker_range_header_unselected = 2131820884;
			
			public const int mtrl_picker_save = 2131820885;
			
			public const int mtrl_picker_text_input_date_hint = 2131820886;
			
			public const int mtrl_picker_text_input_date_range_end_hint = 2131820887;
			
			public const int mtrl_picker_text_input_date_range_start_hint = 2131820888;
			
			public const int mtrl_picker_text_input_day_abbr = 2131820889;
			
			public const int mtrl_picker_text_input_month_abbr = 2131820890;
			
			public const int mtrl_picker_text_input_year_abbr = 2131820891;
			
			public const int mtrl_picker_toggle_to_calendar_input_mode = 2131820892;
			
			public const int mtrl_picker_toggle_to_day_selection = 2131820893;
			
			public const int mtrl_picker_toggle_to_text_input_mode = 2131820894;
			
			public const int mtrl_picker_toggle_to_year_selection = 2131820895;
			
			public const int mute_notifications = 2131820896;
			
			public const int name = 2131820897;
			
			public const int national_code = 2131820898;
			
			public const int national_code_invalid = 2131820899;
			
			public const int national_code_is_not_in_sys = 2131820900;
			
			public const int new_password_title = 2131820901;
			
			public const int new_update_available = 2131820902;
			
			public const int new_update_badge = 2131820903;
			
			public const int new_version = 2131820904;
			
			public const int next = 2131820905;
			
			public const int next_session = 2131820906;
			
			public const int no = 2131820907;
			
			public const int nothing_for_show = 2131820919;
			
			public const int nothing_inserted = 2131820920;
			
			public const int nothing_selected_for_edit = 2131820921;
			
			public const int notification = 2131820922;
			
			public const int notification_channel_access_to_resources_desc = 2131820923;
			
			public const int notification_channel_access_to_resources_id = 2131820924;
			
			public const int notification_channel_access_to_resources_title = 2131820925;
			
			public const int notification_channel_chat_desc = 2131820926;
			
			public const int notification_channel_chat_id = 2131820927;
			
			public const int notification_channel_chat_title = 2131820928;
			
			public const int notification_channel_sys_msg_desc = 2131820929;
			
			public const int notification_channel_sys_msg_id = 2131820930;
			
			public const int notification_channel_sys_msg_title = 2131820931;
			
			public const int notification_channel_teach_online_desc = 2131820932;
			
			public const int notification_channel_teach_online_id = 2131820933;
			
			public const int notification_channel_teach_online_title = 2131820934;
			
			public const int notification_error_change_internet = 2131820935;
			
			public const int Not_accepted = 2131820550;
			
			public const int not_corrected = 2131820915;
			
			public const int not_have = 2131820916;
			
			public const int not_practice = 2131820917;
			
			public const int not_presence = 2131820918;
			
			public const int no_children_submited_for_u = 2131820908;
			
			public const int no_data_text = 2131820909;
			
			public const int no_entry_text = 2131820910;
			
			public const int no_skill_found = 2131820911;
			
			public const int no_task = 2131820912;
			
			public const int no_terms_found = 2131820913;
			
			public const int no_test = 2131820914;
			
			public const int off = 2131820936;
			
			public const int ok = 2131820937;
			
			public const int oldpass_newpass = 2131820938;
			
			public const int on = 2131820939;
			
			public const int online_class = 2131820940;
			
			public const int online_pay_debit = 2131820941;
			
			public const int online_test = 2131820942;
			
			public const int online_training_not_works_below_api21_message = 2131820943;
			
			public const int online_training_not_works_below_api21_title = 2131820944;
			
			public const int opening_online_training = 2131820945;
			
			public const int operation_failed = 2131820946;
			
			public const int optional = 2131820947;
			
			public const int options = 2131820948;
			
			public const int page_access_denied = 2131820949;
			
			public const int passport = 2131820950;
			
			public const int password_not_edited = 2131820951;
			
			public const int password_success_edited = 2131820952;
			
			public const int password_toggle_content_description = 2131820953;
			
			public const int password_will_be_sms = 2131820954;
			
			public const int path_password_eye = 2131820955;
			
			public const int path_password_eye_mask_strike_through = 2131820956;
			
			public const int path_password_eye_mask_visible = 2131820957;
			
			public const int path_password_strike_through = 2131820958;
			
			public const int pay = 2131820959;
			
			public const int pay_all_session = 2131820960;
			
			public const int pay_ok = 2131820961;
			
			public const int pay_session = 2131820962;
			
			public const int pay_with_discount = 2131820963;
			
			public const int payable_price = 2131820964;
			
			public const int payment = 2131820965;
			
			public const int payment_failed = 2131820966;
			
			public const int payments = 2131820967;
			
			public const int payparts = 2131820968;
			
			public const int person_practice = 2131820969;
			
			public const int person_referral = 2131820970;
			
			public const int photo_grid_capture = 2131820971;
			
			public const int picture_permision_err = 2131820972;
			
			public const int please_select_academy = 2131820973;
			
			public const int please_select_employee = 2131820974;
			
			public const int please_select_teacher = 2131820975;
			
			public const int please_wait = 2131820976;
			
			public const int please_wait_for_load_page = 2131820977;
			
			public const int please_wait_for_recive_data = 2131820978;
			
			public const int pls_answer_all_questions = 2131820979;
			
			public const int pls_select_class = 2131820980;
			
			public const int pls_select_term = 2131820981;
			
			public const int practice_answer = 2131820982;
			
			public const int practice_deadline = 2131820983;
			
			public const int practice_not_done = 2131820984;
			
			public const int practice_pictures = 2131820985;
			
			public const int practice_text = 2131820986;
			
			public const int practices = 2131820987;
			
			public const int pre = 2131820988;
			
			public const int price_title = 2131820989;
			
			public const int pricelogin = 2131820990;
			
			public const int pricesession = 2131820991;
			
			public const int profile = 2131820992;
			
			public const int profile_pic_edited = 2131820993;
			
			public const int profile_pic_not_edited = 2131820994;
			
			public const int project_id = 2131820995;
			
			public const int prompt_mobile = 2131820996;
			
			public const int prompt_national_code = 2131820997;
			
			public const int prompt_password = 2131820998;
			
			public const int prompt_user_name = 2131820999;
			
			public const int question = 2131821000;
			
			public const int questions = 2131821001;
			
			public const int quiz_result_details = 2131821002;
			
			public const int rate_app = 2131821003;
			
			public const int re_type_pass_err = 2131821004;
			
			public const int reciver = 2131821005;
			
			public const int register = 2131821006;
			
			public const int register_offline = 2131821007;
			
			public const int register_online = 2131821008;
			
			public const int reload_online_training = 2131821009;
			
			public const int remind_capacity = 2131821010;
			
			public const int repeat_password_title = 2131821011;
			
			public const int resend = 2131821012;
			
			public const int restore_pass_err = 2131821013;
			
			public const int return_back = 2131821014;
			
			public const int rollcall = 2131821015;
			
			public const int rules = 2131821016;
			
			public const int save_to_downloads = 2131821017;
			
			public const int save_to_gallery = 2131821018;
			
			public const int saved = 2131821019;
			
			public const int scan_barcode_cancled = 2131821020;
			
			public const int search = 2131821021;
			
			public const int search_menu_title = 2131821022;
			
			public const int season_count = 2131821023;
			
			public const int select_academy = 2131821024;
			
			public const int select_branch = 2131821025;
			
			public const int select_class = 2131821026;
			
			public const int select_course = 2131821027;
			
			public const int select_date = 2131821028;
			
			public const int select_item = 2131821029;
			
			public const int select_language = 2131821030;
			
			public const int select_next_step = 2131821031;
			
			public const int select_picture = 2131821032;
			
			public const int select_picture_option = 2131821033;
			
			public const int select_session = 2131821034;
			
			public const int select_term = 2131821035;
			
			public const int send_password = 2131821036;
			
			public const int send_request = 2131821037;
			
			public const int server_data_err = 2131821038;
			
			public const int server_response_error = 2131821039;
			
			public const int session = 2131821040;
			
			public const int session_count = 2131821041;
			
			public const int session_details = 2131821042;
			
			public const int session_practice = 2131821043;
			
			public const int sessioncount = 2131821044;
			
			public const int show = 2131821045;
			
			public const int show_extra_class = 2131821046;
			
			public const int show_more = 2131821047;
			
			public const int show_old_events = 2131821048;
			
			public const int show_teacher_desc = 2131821049;
			
			public const int show_version_and_info_not_recived = 2131821050;
			
			public const int slide_to_cancel = 2131821052;
			
			public const int skip_survey = 2131821051;
			
			public const int sliders_count = 2131821053;
			
			public const int standard_code = 2131821054;
			
			public const int start = 2131821055;
			
			public const int start_app = 2131821056;
			
			public const int start_date = 2131821057;
			
			public const int status_bar_notification_info_overflow = 2131821058;
			
			public const int student_db_not_found = 2131821059;
			
			public const int subject = 2131821060;
			
			public const int submit = 2131821061;
			
			public const int succssful = 2131821062;
			
			public const int sumclock = 2131821063;
			
			public const int survey_questions_not_recived = 2131821065;
			
			public const int survey_success_submitted = 2131821066;
			
			public const int supporter_name = 2131821064;
			
			public const int system_error = 2131821068;
			
			public const int system_error_in_select_student = 2131821069;
			
			public const int system_message = 2131821070;
			
			public const int sys_discount = 2131821067;
			
			public const int taeed = 2131821071;
			
			public const int Take_the_online_test = 2131820551;
			
			public const int task = 2131821072;
			
			public const int task_prompt = 2131821073;
			
			public const int teacher = 2131821074;
			
			public const int teacher_ = 2131821075;
			
			public const int teacher_desc = 2131821076;
			
			public const int teacher_filecount = 2131821077;
			
			public const int teacher_name = 2131821078;
			
			public const int term = 2131821079;
			
			public const int test = 2131821080;
			
			public const int test_files = 2131821081;
			
			public const int text = 2131821082;
			
			public const int textanswer = 2131821083;
			
			public const int three_dot = 2131821084;
			
			public const int thuseday = 2131821085;
			
			public const int time = 2131821086;
			
			public const int title = 2131821087;
			
			public const int to = 2131821088;
			
			public const int Toman = 2131820552;
			
			public const int try_again = 2131821089;
			
			public const int type_a_message = 2131821090;
			
			public const int undone = 2131821093;
			
			public const int unmute_notifications = 2131821094;
			
			public const int un_register_offline = 2131821092;
			
			public const int update = 2131821095;
			
			public const int update_err_text = 2131821096;
			
			public const int update_err_title = 2131821097;
			
			public const int uploading_practice = 2131821100;
			
			public const int uploading_practice_canceled = 2131821101;
			
			public const int upload_error = 2131821098;
			
			public const int upload_file = 2131821099;
			
			public const int using_last_version = 2131821102;
			
			public const int u_r_in_no_branch = 2131821091;
			
			public const int verify_code = 2131821103;
			
			public const int View_all_files = 2131820553;
			
			public const int voicerecorder_notaccsesable = 2131821104;
			
			public const int wait_for_scan_barcode = 2131821105;
			
			public const int wallet = 2131821106;
			
			public const int warning = 2131821107;
			
			public const int welcome_message = 2131821108;
			
			public const int work_book_title = 2131821109;
			
			public const int workbook_saved_in_gallery = 2131821110;
			
			public const int wrong_password = 2131821111;
			
			public const int yes = 2131821112;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
