namespace Member.TORBETOR.Android {
    
    
    public partial class Resource {
        
        public partial class Drawable {
            
            // aapt resource value: 0x7f070006
            public const int abc_ab_share_pack_mtrl_alpha = 2131165190;
            
            // aapt resource value: 0x7f070007
            public const int abc_action_bar_item_background_material = 2131165191;
            
            // aapt resource value: 0x7f070008
            public const int abc_btn_borderless_material = 2131165192;
            
            // aapt resource value: 0x7f070009
            public const int abc_btn_check_material = 2131165193;
            
            // aapt resource value: 0x7f07000a
            public const int abc_btn_check_to_on_mtrl_000 = 2131165194;
            
            // aapt resource value: 0x7f07000b
            public const int abc_btn_check_to_on_mtrl_015 = 2131165195;
            
            // aapt resource value: 0x7f07000c
            public const int abc_btn_colored_material = 2131165196;
            
            // aapt resource value: 0x7f07000d
            public const int abc_btn_default_mtrl_shape = 2131165197;
            
            // aapt resource value: 0x7f07000e
            public const int abc_btn_radio_material = 2131165198;
            
            // aapt resource value: 0x7f07000f
            public const int abc_btn_radio_to_on_mtrl_000 = 2131165199;
            
            // aapt resource value: 0x7f070010
            public const int abc_btn_radio_to_on_mtrl_015 = 2131165200;
            
            // aapt resource value: 0x7f070011
            public const int abc_btn_switch_to_on_mtrl_00001 = 2131165201;
            
            // aapt resource value: 0x7f070012
            public const int abc_btn_switch_to_on_mtrl_00012 = 2131165202;
            
            // aapt resource value: 0x7f070013
            public const int abc_cab_background_internal_bg = 2131165203;
            
            // aapt resource value: 0x7f070014
            public const int abc_cab_background_top_material = 2131165204;
            
            // aapt resource value: 0x7f070015
            public const int abc_cab_background_top_mtrl_alpha = 2131165205;
            
            // aapt resource value: 0x7f070016
            public const int abc_control_background_material = 2131165206;
            
            // aapt resource value: 0x7f070017
            public const int abc_dialog_material_background = 2131165207;
            
            // aapt resource value: 0x7f070018
            public const int abc_edit_text_material = 2131165208;
            
            // aapt resource value: 0x7f070019
            public const int abc_ic_ab_back_material = 2131165209;
            
            // aapt resource value: 0x7f07001a
            public const int abc_ic_arrow_drop_right_black_24dp = 2131165210;
            
            // aapt resource value: 0x7f07001b
            public const int abc_ic_clear_material = 2131165211;
            
            // aapt resource value: 0x7f07001c
            public const int abc_ic_commit_search_api_mtrl_alpha = 2131165212;
            
            // aapt resource value: 0x7f07001d
            public const int abc_ic_go_search_api_material = 2131165213;
            
            // aapt resource value: 0x7f07001e
            public const int abc_ic_menu_copy_mtrl_am_alpha = 2131165214;
            
            // aapt resource value: 0x7f07001f
            public const int abc_ic_menu_cut_mtrl_alpha = 2131165215;
            
            // aapt resource value: 0x7f070020
            public const int abc_ic_menu_overflow_material = 2131165216;
            
            // aapt resource value: 0x7f070021
            public const int abc_ic_menu_paste_mtrl_am_alpha = 2131165217;
            
            // aapt resource value: 0x7f070022
            public const int abc_ic_menu_selectall_mtrl_alpha = 2131165218;
            
            // aapt resource value: 0x7f070023
            public const int abc_ic_menu_share_mtrl_alpha = 2131165219;
            
            // aapt resource value: 0x7f070024
            public const int abc_ic_search_api_material = 2131165220;
            
            // aapt resource value: 0x7f070025
            public const int abc_ic_star_black_16dp = 2131165221;
            
            // aapt resource value: 0x7f070026
            public const int abc_ic_star_black_36dp = 2131165222;
            
            // aapt resource value: 0x7f070027
            public const int abc_ic_star_black_48dp = 2131165223;
            
            // aapt resource value: 0x7f070028
            public const int abc_ic_star_half_black_16dp = 2131165224;
            
            // aapt resource value: 0x7f070029
            public const int abc_ic_star_half_black_36dp = 2131165225;
            
            // aapt resource value: 0x7f07002a
            public const int abc_ic_star_half_black_48dp = 2131165226;
            
            // aapt resource value: 0x7f07002b
            public const int abc_ic_voice_search_api_material = 2131165227;
            
            // aapt resource value: 0x7f07002c
            public const int abc_item_background_holo_dark = 2131165228;
            
            // aapt resource value: 0x7f07002d
            public const int abc_item_background_holo_light = 2131165229;
            
            // aapt resource value: 0x7f07002e
            public const int abc_list_divider_material = 2131165230;
            
            // aapt resource value: 0x7f07002f
            public const int abc_list_divider_mtrl_alpha = 2131165231;
            
            // aapt resource value: 0x7f070030
            public const int abc_list_focused_holo = 2131165232;
            
            // aapt resource value: 0x7f070031
            public const int abc_list_longpressed_holo = 2131165233;
            
            // aapt resource value: 0x7f070032
            public const int abc_list_pressed_holo_dark = 2131165234;
            
            // aapt resource value: 0x7f070033
            public const int abc_list_pressed_holo_light = 2131165235;
            
            // aapt resource value: 0x7f070034
            public const int abc_list_selector_background_transition_holo_dark = 2131165236;
            
            // aapt resource value: 0x7f070035
            public const int abc_list_selector_background_transition_holo_light = 2131165237;
            
            // aapt resource value: 0x7f070036
            public const int abc_list_selector_disabled_holo_dark = 2131165238;
            
            // aapt resource value: 0x7f070037
            public const int abc_list_selector_disabled_holo_light = 2131165239;
            
            // aapt resource value: 0x7f070038
            public const int abc_list_selector_holo_dark = 2131165240;
            
            // aapt resource value: 0x7f070039
            public const int abc_list_selector_holo_light = 2131165241;
            
            // aapt resource value: 0x7f07003a
            public const int abc_menu_hardkey_panel_mtrl_mult = 2131165242;
            
            // aapt resource value: 0x7f07003b
            public const int abc_popup_background_mtrl_mult = 2131165243;
            
            // aapt resource value: 0x7f07003c
            public const int abc_ratingbar_indicator_material = 2131165244;
            
            // aapt resource value: 0x7f07003d
            public const int abc_ratingbar_material = 2131165245;
            
            // aapt resource value: 0x7f07003e
            public const int abc_ratingbar_small_material = 2131165246;
            
            // aapt resource value: 0x7f07003f
            public const int abc_scrubber_control_off_mtrl_alpha = 2131165247;
            
            // aapt resource value: 0x7f070040
            public const int abc_scrubber_control_to_pressed_mtrl_000 = 2131165248;
            
            // aapt resource value: 0x7f070041
            public const int abc_scrubber_control_to_pressed_mtrl_005 = 2131165249;
            
            // aapt resource value: 0x7f070042
            public const int abc_scrubber_primary_mtrl_alpha = 2131165250;
            
            // aapt resource value: 0x7f070043
            public const int abc_scrubber_track_mtrl_alpha = 2131165251;
            
            // aapt resource value: 0x7f070044
            public const int abc_seekbar_thumb_material = 2131165252;
            
            // aapt resource value: 0x7f070045
            public const int abc_seekbar_tick_mark_material = 2131165253;
            
