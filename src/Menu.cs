/*
 * Holds the menu controller, which stays alive across scene loads. Its static flags carry menu and
 * session state from one scene to the next. Its inspector-assigned references cover the windows,
 * map panel, results screen, gameplay HUD, garage, help pages, settings and save screens. Awake
 * asks Adunion4Unity to close its banner, hooks SceneLoaded to scene loads, keeps the object alive
 * through loading, and publishes it through the static I. It then instantiates the _MainData
 * prefab as a child and destroys the objects in four GameObject arrays. Other scripts can reach
 * the instance through I, which is null until Awake runs.
 */
using JsonFx.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public partial class Menu : MonoBehaviour
{
    /// <summary>
    /// Awake assigns this without any check, so it refers to the most recently awakened Menu. It is
    /// null before any Menu has run Awake.
    /// </summary>
    public static Menu I;
    public Camera cam_menu;
    public FacebookController facebook_controller;
    public TwitterController twitter_controller;
    public MyAdvertising adv_contoller;
    public HPManager hp_contoller;

    /// <summary>
    /// Unity does not serialize static fields, so the inspector never shows or sets these flags.
    /// Their starting values come only from these initializers and last for the whole session,
    /// across scene loads.
    /// </summary>
    public static bool is_load_map = false;
    public static bool is_all_avaiable = false;
    public static bool is_show_intro_1 = false;
    public static bool is_show_intro_2 = true;
    public static bool is_paused = false;
    public static bool is_tutorial_paused = false;
    public static bool is_garage = true;
    public static bool is_adv_show_interstitial = false;
    public static bool is_coins_doubler = false;
    public static bool is_magnet_pumpkins = false;
    public static bool is_cheat_used = false;
    public static bool is_first_load_garage = true;
    public static bool is_unlock_full_game = false;
    public static bool is_site_lock = false;
    public static bool is_starter_pack = false;
    public static bool is_starter_pack_show_popup = false;
    public static bool is_special_pack_2 = false;
    public static bool is_special_pack_2_show_popup = false;
    public static bool is_halloween_pack_show_popup = false;
    public static bool is_promo_pack3_show = false;
    public static bool is_promo_pack4_show = false;
    public static float last_volume;
    /// <summary>
    /// Starts at -1 rather than 0, so code comparing it against 0 can tell "never set" apart from a
    /// real count.
    /// </summary>
    public static int counter_rate_me = -1;
    public static bool is_already_show_rate_me = false;
    private RaycastHit hit;
 
    /// <summary>
    /// Converting the int 256 to a LayerMask gives 1 &lt;&lt; 8, which selects only layer index 8.
    /// This is just the default: a value saved in the scene or prefab replaces it.
    /// </summary>
    public LayerMask raycastLayers = 256;

    public GameObject[] armor_games_gameobjects;
    public GameObject[] addicting_games_gameobjects;
    public GameObject[] y8_gameobjects;
    public GameObject[] miniclip_gameobjects;
    /// <summary>
    /// Static, so the inspector cannot change this value of 2; only code can change it.
    /// </summary>
    public static float show_logos_time = 2;
    /// <summary>
    /// Private and not marked [SerializeField], so it starts true in every Menu instance, whatever
    /// the scene holds.
    /// </summary>
    bool is_show_logos = true;
    public GameObject loading_circle;
    public GameObject block_screen_bg;
 
    [Space(10)]
    [Header("Windows")]
    public GameObject w_background;
    public GameObject user_panel;
    public GameObject BackOff;
    public GameObject BK_HK;
    public GameObject garage_block_bg;
    public WindowGUI w_main_menu;
    public WindowGUI w_map;
    public WindowGUI w_garage;
    public WindowGUI w_garage_tutorial;
    public WindowGUI w_garage_no_money;
    public WindowGUI w_take_photo;
    public WindowGUI w_logos;
    public WindowGUI w_loader;
    public WindowGUI w_loader_login;
    public WindowGUI w_gameplay;
    public WindowGUI w_intro_1;
    public WindowGUI w_intro_2;
    public WindowGUI w_complete;
    public WindowGUI w_pause;
    public WindowGUI w_reset_profile;
    public WindowGUI w_exit;
    public WindowGUI w_item_buy;
    public WindowGUI w_donate;
    public WindowGUI w_about;
    public WindowGUI w_achiements;
    public WindowGUI w_help;
    public WindowGUI w_settings;
    public WindowGUI w_restore_purchases;
    public WindowGUI w_saves;
    public WindowGUI w_saves_confirm;
    public GameObject Canvas_InputField;
    public WindowGUI w_rate_me;
    public WindowGUI w_rating;
    public WindowGUI w_notifications;
    public WindowGUI w_fuel_low;
    public WindowGUI w_hp_info;
    public WindowGUI w_cheats;
    public WindowGUI w_save_fuel;
    public WindowGUI w_adv_zd1;
    public WindowGUI w_adv_zd2;
    public WindowGUI w_multiplayer;
    public WindowGUI w_unlock_full_game;
    public WindowGUI w_bonus_1000;
    public WindowGUI w_y8_window;
    public WindowGUI w_starter_pack;
    public WindowGUI w_special_pack_2;
    public WindowGUI w_halloween_pack;
    public WindowGUI w_revive;
    public WindowGUI w_bad_car;
    public GameObject fps_counter;
    public GameObject incorrect_window_size;

    [Header("Map (Panel)")]
    [Space(10)]
    public Level[] levels;
    public Level[] levels_JOYSTICK;
    public Transform lvl_panel_tr;
    public Transform lvl_panel_border_point;
    public Transform lvl_panel_main_content;
    public Transform lvl_panel_map_go_block;
    public Transform lvl_panel_replay_bg;
    public Transform lvl_panel_halloween_rating_bg;
    public Transform lvl_panel_halloween_pack;
    /// <summary>
    /// Unity never serializes readonly fields, so these two positions can be changed only here.
    /// They differ only in x: -6 versus -20, a slide of 14 units along the same y and z.
    /// </summary>
    readonly Vector3 lvl_panel_show_pos = new Vector3(-6.0f, 0.0f, -9.0f);
    readonly Vector3 lvl_panel_hide_pos = new Vector3(-20.0f, 0.0f, -9.0f);
    public TextMesh lvl_name;
    public TextMesh lvl_points;
    public TextMesh lvl_points_small;
    public GameObject lvl_points_icon;
    public GameObject lvl_time_icon;
    public TextMesh lvl_time;
    /// <summary>
    /// The three-element arrays are only defaults. An array saved in the inspector replaces them,
    /// so their length is whatever the scene assigns.
    /// </summary>
    public Renderer[] lvl_stars = new Renderer[3];
    public Renderer[] loader_lvl_stars = new Renderer[3];
    public GameObject map_go;
    public GameObject map_go_bg;
    public GameObject map_go_with_ghost;
    /// <summary>
    /// Private and unserialized, so this starts null and must be filled in code before it is used.
    /// The same holds for the other private Renderer, Collider and Transform caches in this class.
    /// </summary>
    Renderer map_go_with_ghost_ren;
    public GameObject map_go_with_ghost_bg;
    public GameObject map_back;
    public GameObject map_right_bottom;
    public GameObject panel_hide;
    public GameObject map_3lvl_locked;
    public Color map_point_green;
    public Color map_point_orange;
    public Color map_point_red;
    public Color map_cursor_red;
    public Color shop_item_green;
    public Color shop_item_orange;
    public Color inactive_color;

    public GameObject random_lvl_block;
    public TextMesh random_lvl_car_label;
    public TextMesh random_lvl_setting_label;
    public TextMesh random_lvl_time_label;
    public TextMesh random_lvl_mode_desc;

    public GameObject endless_lvl_block;
    public TextMesh endless_lvl_distance_label;
    public TextMesh endless_lvl_mode_desc;

    public GameObject tutorial_or_extreme_lvl_block;
    public TextMesh tutorial_or_extreme_lvl_label;
     
    public GameObject halloween_lvl_block;
    public TextMesh halloween_pumpkin_label;
    public TextMesh halloween_mode_desc;

    public Texture[] map_tasks_textures;
    /// <summary>
    /// Defaults to three empty slots. The inspector array replaces it, and any slot left unassigned
    /// stays null.
    /// </summary>
    public LevelTaskGUI[] map_panel_tasks = new LevelTaskGUI[3];
    public GameObject map_panel_stars_block;
    public GameObject map_panel_tasks_block;

    public GameObject loader_panel_tasks_block;
    public LevelTaskGUI[] loader_panel_tasks = new LevelTaskGUI[3];

    public GameObject replay_panel;
    public GameObject replay_title;
    /// <summary>
    /// Starts null, as a private unserialized field; nothing in the inspector fills it.
    /// </summary>
    TextMesh replay_title_textmesh;
    float replay_hint_timer = 0f;

    public TextMesh replay_error_label_1;
     public TextMesh halloween_error_label_1;
    public TextMesh replay_error_label_2;
    public GameObject replay_coming_soon;
    public GameObject replay_lines_container;
    public GameObject replay_line_gui;
    public GameObject replay_text_invite_friends;
    public Transform replay_loading;
    public GameObject replay_tab_all_bg;
    public GameObject replay_tab_friends;
    public GameObject replay_tab_friends_bg;
    /// <summary>
    /// Static, so the replay tab choice carries over when a scene reloads or a new Menu instance
    /// awakens.
    /// </summary>
    public static bool replay_is_friends = false;
    public GameObject replay_facebook_login;

    public GameObject rating_halloween_title;
    public GameObject rating_halloween_block;
    public TextMesh rating_halloween_pos;
    public TextMesh rating_halloween_name;
    public TextMesh rating_halloween_pumpkins;
    public TextMesh rating_halloween_points;
    public TextMesh rating_halloween_name_check;

    [Header("Achievements")]
    [Space(10)]
    public Achievement[] achievements;
    public Transform achievements_progress;
    /// <summary>
    /// Readonly, so the inspector cannot set it. 230 stays the fixed width factor for the
    /// achievements bar.
    /// </summary>
    readonly float ach_progress_bar_scale_x = 230.0f;
    public TextMesh achievements_count_label;
    public Material ach_material_active;
    public Material ach_material_inactive;
    public GameObject google_play_achievements_butt;
    public GameObject game_center_achievements_butt;
    public Color green_color_achievement;

    [Header("Results window")]
    [Space(10)]
    public GameObject complete_main_block;
    public GameObject complete_screenshot_block;
    public GameObject complete_default_block;
    public GameObject complete_surv_rating_block;
 
    public GameObject complete_multiplayer;

    public TextMesh complete_distance_label;
    public Transform complete_distance_progress;
    /// <summary>
    /// These three are static, so the inspector cannot set them. The last-progress marker spans
    /// from 0.0412 to -0.04025, a distance of 0.08145 in local units, with the start value above
    /// the end value.
    /// </summary>
    public static float complete_distance_progress_scale = 5.9f;
    public Transform complete_distance_last_progress;
    public static float complete_distance_last_progress_start_pos = 0.0412f;
    public static float complete_distance_last_progress_end_pos = -0.04025f;

    public TextMesh complete_kill_zombies_label;
    public TextMesh complete_coins_label;
    public GameObject complete_coins_doubler_icon;
    /// <summary>
    /// Static reward state, shared across scene loads and every instance, that resets only when the
    /// application restarts.
    /// </summary>
    public static bool is_already_use_rewarded = false;
    public static int coins_rewarded = 0;
    public TextMesh coins_rewarded_label;
    public Transform coins_rewarded_button;
    Collider coins_rewarded_button_collider;
    Vector3 coins_rewarded_button_start_scale;
    /// <summary>
    /// Unity does not serialize DateTime, so although this field is public it holds
    /// default(DateTime), DateTime.MinValue, until code assigns it.
    /// </summary>
    public DateTime coins_rewarded_next_time;

    public TextMesh complete_points_label;
    public TextMesh complete_title_label;
    public GameObject complete_time_icon_block;
    public TextMesh complete_time_label;
    public TextMesh complete_delta_time_label;
    public Transform complete_hp_block;
    /// <summary>
    /// A public float, so its value comes from the inspector. It is 0 if never set there.
    /// </summary>
    public float complete_hp_block_start_local_scale_x;
    public TextMesh complete_hp_value;
    public GameObject complete_stars_block;
    public Renderer[] complete_stars;
    public Color color_red_text;
    public Color color_red_bright_text;
    public Color color_green_text;
    public GameObject mission_complete_stamp;
    public GameObject new_record_stamp;
    public GameObject recommended_car_block;
    public TextMesh recommended_car_name;
    public GameObject complete_ach_unlock;

    public GameObject play_with_ghost_block;
    public TextMesh ghost_players_nicknames;

    public GameObject complete_surv_distance_icon_block;
    public TextMesh complete_surv_distance_label;

    public TextMesh rating_surv_pos;
    public TextMesh rating_surv_name;
    public TextMesh rating_surv_points;
    public GameObject rating_surv_flag_prefab;
    public GameObject rating_surv_marker;
    public Transform rating_surv_loading;
    public TextMesh rating_surv_error_label;

    public GameObject restart_button;

    public TextMesh multiplayer_results_pos;
    public TextMesh multiplayer_results_name;
    public TextMesh multiplayer_results_time;
    public TextMesh multiplayer_results_points;
    public Transform multiplayer_results_pos_marker;

    public GameObject pumpkin_icon_block;
    public TextMesh pumpkin_label;

    [Space(10)]
    [Header("Gameplay GUI")]
    public Button butt_accel;
    public Button butt_fire;
    public Button butt_nitro;
    public Button butt_pause;
    public Button butt_tilt_right;
    public Button butt_tilt_left;
    public TextMesh speed_label;
    public Transform speed_arrow;
    public float speed_arrow_angle;
    public GameObject ammo_icon_go;
    public TextMesh gun_ammo_label;
    public Transform hp_block;
    public Transform hp_bar;
    public Renderer hp_bar_renderer;
    public Transform fuel_block;
    public Transform fuel_bar;
    public Transform nitro_block;
    public Transform nitro_bar;
    /// <summary>
    /// The inspector sets this value. It is 0 if left unset, which would give any bar scaled by it
    /// zero length.
    /// </summary>
    public float fuel_nitro_max_scale;
    public Renderer fuel_icon;
    public GameObject[] nitro_panels_go;
    public objDestructorHints hp_damage_instance;
    public GameObject car_progress_block;
    public Transform progress_dist_car;
    public float progress_dist_start_pos;
    public float progress_dist_length;
    public Transform progress_dist_line;
    public float progress_dist_scale;
    public GameObject header_cup_icon;
    public GameObject header_wheel_icon;
    public objDestructorHints[] hints_instance;
    public objDestructorHints[] hints_damage_instance;

    [Space(10)]
    [Header("Garage GUI")]
    public CoinsGUI coins_label;
    public CoinsGUI coins_additional_label;
    public CoinsGUI coins_label_gameplay;
    public DonateItem[] donate_items;
    public DonateItem[] donate_items_ios;
    public DonateItem[] donate_items_android_additional;
    public GameObject[] donate_remove_ads_levels;
    public GameObject donate_bottom_thanks_label;
    public GameObject donate_bottom_adv_label;
    public GameObject donate_button;
    public GameObject donate_button_attention;
    public Transform donate_button_fuel_low;
    public GameObject starter_pack_block;
    Transform donate_button_trans;

    public GameObject offer_wall_button;

    public TextMesh user_name_label;
    public Renderer user_flag_icon;

    public GameObject grand_total_points_icon;
    public TextMesh grand_total_points_label;

    public GameObject car_take_photo_garage;

    public TextMesh car_label;
    public GameObject car_hp_block;
    public TextMesh car_hp_value;
    /// <summary>
    /// Starts false, as a private bool with no initializer.
    /// </summary>
    bool is_now_animating_hp;
    public Color hp_green_color_old;
    public Color hp_green_color;
    public Color hp_yellow_color;
    public Color hp_orange_color;
    public Transform car_hp_progress;
    /// <summary>
    /// Readonly and not serialized, so 151 can be changed only here.
    /// </summary>
    readonly float car_hp_progress_scale = 151.0f;

    public GameObject upgrades_panel_main;

    public GameObject upgrades_panel;
    public GameObject decals_panel;
    public Renderer upgrades_decals_switch_button;
    public Texture2D upgrades_texture;
    public Texture2D decals_texture;

    public TextMesh no_money_1_tm;
    public TextMesh no_money_2_tm;
    public GameObject no_money_window_buttons_for_buy;
    public GameObject no_money_window_buttons_for_preview;

    public GameObject upgrades_progress_split_prefab;

    public GameObject arrow_car_next;
    Renderer arrow_car_next_ren;
    public GameObject arrow_car_prev;
    Renderer arrow_car_prev_ren;
    public Color arrow_car_orig_color;
    public Color arrow_car_anim_color;
    bool is_anim_arrow_car_prev;
    bool is_anim_arrow_car_next;
    bool is_available_car_buy;

    public GameObject car_locked_block;
    public GameObject car_buy;
    Renderer car_buy_renderer;
    public TextMesh car_locked_label;
    public TextMesh car_create_price;

    public GameObject butt_go;
    public GameObject butt_go_attention;
    /// <summary>
    /// Private state with in-code defaults; none of these three fields appears in the inspector.
    /// </summary>
    bool is_go_after_attention = false;
    /// <summary>
    /// Starts at 0.0f, so before the first click it reads as a click at time zero.
    /// </summary>
    float butt_go_last_time_clicked = 0.0f;
    bool is_garage_tutorial_already_completed;

    public GameObject capture_video;
    public Material capture_video_on;
    public Material capture_video_off;

    public GameObject capture_video_share;
    Transform capture_video_share_trans;
    Vector3 capture_video_share_start_scale;

    public ShopItem[] shop_items;
    public ShopItem[] decals_items;
    public Color item_color_anim_2;
    public Color item_color_anim_2_without_transp;
    public Color item_color_anim_3;
    public Color item_color_anim_4;

    public string item_name_for_buy;
    public TextMesh item_title;
    public Renderer item_icon_renderer;
    public TextMesh item_desc;
    public TextMesh item_price;
    public TextMesh buy_window_title;
    public Transform buy_button_item_ok;
    public Transform buy_button_item_ok_rewarded;
    public GameObject buy_window_close;

    public TextMesh recommended_car_name_garage;

    [Space(10)]
    [Header("Tutorial (Help)")]
    public HelpItem[] help_items;
    /// <summary>
    /// Static, so the help page position survives scene loads until code resets it.
    /// </summary>
    public static int help_page_index = 0;
    public GameObject help_next;
    public GameObject help_prev;
    public GameObject help_close;
    public TextMesh help_timer;
    public GameObject help_points_container;
    public GameObject help_point_big_prefab;
    public GameObject help_point_small_prefab;
    public GameObject help_accel_default_touch;
    public GameObject help_accel_tvos;
    public GameObject help_accel_pc;
    public GameObject help_fire_default_touch;
    public GameObject help_fire_tvos;
    public GameObject help_fire_pc;
    public GameObject help_nitro_default_touch;
    public GameObject help_nitro_tvos;
    public GameObject help_nitro_pc;
    public GameObject help_tilt_accelerometer;
    public GameObject help_tilt_buttons;
    public GameObject help_tilt_tvos;
    public GameObject help_tilt_pc;
    public GameObject help_text_tap_something;
    public GameObject help_text_tap_tvos;
    public GameObject help_text_tap_pc;
    public GameObject help_block_speed_and_fuel;
    /// <summary>
    /// Static tutorial state, initialized once per run and not reset by anything in this class's
    /// declarations. It covers the auto tutorial index, the last completed index of -1 and the
    /// three timing values.
    /// </summary>
    public static int auto_tutorial_index = 0;
    bool is_now_auto_tutorial = false;
    /// <summary>
    /// -1 sits below index 0, so this value sorts before any valid tutorial index.
    /// </summary>
    public static int last_completed_tutorial_index = -1;
    public static float timer_show_tutorial = 0;
    public static float last_time_show_tutorial = 0;
    public static float show_tutorial_duration = 1.5f;

    [Space(10)]
    [Header("Settings")]
    public GameObject notification_toggle_go;
    public Renderer notification_toggle_lamp;
    public Material notification_toggle_mat_a;
    public Material notification_toggle_mat_na;

    public Renderer post_effects_toggle_lamp;
    public Renderer vibration_toggle_lamp;
    public Renderer fps_toggle_lamp;
    public TextMesh graphics_quality_label;
    public Renderer graphics_quality_icon;
    /// <summary>
    /// Three null slots by default. The inspector array replaces this one, just as it does the
    /// other pre-sized arrays.
    /// </summary>
    public Material[] graphics_quality_mats = new Material[3];

    public TextMesh game_center_toggle_label;
    public Renderer game_center_toggle_icon;
    public GameObject game_center_toggle;

    public TextMesh google_play_toggle_label;
    public Renderer google_play_toggle_icon;
    public GameObject google_play_toggle;

    public TextMesh facebook_toggle_label;
    public Renderer facebook_toggle_icon;
    public GameObject facebook_toggle;

    public TextMesh twitter_toggle_label;
    public Renderer twitter_toggle_icon;
    public GameObject twitter_toggle;

    public GameObject restore_purchase_butt;
    public TextMesh w_restore_purchases_label;
    public TextMesh sync_hint_label;

    public GameObject vibration_butt;

    public GameObject tilt_toggle_butt;
    public Renderer tilt_icon;
    public Texture2D tilt_accelerometer;
    public Texture2D tilt_buttons;

    public GameObject cross_sound;
    public GameObject cross_music;
    public GameObject pause_cross_sound;
    public GameObject pause_cross_music;

    public GameObject[] childs_in_info;
    public GameObject main_info;
    public GameObject main_achievements_big;
    public TextMesh player_prefs_debug;




    [Space(10)]
    [Header("Translate")]
    public Renderer setting_lang_flag;
    public TextMesh setting_lang_text_mesh;

    public GameObject panel_social;
    public GameObject panel_social_zd1;
    public GameObject panel_social_with_vk;
    public GameObject panel_social_with_vk_zd1;
    public GameObject panel_store_badges;
    public TextMesh about_label_version_game;
    public GameObject about_vibration;
    public Transform about_footer;
    public Transform about_end_point;

    [Space(10)]
    [Header("Saves")]
    public TextMesh save_confirm_label;

    public TextMesh local_zombies_kill;
    public TextMesh local_coins;
    public TextMesh local_grand_total;
    public TextMesh server_zombies_kill;
    public TextMesh server_coins;
    public TextMesh server_grand_total;
    public TextMesh server_save_time;
    public Renderer local_button;
    public Renderer server_button;
    /// <summary>
    /// Starts false, as a private unserialized field.
    /// </summary>
    bool is_selected_server_save;


    public GameObject current_button;
    /// <summary>
    /// Private cache with no initializer; it stays null until assigned.
    /// </summary>
    Renderer current_button_ren;
    /// <summary>
    /// Starts at 0, the same value as a timestamp taken at application start.
    /// </summary>
    float joystick_start_realtime = 0;
    public GameObject last_button;
    public Color joystick_color_1;
    public Color joystick_color_2;

    /// <summary>
    /// Private input tracking state. The vector starts at (0,0) and the time starts at 0.
    /// </summary>
    Vector2 touchpad_delta_final;
    float fingerStartTime = 0.0f;
    /// <summary>
    /// Public, so a value saved in the inspector can start it as true.
    /// </summary>
    public bool is_but_alredy_selected = false;

    [Space(10)]
    public Color color_normal;
    public Color color_light;
    /// <summary>
    /// Private hover and tap tracking with no initializers. The Renderer and Collider start null,
    /// while the Color and Vector2 start at all-zero components.
    /// </summary>
    Color color_last;
    Renderer last_gui;
    Collider last_collider;
    Vector2 began_tap_pos; 

    /// <summary>
    /// Static lists, created once when the class first initializes and shared by every Menu.
    /// Nothing in these declarations clears them, so entries stay in place across scene loads.
    /// </summary>
    public static List<ScreenPoser> screen_posers_list = new List<ScreenPoser>();
    public static List<ScreenScaler> screen_scalers_list = new List<ScreenScaler>();

    /// <summary>
    /// Private hover state. The Renderer starts null, and the ignore flag starts false.
    /// </summary>
    Renderer button_hover_ren;
    Color button_hover_color;
    bool button_hover_ignore = false;

    public Color hover_color;
    public Color hover_color_transp;
    public Color hover_color_transp_light;

    /// <summary>
    /// A private list, created empty for each instance and not serialized.
    /// </summary>
    List<GameObject> window_buttons = new List<GameObject>();

    /// <summary>
    /// Private tuning values (400, 0.25f) that the inspector cannot reach, so they can be changed
    /// only here.
    /// </summary>
    float min_value_change_button = 400;
    float maxSwipeTime = 0.25f;
    /// <summary>
    /// Starts at -1. A status value of 0 or above will not match it, so the first real reading
    /// counts as a change.
    /// </summary>
    int last_gamed_pad_status = -1;
    bool isNullClick = true;

    /// <summary>
    /// Click counters that start at zero for each instance and are not saved by Unity
    /// serialization.
    /// </summary>
    int about_zd_logo_clicks = 0;
    int sound_button_clicks = 0;
    int music_button_clicks = 0;
    int donate_clicks = 0;


    public GameObject multiplayer_screen_1;

    public GameObject multiplayer_create_butt;

    public GameObject multiplayer_connect_butt;
    public GameObject multiplayer_disconnect_but;

    public GameObject multiplayer_screen_2;

    public GameObject multiplayer_screen_levels;

    public TextMesh multiplayer_logs;




    public GameObject rewarded_fuel;

    public TextMesh revive_timer;
    /// <summary>
    /// A private DateTime that holds DateTime.MinValue until code sets it.
    /// </summary>
    DateTime revive_rewarded_next_time;

    /// <summary>
    /// Private and unserialized, so the remembered screen size starts at 800 by 480 whatever the
    /// real screen is.
    /// </summary>
    int last_screen_height = 480;
    int last_screen_width = 800;



    /// <summary>
    /// Holds DateTime.MinValue until assigned, like the other unserialized DateTime fields here.
    /// </summary>
    DateTime donate_coins_rewarded_next_time;
    public GameObject donate_coins_rewarded;
    Collider donate_coins_rewarded_collider;
    public GameObject donate_coins_rewarded_attention;
    public TextMesh donate_coins_rewarded_timer;



    /// <summary>
    /// Starts at DateTime.MinValue. The flag below starts false, as a private bool with no
    /// initializer.
    /// </summary>
    DateTime upgrade_rewarded_next_time;
    public ShopItem upgrade_rewarded_item;
    /// <summary>
    /// Public, so the -1 here is only a default that a value saved in the inspector replaces.
    /// </summary>
    public int upgrade_rewarded_car_id = -1;
    bool is_init_upgrade_rewarded;




    /// <summary>
    /// Public test fields that the inspector exposes. The log list starts empty for each instance.
    /// </summary>
    public float test_value;
    public Color test_color;
    public float test_logs_scroll;
    public TextMesh test_logs;
    public List<string> test_logs_list = new List<string>();




    public Transform go_to_google_play;
    public Transform go_to_appstore;




    public TextMesh zd2_promo_mobile_text;
    public GameObject zd2_promo_close_button;




    public GameObject adv_block_standart;
    public GameObject adv_block_partner;




    /// <summary>
    /// Private and unserialized, so the 33 can only be changed in code.
    /// </summary>
    int dis_adv_key_value = 33;




    /// <summary>
    /// Unity calls this once per instance, before Start. The steps run in order: the singleton, the
    /// persistence and the _MainData child all exist before the four arrays are cleared.
    /// </summary>
    void Awake()
    {
        Adunion4Unity.Instance.CloseBanner();
        // The handler is added to a static event, so it runs on every later scene load. Each Menu
        // that awakens adds its own subscription.
        SceneManager.sceneLoaded += SceneLoaded;
        // Works on root GameObjects, and everything parented under this object persists with it,
        // including the _MainData instance made below.
        DontDestroyOnLoad(this.gameObject);

        // Set before _MainData is instantiated, so any Awake on that prefab's components can
        // already read Menu.I.
        I = this;

        // Resources.Load looks for an asset named _MainData under a Resources folder. If none
        // exists it returns null, and Instantiate then throws ArgumentException. If the asset is
        // not a GameObject, the explicit cast throws InvalidCastException.
        GameObject _MainDataGameObject = (GameObject)Instantiate(Resources.Load("_MainData"));
        // Parenting gives the instance this object's DontDestroyOnLoad lifetime. SetParent's
        // default worldPositionStays keeps its world position unchanged.
        _MainDataGameObject.transform.SetParent(this.transform);

        // With this false, Unity stops sending the Layout event to OnGUI. Any GUILayout call in an
        // OnGUI on this behaviour would then lose its layout pass.
        useGUILayout = false; // avoid GUI calls at all

        // Each loop skips null entries and destroys the rest. Destroy takes effect after the
        // current frame's update, so these objects are still present for the rest of this frame.
        // Reading Length on a null array would throw, but arrays serialized from the inspector
        // come in empty rather than null.
        for (int i = 0; i < armor_games_gameobjects.Length; i++)
        {
            if (armor_games_gameobjects[i] != null)
            {
                // The array already holds GameObjects, so .gameObject returns the same object, and
                // the whole GameObject is destroyed along with its children.
                Destroy(armor_games_gameobjects[i].gameObject);
            }
        }

        for (int i = 0; i < addicting_games_gameobjects.Length; i++)
        {
            if (addicting_games_gameobjects[i] != null)
            {
                Destroy(addicting_games_gameobjects[i].gameObject);
            }
        }

        for (int i = 0; i < y8_gameobjects.Length; i++)
        {
            if (y8_gameobjects[i] != null)
            {
                Destroy(y8_gameobjects[i].gameObject);
            }
        }

        for (int i = 0; i < miniclip_gameobjects.Length; i++)
        {
            if (miniclip_gameobjects[i] != null)
            {
                Destroy(miniclip_gameobjects[i].gameObject);
            }
        }
    }
}