            // aapt resource value: 0x7f070046
            public const int abc_seekbar_track_material = 2131165254;
            
            // aapt resource value: 0x7f070047
            public const int abc_spinner_mtrl_am_alpha = 2131165255;
            
            // aapt resource value: 0x7f070048
            public const int abc_spinner_textfield_background_material = 2131165256;
            
            // aapt resource value: 0x7f070049
            public const int abc_switch_thumb_material = 2131165257;
            
            // aapt resource value: 0x7f07004a
            public const int abc_switch_track_mtrl_alpha = 2131165258;
            
            // aapt resource value: 0x7f07004b
            public const int abc_tab_indicator_material = 2131165259;
            
            // aapt resource value: 0x7f07004c
            public const int abc_tab_indicator_mtrl_alpha = 2131165260;
            
            // aapt resource value: 0x7f07004d
            public const int abc_text_cursor_material = 2131165261;
            
            // aapt resource value: 0x7f07004e
            public const int abc_text_select_handle_left_mtrl_dark = 2131165262;
            
            // aapt resource value: 0x7f07004f
            public const int abc_text_select_handle_left_mtrl_light = 2131165263;
            
            // aapt resource value: 0x7f070050
            public const int abc_text_select_handle_middle_mtrl_dark = 2131165264;
            
            // aapt resource value: 0x7f070051
            public const int abc_text_select_handle_middle_mtrl_light = 2131165265;
            
            // aapt resource value: 0x7f070052
            public const int abc_text_select_handle_right_mtrl_dark = 2131165266;
            
            // aapt resource value: 0x7f070053
            public const int abc_text_select_handle_right_mtrl_light = 2131165267;
            
            // aapt resource value: 0x7f070054
            public const int abc_textfield_activated_mtrl_alpha = 2131165268;
            
            // aapt resource value: 0x7f070055
            public const int abc_textfield_default_mtrl_alpha = 2131165269;
            
            // aapt resource value: 0x7f070056
            public const int abc_textfield_search_activated_mtrl_alpha = 2131165270;
            
            // aapt resource value: 0x7f070057
            public const int abc_textfield_search_default_mtrl_alpha = 2131165271;
            
            // aapt resource value: 0x7f070058
            public const int abc_textfield_search_material = 2131165272;
            
            // aapt resource value: 0x7f070059
            public const int abc_vector_test = 2131165273;
            
            // aapt resource value: 0x7f07005a
            public const int alert_background = 2131165274;
            
            // aapt resource value: 0x7f07005b
            public const int avd_hide_password = 2131165275;
            
            // aapt resource value: 0x7f07005c
            public const int avd_show_password = 2131165276;
            
            // aapt resource value: 0x7f07005d
            public const int cart_icon = 2131165277;
            
            // aapt resource value: 0x7f07005e
            public const int cart_icon_empty = 2131165278;
            
            // aapt resource value: 0x7f07005f
            public const int change_image_icon = 2131165279;
            
            // aapt resource value: 0x7f070060
            public const int common_full_open_on_phone = 2131165280;
            
            // aapt resource value: 0x7f070061
            public const int common_google_signin_btn_icon_dark = 2131165281;
            
            // aapt resource value: 0x7f070062
            public const int common_google_signin_btn_icon_dark_focused = 2131165282;
            
            // aapt resource value: 0x7f070063
            public const int common_google_signin_btn_icon_dark_normal = 2131165283;
            
            // aapt resource value: 0x7f070064
            public const int common_google_signin_btn_icon_dark_normal_background = 2131165284;
            
            // aapt resource value: 0x7f070065
            public const int common_google_signin_btn_icon_disabled = 2131165285;
            
            // aapt resource value: 0x7f070066
            public const int common_google_signin_btn_icon_light = 2131165286;
            
            // aapt resource value: 0x7f070067
            public const int common_google_signin_btn_icon_light_focused = 2131165287;
            
            // aapt resource value: 0x7f070068
            public const int common_google_signin_btn_icon_light_normal = 2131165288;
            
            // aapt resource value: 0x7f070069
            public const int common_google_signin_btn_icon_light_normal_background = 2131165289;
            
            // aapt resource value: 0x7f07006a
            public const int common_google_signin_btn_text_dark = 2131165290;
            
            // aapt resource value: 0x7f07006b
            public const int common_google_signin_btn_text_dark_focused = 2131165291;
            
            // aapt resource value: 0x7f07006c
            public const int common_google_signin_btn_text_dark_normal = 2131165292;
            
            // aapt resource value: 0x7f07006d
            public const int common_google_signin_btn_text_dark_normal_background = 2131165293;
            
            // aapt resource value: 0x7f07006e
            public const int common_google_signin_btn_text_disabled = 2131165294;
            
            // aapt resource value: 0x7f07006f
            public const int common_google_signin_btn_text_light = 2131165295;
            
            // aapt resource value: 0x7f070070
            public const int common_google_signin_btn_text_light_focused = 2131165296;
            
            // aapt resource value: 0x7f070071
            public const int common_google_signin_btn_text_light_normal = 2131165297;
            
            // aapt resource value: 0x7f070072
            public const int common_google_signin_btn_text_light_normal_background = 2131165298;
            
            // aapt resource value: 0x7f070073
            public const int design_bottom_navigation_item_background = 2131165299;
            
            // aapt resource value: 0x7f070074
            public const int design_fab_background = 2131165300;
            
            // aapt resource value: 0x7f070075
            public const int design_ic_visibility = 2131165301;
            
            // aapt resource value: 0x7f070076
            public const int design_ic_visibility_off = 2131165302;
            
            // aapt resource value: 0x7f070077
            public const int design_password_eye = 2131165303;
            
            // aapt resource value: 0x7f070078
            public const int design_snackbar_background = 2131165304;
            
            // aapt resource value: 0x7f070079
            public const int facebook_home_button = 2131165305;
            
            // aapt resource value: 0x7f07007a
            public const int facebook_home_button_new = 2131165306;
            
            // aapt resource value: 0x7f07007b
            public const int full = 2131165307;
            
            // aapt resource value: 0x7f07007c
            public const int fullscreen_exit = 2131165308;
            
            // aapt resource value: 0x7f07007d
            public const int getting_started_background = 2131165309;
            
            // aapt resource value: 0x7f07007e
            public const int googleg_disabled_color_18 = 2131165310;
            
            // aapt resource value: 0x7f07007f
            public const int googleg_standard_color_18 = 2131165311;
            
            // aapt resource value: 0x7f070080
            public const int ic_mtrl_chip_checked_black = 2131165312;
            
            // aapt resource value: 0x7f070081
            public const int ic_mtrl_chip_checked_circle = 2131165313;
            
            // aapt resource value: 0x7f070082
            public const int ic_mtrl_chip_close_circle = 2131165314;
            
            // aapt resource value: 0x7f070083
            public const int icon = 2131165315;
            
            // aapt resource value: 0x7f070084
            public const int instagram_home_button = 2131165316;
            
            // aapt resource value: 0x7f070085
            public const int instagram_home_button_new = 2131165317;
            
            // aapt resource value: 0x7f070086
            public const int login_background = 2131165318;
            
            // aapt resource value: 0x7f070087
            public const int login_background_blurred = 2131165319;
            
            // aapt resource value: 0x7f070088
            public const int media_picker_tab_artists_disabled = 2131165320;
            
            // aapt resource value: 0x7f070089
            public const int media_picker_tab_artists_enabled = 2131165321;
            
            // aapt resource value: 0x7f07008a
            public const int media_picker_tab_current_disabled = 2131165322;
            
            // aapt resource value: 0x7f07008b
            public const int media_picker_tab_current_enabled = 2131165323;
            
            // aapt resource value: 0x7f07008c
            public const int media_picker_tab_playlists_disabled = 2131165324;
            
            // aapt resource value: 0x7f07008d
            public const int media_picker_tab_playlists_enabled = 2131165325;
            
            // aapt resource value: 0x7f07008e
            public const int media_picker_tab_songs_disabled = 2131165326;
            
            // aapt resource value: 0x7f07008f
            public const int media_picker_tab_songs_enabled = 2131165327;
            
            // aapt resource value: 0x7f070090
            public const int member_cover_image_placeholder = 2131165328;
            
            // aapt resource value: 0x7f070091
            public const int member_profile_image_placeholder = 2131165329;
            
            // aapt resource value: 0x7f070092
            public const int menu_button = 2131165330;
            
            // aapt resource value: 0x7f070093
            public const int mtrl_snackbar_background = 2131165331;
            
            // aapt resource value: 0x7f070094
            public const int mtrl_tabs_default_indicator = 2131165332;
            
            // aapt resource value: 0x7f070095
            public const int navigation_empty_icon = 2131165333;
            
            // aapt resource value: 0x7f070096
            public const int notification_action_background = 2131165334;
            
            // aapt resource value: 0x7f070097
            public const int notification_bg = 2131165335;
            
            // aapt resource value: 0x7f070098
            public const int notification_bg_low = 2131165336;
            
            // aapt resource value: 0x7f070099
            public const int notification_bg_low_normal = 2131165337;
            
            // aapt resource value: 0x7f07009a
            public const int notification_bg_low_pressed = 2131165338;
            
            // aapt resource value: 0x7f07009b
            public const int notification_bg_normal = 2131165339;
            
            // aapt resource value: 0x7f07009c
            public const int notification_bg_normal_pressed = 2131165340;
            
            // aapt resource value: 0x7f07009d
            public const int notification_icon_background = 2131165341;
            
            // aapt resource value: 0x7f07009e
            public const int notification_template_icon_bg = 2131165342;
            
            // aapt resource value: 0x7f07009f
            public const int notification_template_icon_low_bg = 2131165343;
            
            // aapt resource value: 0x7f0700a0
            public const int notification_tile_bg = 2131165344;
            
            // aapt resource value: 0x7f0700a1
            public const int notify_panel_notification_icon_bg = 2131165345;
            
            // aapt resource value: 0x7f0700a2
            public const int powered_by_brasalia_logo = 2131165346;
            
            // aapt resource value: 0x7f0700a3
            public const int scan = 2131165347;
            
            // aapt resource value: 0x7f0700a4
            public const int tooltip_frame_dark = 2131165348;
            
            // aapt resource value: 0x7f0700a5
            public const int tooltip_frame_light = 2131165349;
            
            // aapt resource value: 0x7f0700a6
            public const int trainer_cover_image_placeholder = 2131165350;
            
            // aapt resource value: 0x7f0700a7
            public const int trainer_profile_image_placeholder = 2131165351;
            
            // aapt resource value: 0x7f0700a8
            public const int twitter_home_button = 2131165352;
            
            // aapt resource value: 0x7f0700a9
            public const int twitter_home_button_new = 2131165353;
            
            // aapt resource value: 0x7f0700aa
            public const int workout_landing_placeholder = 2131165354;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public partial class Id {
            
            // aapt resource value: 0x7f080006
            public const int action0 = 2131230726;
            
            // aapt resource value: 0x7f080007
            public const int action_bar = 2131230727;
            
            // aapt resource value: 0x7f080008
            public const int action_bar_activity_content = 2131230728;
            
            // aapt resource value: 0x7f080009
            public const int action_bar_container = 2131230729;
            
            // aapt resource value: 0x7f08000a
            public const int action_bar_root = 2131230730;
            
            // aapt resource value: 0x7f08000b
            public const int action_bar_spinner = 2131230731;
            
            // aapt resource value: 0x7f08000c
            public const int action_bar_subtitle = 2131230732;
            
            // aapt resource value: 0x7f08000d
            public const int action_bar_title = 2131230733;
            
            // aapt resource value: 0x7f08000e
            public const int action_container = 2131230734;
            
            // aapt resource value: 0x7f08000f
            public const int action_context_bar = 2131230735;
            
            // aapt resource value: 0x7f080010
            public const int action_divider = 2131230736;
            
            // aapt resource value: 0x7f080011
            public const int action_image = 2131230737;
            
            // aapt resource value: 0x7f080012
            public const int action_menu_divider = 2131230738;
            
            // aapt resource value: 0x7f080013
            public const int action_menu_presenter = 2131230739;
            
            // aapt resource value: 0x7f080014
            public const int action_mode_bar = 2131230740;
            
            // aapt resource value: 0x7f080015
            public const int action_mode_bar_stub = 2131230741;
            
            // aapt resource value: 0x7f080016
            public const int action_mode_close_button = 2131230742;
            
            // aapt resource value: 0x7f080017
            public const int action_text = 2131230743;
            
            // aapt resource value: 0x7f080018
            public const int actions = 2131230744;
            
            // aapt resource value: 0x7f080019
            public const int activity_chooser_view_content = 2131230745;
            
            // aapt resource value: 0x7f08001a
            public const int add = 2131230746;
            
            // aapt resource value: 0x7f08001b
            public const int adjust_height = 2131230747;
            
            // aapt resource value: 0x7f08001c
            public const int adjust_width = 2131230748;
            
            // aapt resource value: 0x7f08001d
            public const int alertTitle = 2131230749;
            
            // aapt resource value: 0x7f08001e
            public const int all = 2131230750;
            
            // aapt resource value: 0x7f080000
            public const int ALT = 2131230720;
            
            // aapt resource value: 0x7f08001f
            public const int always = 2131230751;
            
            // aapt resource value: 0x7f080020
            public const int async = 2131230752;
            
            // aapt resource value: 0x7f080021
            public const int auto = 2131230753;
            
            // aapt resource value: 0x7f080022
            public const int beginning = 2131230754;
            
            // aapt resource value: 0x7f080023
            public const int blocking = 2131230755;
            
            // aapt resource value: 0x7f080024
            public const int bottom = 2131230756;
            
            // aapt resource value: 0x7f080025
            public const int bottomtab_navarea = 2131230757;
            
            // aapt resource value: 0x7f080026
            public const int bottomtab_tabbar = 2131230758;
            
            // aapt resource value: 0x7f080027
            public const int browser_actions_header_text = 2131230759;
            
            // aapt resource value: 0x7f080028
            public const int browser_actions_menu_item_icon = 2131230760;
            
            // aapt resource value: 0x7f080029
            public const int browser_actions_menu_item_text = 2131230761;
            
            // aapt resource value: 0x7f08002a
            public const int browser_actions_menu_items = 2131230762;
            
            // aapt resource value: 0x7f08002b
            public const int browser_actions_menu_view = 2131230763;
            
            // aapt resource value: 0x7f08002c
            public const int buttonPanel = 2131230764;
            
            // aapt resource value: 0x7f08002d
            public const int cancel_action = 2131230765;
            
            // aapt resource value: 0x7f08002e
            public const int center = 2131230766;
            
            // aapt resource value: 0x7f08002f
            public const int center_horizontal = 2131230767;
            
            // aapt resource value: 0x7f080030
            public const int center_vertical = 2131230768;
            
            // aapt resource value: 0x7f080031
            public const int checkbox = 2131230769;
            
            // aapt resource value: 0x7f080032
            public const int chronometer = 2131230770;
            
            // aapt resource value: 0x7f080033
            public const int clip_horizontal = 2131230771;
            
            // aapt resource value: 0x7f080034
            public const int clip_vertical = 2131230772;
            
            // aapt resource value: 0x7f080035
            public const int collapseActionView = 2131230773;
            
            // aapt resource value: 0x7f080036
            public const int contact = 2131230774;
            
            // aapt resource value: 0x7f080037
            public const int container = 2131230775;
            
            // aapt resource value: 0x7f080038
            public const int content = 2131230776;
            
            // aapt resource value: 0x7f080039
            public const int contentFrame = 2131230777;
            
            // aapt resource value: 0x7f08003a
            public const int contentPanel = 2131230778;
            
            // aapt resource value: 0x7f08003b
            public const int coordinator = 2131230779;
            
            // aapt resource value: 0x7f080001
            public const int CTRL = 2131230721;
            
            // aapt resource value: 0x7f08003c
            public const int custom = 2131230780;
            
            // aapt resource value: 0x7f08003d
            public const int customPanel = 2131230781;
            
            // aapt resource value: 0x7f08003e
            public const int dark = 2131230782;
            
            // aapt resource value: 0x7f08003f
            public const int date = 2131230783;
            
            // aapt resource value: 0x7f080040
            public const int decor_content_parent = 2131230784;
            
            // aapt resource value: 0x7f080041
            public const int default_activity_button = 2131230785;
            
            // aapt resource value: 0x7f080042
            public const int demote_common_words = 2131230786;
            
            // aapt resource value: 0x7f080043
            public const int demote_rfc822_hostnames = 2131230787;
            
            // aapt resource value: 0x7f080044
            public const int design_bottom_sheet = 2131230788;
            
            // aapt resource value: 0x7f080045
            public const int design_menu_item_action_area = 2131230789;
            
            // aapt resource value: 0x7f080046
            public const int design_menu_item_action_area_stub = 2131230790;
            
            // aapt resource value: 0x7f080047
            public const int design_menu_item_text = 2131230791;
            
            // aapt resource value: 0x7f080048
            public const int design_navigation_view = 2131230792;
            
            // aapt resource value: 0x7f080049
            public const int disableHome = 2131230793;
            
            // aapt resource value: 0x7f08004a
            public const int edit_query = 2131230794;
            
            // aapt resource value: 0x7f08004b
            public const int email = 2131230795;
            
            // aapt resource value: 0x7f08004c
            public const int end = 2131230796;
            
            // aapt resource value: 0x7f08004d
            public const int end_padder = 2131230797;
            
            // aapt resource value: 0x7f08004e
            public const int enterAlways = 2131230798;
            
            // aapt resource value: 0x7f08004f
            public const int enterAlwaysCollapsed = 2131230799;
            
            // aapt resource value: 0x7f080050
            public const int exitUntilCollapsed = 2131230800;
            
            // aapt resource value: 0x7f080051
            public const int expand_activities_button = 2131230801;
            
            // aapt resource value: 0x7f080052
            public const int expanded_menu = 2131230802;
            
            // aapt resource value: 0x7f080053
            public const int fill = 2131230803;
            
            // aapt resource value: 0x7f080054
            public const int fill_horizontal = 2131230804;
            
            // aapt resource value: 0x7f080055
            public const int fill_vertical = 2131230805;
            
            // aapt resource value: 0x7f080056
            public const int filled = 2131230806;
            
            // aapt resource value: 0x7f080057
            public const int @fixed = 2131230807;
            
            // aapt resource value: 0x7f080058
            public const int flyoutcontent_appbar = 2131230808;
            
            // aapt resource value: 0x7f080059
            public const int flyoutcontent_recycler = 2131230809;
            
            // aapt resource value: 0x7f08005a
            public const int forever = 2131230810;
            
            // aapt resource value: 0x7f080002
            public const int FUNCTION = 2131230722;
            
            // aapt resource value: 0x7f08005b
            public const int ghost_view = 2131230811;
            
            // aapt resource value: 0x7f08005c
            public const int group_divider = 2131230812;
            
            // aapt resource value: 0x7f08005d
            public const int home = 2131230813;
            
            // aapt resource value: 0x7f08005e
            public const int homeAsUp = 2131230814;
            
            // aapt resource value: 0x7f08005f
            public const int html = 2131230815;
            
            // aapt resource value: 0x7f080060
            public const int icon = 2131230816;
            
            // aapt resource value: 0x7f080061
            public const int icon_group = 2131230817;
            
            // aapt resource value: 0x7f080062
            public const int icon_only = 2131230818;
            
            // aapt resource value: 0x7f080063
            public const int icon_uri = 2131230819;
            
            // aapt resource value: 0x7f080064
            public const int ifRoom = 2131230820;
            
            // aapt resource value: 0x7f080065
            public const int image = 2131230821;
            
            // aapt resource value: 0x7f080066
            public const int index_entity_types = 2131230822;
            
            // aapt resource value: 0x7f080067
            public const int info = 2131230823;
            
            // aapt resource value: 0x7f080068
            public const int instant_message = 2131230824;
            
            // aapt resource value: 0x7f080069
            public const int intent_action = 2131230825;
            
            // aapt resource value: 0x7f08006a
            public const int intent_activity = 2131230826;
            
            // aapt resource value: 0x7f08006b
            public const int intent_data = 2131230827;
            
            // aapt resource value: 0x7f08006c
            public const int intent_data_id = 2131230828;
            
            // aapt resource value: 0x7f08006d
            public const int intent_extra_data = 2131230829;
            
            // aapt resource value: 0x7f08006e
            public const int italic = 2131230830;
            
            // aapt resource value: 0x7f08006f
            public const int item_touch_helper_previous_elevation = 2131230831;
            
            // aapt resource value: 0x7f080070
            public const int labeled = 2131230832;
            
            // aapt resource value: 0x7f080071
            public const int largeLabel = 2131230833;
            
            // aapt resource value: 0x7f080072
            public const int large_icon_uri = 2131230834;
            
            // aapt resource value: 0x7f080073
            public const int left = 2131230835;
            
            // aapt resource value: 0x7f080074
            public const int left_text = 2131230836;
            
            // aapt resource value: 0x7f080075
            public const int light = 2131230837;
            
            // aapt resource value: 0x7f080076
            public const int line1 = 2131230838;
            
            // aapt resource value: 0x7f080077
            public const int line3 = 2131230839;
            
            // aapt resource value: 0x7f080078
            public const int listMode = 2131230840;
            
            // aapt resource value: 0x7f080079
            public const int list_item = 2131230841;
            
            // aapt resource value: 0x7f08007a
            public const int main_appbar = 2131230842;
            
            // aapt resource value: 0x7f08007b
            public const int main_tablayout = 2131230843;
            
            // aapt resource value: 0x7f08007c
            public const int main_toolbar = 2131230844;
            
            // aapt resource value: 0x7f08007d
            public const int main_viewpager = 2131230845;
            
            // aapt resource value: 0x7f08007e
            public const int masked = 2131230846;
            
            // aapt resource value: 0x7f08007f
            public const int match_global_nicknames = 2131230847;
            
            // aapt resource value: 0x7f080080
            public const int media_actions = 2131230848;
            
            // aapt resource value: 0x7f080081
            public const int message = 2131230849;
            
            // aapt resource value: 0x7f080003
            public const int META = 2131230723;
            
            // aapt resource value: 0x7f080082
            public const int middle = 2131230850;
            
            // aapt resource value: 0x7f080083
            public const int mini = 2131230851;
            
            // aapt resource value: 0x7f080084
            public const int mtrl_child_content_container = 2131230852;
            
            // aapt resource value: 0x7f080085
            public const int mtrl_internal_children_alpha_tag = 2131230853;
            
            // aapt resource value: 0x7f080086
            public const int multiply = 2131230854;
            
            // aapt resource value: 0x7f080087
            public const int navigation_header_container = 2131230855;
            
            // aapt resource value: 0x7f080088
            public const int never = 2131230856;
            
            // aapt resource value: 0x7f080089
            public const int none = 2131230857;
            
            // aapt resource value: 0x7f08008a
            public const int normal = 2131230858;
            
            // aapt resource value: 0x7f08008b
            public const int notification_background = 2131230859;
            
            // aapt resource value: 0x7f08008c
            public const int notification_main_column = 2131230860;
            
            // aapt resource value: 0x7f08008d
            public const int notification_main_column_container = 2131230861;
            
            // aapt resource value: 0x7f08008e
            public const int omnibox_title_section = 2131230862;
            
            // aapt resource value: 0x7f08008f
            public const int omnibox_url_section = 2131230863;
            
            // aapt resource value: 0x7f080090
            public const int outline = 2131230864;
            
            // aapt resource value: 0x7f080091
            public const int parallax = 2131230865;
            
            // aapt resource value: 0x7f080092
            public const int parentPanel = 2131230866;
            
            // aapt resource value: 0x7f080093
            public const int parent_matrix = 2131230867;
            
            // aapt resource value: 0x7f080094
            public const int pin = 2131230868;
            
            // aapt resource value: 0x7f080095
            public const int plain = 2131230869;
            
            // aapt resource value: 0x7f080096
            public const int progress_bar = 2131230870;
            
            // aapt resource value: 0x7f080097
            public const int progress_circular = 2131230871;
            
            // aapt resource value: 0x7f080098
            public const int progress_horizontal = 2131230872;
            
            // aapt resource value: 0x7f080099
            public const int radio = 2131230873;
            
            // aapt resource value: 0x7f08009a
            public const int rfc822 = 2131230874;
            
            // aapt resource value: 0x7f08009b
            public const int right = 2131230875;
            
            // aapt resource value: 0x7f08009c
            public const int right_icon = 2131230876;
            
            // aapt resource value: 0x7f08009d
            public const int right_side = 2131230877;
            
            // aapt resource value: 0x7f08009e
            public const int right_text = 2131230878;
            
            // aapt resource value: 0x7f08009f
            public const int save_image_matrix = 2131230879;
            
            // aapt resource value: 0x7f0800a0
            public const int save_non_transition_alpha = 2131230880;
            
            // aapt resource value: 0x7f0800a1
            public const int save_scale_type = 2131230881;
            
            // aapt resource value: 0x7f0800a2
            public const int screen = 2131230882;
            
            // aapt resource value: 0x7f0800a3
            public const int scroll = 2131230883;
            
            // aapt resource value: 0x7f0800a7
            public const int scrollable = 2131230887;
            
            // aapt resource value: 0x7f0800a4
            public const int scrollIndicatorDown = 2131230884;
            
            // aapt resource value: 0x7f0800a5
            public const int scrollIndicatorUp = 2131230885;
            
            // aapt resource value: 0x7f0800a6
            public const int scrollView = 2131230886;
            
            // aapt resource value: 0x7f0800a8
            public const int search_badge = 2131230888;
            
            // aapt resource value: 0x7f0800a9
            public const int search_bar = 2131230889;
            
            // aapt resource value: 0x7f0800aa
            public const int search_button = 2131230890;
            
            // aapt resource value: 0x7f0800ab
            public const int search_close_btn = 2131230891;
            
            // aapt resource value: 0x7f0800ac
            public const int search_edit_frame = 2131230892;
            
            // aapt resource value: 0x7f0800ad
            public const int search_go_btn = 2131230893;
            
            // aapt resource value: 0x7f0800ae
            public const int search_mag_icon = 2131230894;
            
            // aapt resource value: 0x7f0800af
            public const int search_plate = 2131230895;
            
            // aapt resource value: 0x7f0800b0
            public const int search_src_text = 2131230896;
            
            // aapt resource value: 0x7f0800b1
            public const int search_voice_btn = 2131230897;
            
            // aapt resource value: 0x7f0800b2
            public const int select_dialog_listview = 2131230898;
            
            // aapt resource value: 0x7f0800b3
            public const int selected = 2131230899;
            
            // aapt resource value: 0x7f0800b4
            public const int shellcontent_appbar = 2131230900;
            
            // aapt resource value: 0x7f0800b5
            public const int shellcontent_toolbar = 2131230901;
            
            // aapt resource value: 0x7f080004
            public const int SHIFT = 2131230724;
            
            // aapt resource value: 0x7f0800b6
            public const int shortcut = 2131230902;
            
            // aapt resource value: 0x7f0800b7
            public const int showCustom = 2131230903;
            
            // aapt resource value: 0x7f0800b8
            public const int showHome = 2131230904;
            
            // aapt resource value: 0x7f0800b9
            public const int showTitle = 2131230905;
            
            // aapt resource value: 0x7f0800ba
            public const int sliding_tabs = 2131230906;
            
            // aapt resource value: 0x7f0800bb
            public const int smallLabel = 2131230907;
            
            // aapt resource value: 0x7f0800bc
            public const int snackbar_action = 2131230908;
            
            // aapt resource value: 0x7f0800bd
            public const int snackbar_text = 2131230909;
            
            // aapt resource value: 0x7f0800be
            public const int snap = 2131230910;
            
            // aapt resource value: 0x7f0800bf
            public const int snapMargins = 2131230911;
            
            // aapt resource value: 0x7f0800c0
            public const int spacer = 2131230912;
            
            // aapt resource value: 0x7f0800c1
            public const int split_action_bar = 2131230913;
            
            // aapt resource value: 0x7f0800c2
            public const int src_atop = 2131230914;
            
            // aapt resource value: 0x7f0800c3
            public const int src_in = 2131230915;
            
            // aapt resource value: 0x7f0800c4
            public const int src_over = 2131230916;
            
            // aapt resource value: 0x7f0800c5
            public const int standard = 2131230917;
            
            // aapt resource value: 0x7f0800c6
            public const int start = 2131230918;
            
            // aapt resource value: 0x7f0800c7
            public const int status_bar_latest_event_content = 2131230919;
            
            // aapt resource value: 0x7f0800c8
            public const int stretch = 2131230920;
            
            // aapt resource value: 0x7f0800c9
            public const int submenuarrow = 2131230921;
            
            // aapt resource value: 0x7f0800ca
            public const int submit_area = 2131230922;
            
            // aapt resource value: 0x7f080005
            public const int SYM = 2131230725;
            
            // aapt resource value: 0x7f0800cb
            public const int tabMode = 2131230923;
            
            // aapt resource value: 0x7f0800cc
            public const int tag_transition_group = 2131230924;
            
            // aapt resource value: 0x7f0800cd
            public const int tag_unhandled_key_event_manager = 2131230925;
            
            // aapt resource value: 0x7f0800ce
            public const int tag_unhandled_key_listeners = 2131230926;
            
            // aapt resource value: 0x7f0800cf
            public const int text = 2131230927;
            
            // aapt resource value: 0x7f0800d0
            public const int text1 = 2131230928;
            
            // aapt resource value: 0x7f0800d1
            public const int text2 = 2131230929;
            
            // aapt resource value: 0x7f0800d6
            public const int textinput_counter = 2131230934;
            
            // aapt resource value: 0x7f0800d7
            public const int textinput_error = 2131230935;
            
            // aapt resource value: 0x7f0800d8
            public const int textinput_helper_text = 2131230936;
            
            // aapt resource value: 0x7f0800d2
            public const int textSpacerNoButtons = 2131230930;
            
            // aapt resource value: 0x7f0800d3
            public const int textSpacerNoTitle = 2131230931;
            
            // aapt resource value: 0x7f0800d4
            public const int textStart = 2131230932;
            
            // aapt resource value: 0x7f0800d5
            public const int text_input_password_toggle = 2131230933;
            
            // aapt resource value: 0x7f0800d9
            public const int thing_proto = 2131230937;
            
            // aapt resource value: 0x7f0800da
            public const int time = 2131230938;
            
            // aapt resource value: 0x7f0800db
            public const int title = 2131230939;
            
            // aapt resource value: 0x7f0800dc
            public const int titleDividerNoCustom = 2131230940;
            
            // aapt resource value: 0x7f0800dd
            public const int title_template = 2131230941;
            
            // aapt resource value: 0x7f0800de
            public const int toolbar = 2131230942;
            
            // aapt resource value: 0x7f0800df
            public const int top = 2131230943;
            
            // aapt resource value: 0x7f0800e0
            public const int topPanel = 2131230944;
            
            // aapt resource value: 0x7f0800e1
            public const int touch_outside = 2131230945;
            
            // aapt resource value: 0x7f0800e2
            public const int transition_current_scene = 2131230946;
            
            // aapt resource value: 0x7f0800e3
            public const int transition_layout_save = 2131230947;
            
            // aapt resource value: 0x7f0800e4
            public const int transition_position = 2131230948;
            
            // aapt resource value: 0x7f0800e5
            public const int transition_scene_layoutid_cache = 2131230949;
            
            // aapt resource value: 0x7f0800e6
            public const int transition_transform = 2131230950;
            
            // aapt resource value: 0x7f0800e7
            public const int uniform = 2131230951;
            
            // aapt resource value: 0x7f0800e8
            public const int unlabeled = 2131230952;
            
            // aapt resource value: 0x7f0800e9
            public const int up = 2131230953;
            
            // aapt resource value: 0x7f0800ea
            public const int url = 2131230954;
            
            // aapt resource value: 0x7f0800eb
            public const int useLogo = 2131230955;
            
            // aapt resource value: 0x7f0800ec
            public const int view_offset_helper = 2131230956;
            
            // aapt resource value: 0x7f0800ed
            public const int visible = 2131230957;
            
            // aapt resource value: 0x7f0800ee
            public const int wide = 2131230958;
            
            // aapt resource value: 0x7f0800ef
            public const int withText = 2131230959;
            
            // aapt resource value: 0x7f0800f0
            public const int wrap_content = 2131230960;
            
            static Id() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id() {
            }
        }
        
        public partial class Integer {
            
            // aapt resource value: 0x7f090000
            public const int abc_config_activityDefaultDur = 2131296256;
            
            // aapt resource value: 0x7f090001
            public const int abc_config_activityShortDur = 2131296257;
            
            // aapt resource value: 0x7f090002
            public const int app_bar_elevation_anim_duration = 2131296258;
            
            // aapt resource value: 0x7f090003
            public const int bottom_sheet_slide_duration = 2131296259;
            
            // aapt resource value: 0x7f090004
            public const int cancel_button_image_alpha = 2131296260;
            
            // aapt resource value: 0x7f090005
            public const int config_tooltipAnimTime = 2131296261;
            
            // aapt resource value: 0x7f090006
            public const int design_snackbar_text_max_lines = 2131296262;
            
            // aapt resource value: 0x7f090007
            public const int design_tab_indicator_anim_duration_ms = 2131296263;
            
            // aapt resource value: 0x7f090008
            public const int google_play_services_version = 2131296264;
            
            // aapt resource value: 0x7f090009
            public const int hide_password_duration = 2131296265;
            
            // aapt resource value: 0x7f09000a
            public const int mtrl_btn_anim_delay_ms = 2131296266;
            
            // aapt resource value: 0x7f09000b
            public const int mtrl_btn_anim_duration_ms = 2131296267;
            
            // aapt resource value: 0x7f09000c
            public const int mtrl_chip_anim_duration = 2131296268;
            
            // aapt resource value: 0x7f09000d
            public const int mtrl_tab_indicator_anim_duration_ms = 2131296269;
            
            // aapt resource value: 0x7f09000e
            public const int show_password_duration = 2131296270;
            
            // aapt resource value: 0x7f09000f
            public const int status_bar_notification_info_maxnum = 2131296271;
            
            static Integer() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Integer() {
            }
        }
        
        public partial class Interpolator {
            
            // aapt resource value: 0x7f0a0000
            public const int mtrl_fast_out_linear_in = 2131361792;
            
            // aapt resource value: 0x7f0a0001
            public const int mtrl_fast_out_slow_in = 2131361793;
            
            // aapt resource value: 0x7f0a0002
            public const int mtrl_linear = 2131361794;
            
            // aapt resource value: 0x7f0a0003
            public const int mtrl_linear_out_slow_in = 2131361795;
            
            static Interpolator() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Interpolator() {
            }
        }
        
        public partial class Layout {
            
            // aapt resource value: 0x7f0b001c
            public const int BottomTabLayout = 2131427356;
            
            // aapt resource value: 0x7f0b0000
            public const int abc_action_bar_title_item = 2131427328;
            
            // aapt resource value: 0x7f0b0001
            public const int abc_action_bar_up_container = 2131427329;
            
            // aapt resource value: 0x7f0b0002
            public const int abc_action_menu_item_layout = 2131427330;
            
            // aapt resource value: 0x7f0b0003
            public const int abc_action_menu_layout = 2131427331;
            
            // aapt resource value: 0x7f0b0004
            public const int abc_action_mode_bar = 2131427332;
            
            // aapt resource value: 0x7f0b0005
            public const int abc_action_mode_close_item_material = 2131427333;
            
            // aapt resource value: 0x7f0b0006
            public const int abc_activity_chooser_view = 2131427334;
            
            // aapt resource value: 0x7f0b0007
            public const int abc_activity_chooser_view_list_item = 2131427335;
            
            // aapt resource value: 0x7f0b0008
            public const int abc_alert_dialog_button_bar_material = 2131427336;
            
            // aapt resource value: 0x7f0b0009
            public const int abc_alert_dialog_material = 2131427337;
            
            // aapt resource value: 0x7f0b000a
            public const int abc_alert_dialog_title_material = 2131427338;
            
            // aapt resource value: 0x7f0b000b
            public const int abc_cascading_menu_item_layout = 2131427339;
            
            // aapt resource value: 0x7f0b000c
            public const int abc_dialog_title_material = 2131427340;
            
            // aapt resource value: 0x7f0b000d
            public const int abc_expanded_menu_layout = 2131427341;
            
            // aapt resource value: 0x7f0b000e
            public const int abc_list_menu_item_checkbox = 2131427342;
            
            // aapt resource value: 0x7f0b000f
            public const int abc_list_menu_item_icon = 2131427343;
            
            // aapt resource value: 0x7f0b0010
            public const int abc_list_menu_item_layout = 2131427344;
            
            // aapt resource value: 0x7f0b0011
            public const int abc_list_menu_item_radio = 2131427345;
            
            // aapt resource value: 0x7f0b0012
            public const int abc_popup_menu_header_item_layout = 2131427346;
            
            // aapt resource value: 0x7f0b0013
            public const int abc_popup_menu_item_layout = 2131427347;
            
            // aapt resource value: 0x7f0b0014
            public const int abc_screen_content_include = 2131427348;
            
            // aapt resource value: 0x7f0b0015
            public const int abc_screen_simple = 2131427349;
            
            // aapt resource value: 0x7f0b0016
            public const int abc_screen_simple_overlay_action_mode = 2131427350;
            
            // aapt resource value: 0x7f0b0017
            public const int abc_screen_toolbar = 2131427351;
            
            // aapt resource value: 0x7f0b0018
            public const int abc_search_dropdown_item_icons_2line = 2131427352;
            
            // aapt resource value: 0x7f0b0019
            public const int abc_search_view = 2131427353;
            
            // aapt resource value: 0x7f0b001a
            public const int abc_select_dialog_material = 2131427354;
            
            // aapt resource value: 0x7f0b001b
            public const int abc_tooltip = 2131427355;
            
            // aapt resource value: 0x7f0b001d
            public const int browser_actions_context_menu_page = 2131427357;
            
            // aapt resource value: 0x7f0b001e
            public const int browser_actions_context_menu_row = 2131427358;
            
            // aapt resource value: 0x7f0b001f
            public const int control_panel_layout = 2131427359;
            
            // aapt resource value: 0x7f0b0020
            public const int design_bottom_navigation_item = 2131427360;
            
            // aapt resource value: 0x7f0b0021
            public const int design_bottom_sheet_dialog = 2131427361;
            
            // aapt resource value: 0x7f0b0022
            public const int design_layout_snackbar = 2131427362;
            
            // aapt resource value: 0x7f0b0023
            public const int design_layout_snackbar_include = 2131427363;
            
            // aapt resource value: 0x7f0b0024
            public const int design_layout_tab_icon = 2131427364;
            
            // aapt resource value: 0x7f0b0025
            public const int design_layout_tab_text = 2131427365;
            
            // aapt resource value: 0x7f0b0026
            public const int design_menu_item_action_area = 2131427366;
            
            // aapt resource value: 0x7f0b0027
            public const int design_navigation_item = 2131427367;
            
            // aapt resource value: 0x7f0b0028
            public const int design_navigation_item_header = 2131427368;
            
            // aapt resource value: 0x7f0b0029
            public const int design_navigation_item_separator = 2131427369;
            
            // aapt resource value: 0x7f0b002a
            public const int design_navigation_item_subheader = 2131427370;
            
            // aapt resource value: 0x7f0b002b
            public const int design_navigation_menu = 2131427371;
            
            // aapt resource value: 0x7f0b002c
            public const int design_navigation_menu_item = 2131427372;
            
            // aapt resource value: 0x7f0b002d
            public const int design_text_input_password_icon = 2131427373;
            
            // aapt resource value: 0x7f0b002e
            public const int FlyoutContent = 2131427374;
            
            // aapt resource value: 0x7f0b002f
            public const int mtrl_layout_snackbar = 2131427375;
            
            // aapt resource value: 0x7f0b0030
            public const int mtrl_layout_snackbar_include = 2131427376;
            
            // aapt resource value: 0x7f0b0031
            public const int notification_action = 2131427377;
            
            // aapt resource value: 0x7f0b0032
            public const int notification_action_tombstone = 2131427378;
            
            // aapt resource value: 0x7f0b0033
            public const int notification_media_action = 2131427379;
            
            // aapt resource value: 0x7f0b0034
            public const int notification_media_cancel_action = 2131427380;
            
            // aapt resource value: 0x7f0b0035
            public const int notification_template_big_media = 2131427381;
            
            // aapt resource value: 0x7f0b0036
            public const int notification_template_big_media_custom = 2131427382;
            
            // aapt resource value: 0x7f0b0037
            public const int notification_template_big_media_narrow = 2131427383;
            
            // aapt resource value: 0x7f0b0038
            public const int notification_template_big_media_narrow_custom = 2131427384;
            
            // aapt resource value: 0x7f0b0039
            public const int notification_template_custom_big = 2131427385;
            
            // aapt resource value: 0x7f0b003a
            public const int notification_template_icon_group = 2131427386;
            
            // aapt resource value: 0x7f0b003b
            public const int notification_template_lines_media = 2131427387;
            
            // aapt resource value: 0x7f0b003c
            public const int notification_template_media = 2131427388;
            
            // aapt resource value: 0x7f0b003d
            public const int notification_template_media_custom = 2131427389;
            
            // aapt resource value: 0x7f0b003e
            public const int notification_template_part_chronometer = 2131427390;
            
            // aapt resource value: 0x7f0b003f
            public const int notification_template_part_time = 2131427391;
            
            // aapt resource value: 0x7f0b0040
            public const int RootLayout = 2131427392;
            
            // aapt resource value: 0x7f0b0041
            public const int select_dialog_item_material = 2131427393;
            
            // aapt resource value: 0x7f0b0042
            public const int select_dialog_multichoice_material = 2131427394;
            
            // aapt resource value: 0x7f0b0043
            public const int select_dialog_singlechoice_material = 2131427395;
            
            // aapt resource value: 0x7f0b0044
            public const int ShellContent = 2131427396;
            
            // aapt resource value: 0x7f0b0045
            public const int support_simple_spinner_dropdown_item = 2131427397;
            
            // aapt resource value: 0x7f0b0046
            public const int Tabbar = 2131427398;
            
            // aapt resource value: 0x7f0b0047
            public const int Toolbar = 2131427399;
            
            // aapt resource value: 0x7f0b0048
            public const int zxingscanneractivitylayout = 2131427400;
            
            // aapt resource value: 0x7f0b0049
            public const int zxingscannerfragmentlayout = 2131427401;
            
            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }
        
        public partial class String {
            
            // aapt resource value: 0x7f0c0000
            public const int abc_action_bar_home_description = 2131492864;
            
            // aapt resource value: 0x7f0c0001
            public const int abc_action_bar_up_description = 2131492865;
            
            // aapt resource value: 0x7f0c0002
            public const int abc_action_menu_overflow_description = 2131492866;
            
            // aapt resource value: 0x7f0c0003
            public const int abc_action_mode_done = 2131492867;
            
            // aapt resource value: 0x7f0c0004
            public const int abc_activity_chooser_view_see_all = 2131492868;
            
            // aapt resource value: 0x7f0c0005
            public const int abc_activitychooserview_choose_application = 2131492869;
            
            // aapt resource value: 0x7f0c0006
            public const int abc_capital_off = 2131492870;
            
            // aapt resource value: 0x7f0c0007
            public const int abc_capital_on = 2131492871;
            
            // aapt resource value: 0x7f0c0008
            public const int abc_font_family_body_1_material = 2131492872;
            
            // aapt resource value: 0x7f0c0009
            public const int abc_font_family_body_2_material = 2131492873;
            
            // aapt resource value: 0x7f0c000a
            public const int abc_font_family_button_material = 2131492874;
            
            // aapt resource value: 0x7f0c000b
            public const int abc_font_family_caption_material = 2131492875;
            
            // aapt resource value: 0x7f0c000c
            public const int abc_font_family_display_1_material = 2131492876;
            
            // aapt resource value: 0x7f0c000d
            public const int abc_font_family_display_2_material = 2131492877;
            
            // aapt resource value: 0x7f0c000e
            public const int abc_font_family_display_3_material = 2131492878;
            
            // aapt resource value: 0x7f0c000f
            public const int abc_font_family_display_4_material = 2131492879;
            
            // aapt resource value: 0x7f0c0010
            public const int abc_font_family_headline_material = 2131492880;
            
            // aapt resource value: 0x7f0c0011
            public const int abc_font_family_menu_material = 2131492881;
            
            // aapt resource value: 0x7f0c0012
            public const int abc_font_family_subhead_material = 2131492882;
            
            // aapt resource value: 0x7f0c0013
            public const int abc_font_family_title_material = 2131492883;
            
            // aapt resource value: 0x7f0c0014
            public const int abc_menu_alt_shortcut_label = 2131492884;
            
            // aapt resource value: 0x7f0c0015
            public const int abc_menu_ctrl_shortcut_label = 2131492885;
            
            // aapt resource value: 0x7f0c0016
            public const int abc_menu_delete_shortcut_label = 2131492886;
            
            // aapt resource value: 0x7f0c0017
            public const int abc_menu_enter_shortcut_label = 2131492887;
            
            // aapt resource value: 0x7f0c0018
            public const int abc_menu_function_shortcut_label = 2131492888;
            
            // aapt resource value: 0x7f0c0019
            public const int abc_menu_meta_shortcut_label = 2131492889;
            
            // aapt resource value: 0x7f0c001a
            public const int abc_menu_shift_shortcut_label = 2131492890;
            
            // aapt resource value: 0x7f0c001b
            public const int abc_menu_space_shortcut_label = 2131492891;
            
            // aapt resource value: 0x7f0c001c
            public const int abc_menu_sym_shortcut_label = 2131492892;
            
            // aapt resource value: 0x7f0c001d
            public const int abc_prepend_shortcut_label = 2131492893;
            
            // aapt resource value: 0x7f0c001e
            public const int abc_search_hint = 2131492894;
            
            // aapt resource value: 0x7f0c001f
            public const int abc_searchview_description_clear = 2131492895;
            
            // aapt resource value: 0x7f0c0020
            public const int abc_searchview_description_query = 2131492896;
            
            // aapt resource value: 0x7f0c0021
            public const int abc_searchview_description_search = 2131492897;
            
            // aapt resource value: 0x7f0c0022
            public const int abc_searchview_description_submit = 2131492898;
            
            // aapt resource value: 0x7f0c0023
            public const int abc_searchview_description_voice = 2131492899;
            
            // aapt resource value: 0x7f0c0024
            public const int abc_shareactionprovider_share_with = 2131492900;
            
            // aapt resource value: 0x7f0c0025
            public const int abc_shareactionprovider_share_with_application = 2131492901;
            
            // aapt resource value: 0x7f0c0026
            public const int abc_toolbar_collapse_description = 2131492902;
            
            // aapt resource value: 0x7f0c0027
            public const int app_name = 2131492903;
            
            // aapt resource value: 0x7f0c0028
            public const int appbar_scrolling_view_behavior = 2131492904;
            
            // aapt resource value: 0x7f0c0029
            public const int application_name = 2131492905;
            
            // aapt resource value: 0x7f0c002a
            public const int bottom_sheet_behavior = 2131492906;
            
            // aapt resource value: 0x7f0c002b
            public const int character_counter_content_description = 2131492907;
            
            // aapt resource value: 0x7f0c002c
            public const int character_counter_pattern = 2131492908;
            
            // aapt resource value: 0x7f0c002d
            public const int common_google_play_services_enable_button = 2131492909;
            
            // aapt resource value: 0x7f0c002e
            public const int common_google_play_services_enable_text = 2131492910;
            
            // aapt resource value: 0x7f0c002f
            public const int common_google_play_services_enable_title = 2131492911;
            
            // aapt resource value: 0x7f0c0030
            public const int common_google_play_services_install_button = 2131492912;
            
            // aapt resource value: 0x7f0c0031
            public const int common_google_play_services_install_text = 2131492913;
            
            // aapt resource value: 0x7f0c0032
            public const int common_google_play_services_install_title = 2131492914;
            
            // aapt resource value: 0x7f0c0033
            public const int common_google_play_services_notification_channel_name = 2131492915;
            
            // aapt resource value: 0x7f0c0034
            public const int common_google_play_services_notification_ticker = 2131492916;
            
            // aapt resource value: 0x7f0c0035
            public const int common_google_play_services_unknown_issue = 2131492917;
            
            // aapt resource value: 0x7f0c0036
            public const int common_google_play_services_unsupported_text = 2131492918;
            
            // aapt resource value: 0x7f0c0037
            public const int common_google_play_services_update_button = 2131492919;
            
            // aapt resource value: 0x7f0c0038
            public const int common_google_play_services_update_text = 2131492920;
            
            // aapt resource value: 0x7f0c0039
            public const int common_google_play_services_update_title = 2131492921;
            
            // aapt resource value: 0x7f0c003a
            public const int common_google_play_services_updating_text = 2131492922;
            
            // aapt resource value: 0x7f0c003b
            public const int common_google_play_services_wear_update_text = 2131492923;
            
            // aapt resource value: 0x7f0c003c
            public const int common_open_on_phone = 2131492924;
            
            // aapt resource value: 0x7f0c003d
            public const int common_signin_button_text = 2131492925;
            
            // aapt resource value: 0x7f0c003e
            public const int common_signin_button_text_long = 2131492926;
            
            // aapt resource value: 0x7f0c003f
            public const int default_web_client_id = 2131492927;
            
            // aapt resource value: 0x7f0c0040
            public const int fab_transformation_scrim_behavior = 2131492928;
            
            // aapt resource value: 0x7f0c0041
            public const int fab_transformation_sheet_behavior = 2131492929;
            
            // aapt resource value: 0x7f0c0042
            public const int fcm_fallback_notification_channel_label = 2131492930;
            
            // aapt resource value: 0x7f0c0043
            public const int firebase_database_url = 2131492931;
            
            // aapt resource value: 0x7f0c0044
            public const int gcm_defaultSenderId = 2131492932;
            
            // aapt resource value: 0x7f0c0045
            public const int google_api_key = 2131492933;
            
            // aapt resource value: 0x7f0c0046
            public const int google_app_id = 2131492934;
            
            // aapt resource value: 0x7f0c0047
            public const int google_crash_reporting_api_key = 2131492935;
            
            // aapt resource value: 0x7f0c0048
            public const int google_storage_bucket = 2131492936;
            
            // aapt resource value: 0x7f0c0049
            public const int hello = 2131492937;
            
            // aapt resource value: 0x7f0c004a
            public const int hide_bottom_view_on_scroll_behavior = 2131492938;
            
            // aapt resource value: 0x7f0c004b
            public const int library_name = 2131492939;
            
            // aapt resource value: 0x7f0c004c
            public const int mtrl_chip_close_icon_content_description = 2131492940;
            
            // aapt resource value: 0x7f0c004d
            public const int overflow_tab_title = 2131492941;
            
            // aapt resource value: 0x7f0c004e
            public const int password_toggle_content_description = 2131492942;
            
            // aapt resource value: 0x7f0c004f
            public const int path_password_eye = 2131492943;
            
            // aapt resource value: 0x7f0c0050
            public const int path_password_eye_mask_strike_through = 2131492944;
            
            // aapt resource value: 0x7f0c0051
            public const int path_password_eye_mask_visible = 2131492945;
            
            // aapt resource value: 0x7f0c0052
            public const int path_password_strike_through = 2131492946;
            
            // aapt resource value: 0x7f0c0053
            public const int project_id = 2131492947;
            
            // aapt resource value: 0x7f0c0054
            public const int search_menu_title = 2131492948;
            
            // aapt resource value: 0x7f0c0055
            public const int status_bar_notification_info_overflow = 2131492949;
            
            static String() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private String() {
            }
        }
    }
}
