// Stands in for the scene files and prefabs that are not here: the boot scene (index 0) with the
// Menu and its windows, the "garage" scene (index 1), the race scenes (index 2 and up, one per
// Level.scene_id, filled by RegisterRace) and the Resources assets "_MainData" and "MainMenu".
// Objects are plain: buttons are boxes on the menu layer, each at its own place on the screen,
// texts are TextMeshes, and fields that no job reads get blanks from SceneFiller.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds the object trees of the boot and garage scenes and of the "_MainData" and "MainMenu"
/// Resources assets, and wires each new component into the fields of Menu, Main and the other
/// scripts. Register and RegisterAssets only hand builder callbacks to EngineHost, which runs them
/// when a scene loads or an asset is built. RegisterRace gives each race scene the build index 2
/// plus its place in RaceScenes. The builders share the small helpers (Child, Btn, Text, Win and
/// others) and one layout counter, next_cell, which BuildBoot sets back to 0. Each builder calls
/// SceneFiller.Fill on a component only after its own wiring of that component's fields.
/// </summary>
public static class GameScenes
{
    /// <summary>
    /// Registered by Register at build index 0, so it is the scene EngineHost numbers first.
    /// </summary>
    public const string BootScene = "boot";
    public const string GarageScene = "garage";
    // Build index 2 + position in this list, as the build settings would list them.
    public static readonly string[] RaceScenes =
    {
        "level_0", "level_1", "level_2", "level_3", "level_4", "level_5", "level_6", "level_7", "level_8", "_survive", "_random"
    };
    /// <summary>
    /// Every tap target made here (Btn, PanelBtn and the ReplayLine asset) is put on this layer.
    /// </summary>
    public const int MenuLayer = 8;
    // Server address for BridgePHP; null keeps the address the script has.
    public static string ServerUrl;

    /// <summary>
    /// The grid cell that the next Btn call takes: cell 0 is top left and cells run left to right,
    /// 16 per row. BuildBoot sets it back to 0, so a boot scene built again lays its buttons out
    /// the same way.
    /// </summary>
    static int next_cell;

    /// <summary>
    /// Boot and garage get fixed indices 0 and 1; the race scenes are registered elsewhere and come
    /// back through RegisterRace.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene(BootScene, 0, BuildBoot);
        EngineHost.RegisterScene(GarageScene, 1, BuildGarage);
        // The global:: prefix is needed because inside this class RaceScenes names the string
        // array field, not the class that registers the races.
        global::RaceScenes.Register();
    }

    public static void RegisterRace(string sceneId, Action build)
    {
        // Example: "_survive" is at position 9, so it gets index 11. A name that is not in
        // RaceScenes makes IndexOf return -1 and so gives index 1, the same index the garage has.
        EngineHost.RegisterScene(sceneId, 2 + Array.IndexOf(RaceScenes, sceneId), build);
    }

    // ---- pieces

    static GameObject Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        // With worldPositionStays false the child keeps its local values under the parent; a null
        // parent leaves the object at the root.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    // A tap target: a box on the menu layer at the next free place of a 16 x 14 grid on the left
    // of the screen (the right part is kept for the map's level panel).
    static GameObject Btn(Transform parent, string name)
    {
        GameObject go = Child(parent, name);
        go.layer = MenuLayer;
        go.AddComponent<MeshRenderer>();
        go.AddComponent<BoxCollider>();
        // The scale is local, so under a scaled parent the box is scaled again.
        go.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        // Post-increment: this button takes the current cell and the next call gets the one after
        // it.
        int cell = next_cell++;
        // This sets the world position, not the local one, so a button's place on screen does not
        // depend on its parent. Example: cell 17 is column 1 of row 1, which gives (-8.4 + 0.8,
        // 4.6 - 0.7) = (-7.6, 3.9); the last column, 15, is at x 3.6.
        go.transform.position = new Vector3(-8.4f + (cell % 16) * 0.8f, 4.6f - (cell / 16) * 0.7f, 0f);
        return go;
    }

    /// <summary>
    /// No field keeps the buttons made here, but each one still takes its own grid cell, in the
    /// order the names are given.
    /// </summary>
    static void Btns(Transform parent, params string[] names)
    {
        foreach (string name in names) Btn(parent, name);
    }

    static TextMesh Text(Transform parent, string name, string text = "")
    {
        GameObject go = Child(parent, name);
        // Texts are scaled to a tenth, so under a button of scale 0.5 a text ends up at 0.05 in
        // world terms.
        go.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        TextMesh tm = go.AddComponent<TextMesh>();
        tm.text = text;
        return tm;
    }

    static TextMesh Translated(Transform parent, string name, string key)
    {
        TextMesh tm = Text(parent, name);
        // The text starts empty; what it shows comes from the key given to TranslateTextMesh.
        tm.gameObject.AddComponent<TranslateTextMesh>().translate_key = key;
        return tm;
    }

    static Renderer Ren(Transform parent, string name)
    {
        return Child(parent, name).AddComponent<MeshRenderer>();
    }

    /// <summary>
    /// A window is a WindowGUI object under the menu root, with an optional translated title child
    /// called "title".
    /// </summary>
    static WindowGUI Win(Transform menu, string name, string titleKey = null, bool userPanel = false)
    {
        GameObject go = Child(menu, name);
        WindowGUI w = go.AddComponent<WindowGUI>();
        w.isShowUserPanel = userPanel;
        if (titleKey != null) Translated(go.transform, "title", titleKey);
        // Deactivated last, after the title is built under it, so every window starts hidden until
        // the game shows it.
        go.SetActive(false);
        return w;
    }

    static Material Mat(string name)
    {
        Material m = new Material();
        m.name = name;
        return m;
    }

    // ---- boot scene: the Menu (kept across scenes) with its camera, windows and buttons

    static void BuildBoot()
    {
        // Reset first, so the buttons of this build take cells from 0 however many builds came
        // before.
        next_cell = 0;
        GameObject root = new GameObject("Menu");
        Menu m = root.AddComponent<Menu>();
        Transform t = root.transform;

        GameObject cam = Child(t, "cam_menu");
        m.cam_menu = cam.AddComponent<Camera>();
        m.cam_menu.orthographic = true;
        // The orthographic camera sits 20 units in front of the z 0 plane on which Btn puts every
        // button.
        cam.transform.position = new Vector3(0f, 0f, -20f);

        m.adv_contoller = Child(t, "advertising").AddComponent<MyAdvertising>();
        m.hp_contoller = Child(t, "hp_manager").AddComponent<HPManager>();
        GameObject facebook = Child(t, "facebook");
        m.facebook_controller = facebook.AddComponent<FacebookController>();
        // The object is turned off once its component is in place; Menu still holds the component
        // through facebook_controller.
        facebook.SetActive(false);
        GameObject twitter = Child(t, "twitter");
        m.twitter_controller = twitter.AddComponent<TwitterController>();
        twitter.SetActive(false);
        Purchaser purchaser = Child(t, "purchaser").AddComponent<Purchaser>();
        // The purchaser gets the same advertising component that Menu holds.
        purchaser.ads = m.adv_contoller;
        m.fps_counter = Child(t, "fps_counter");
        Text(m.fps_counter.transform, "fps").gameObject.AddComponent<FPSCounter>();
        // fps_counter has one child, "fps", which holds both the FPSCounter and the TextMesh, so
        // element 0 of each lookup is that one object. The counter thus writes into its own label.
        // The lookups find it because fps_counter is still active here.
        m.fps_counter.GetComponentsInChildren<FPSCounter>()[0].fps_label = m.fps_counter.GetComponentsInChildren<TextMesh>()[0];

        // User panel: coins, the donate button and the map's grand total.
        m.user_panel = Child(t, "user_panel");
        Transform up = m.user_panel.transform;
        m.coins_label = Text(up, "coins").gameObject.AddComponent<CoinsGUI>();
        // CoinsGUI writes through tm, which is the TextMesh that Text put on the same object.
        m.coins_label.tm = m.coins_label.GetComponent<TextMesh>();
        m.coins_additional_label = Text(up, "coins_spent").gameObject.AddComponent<CoinsGUI>();
        m.coins_additional_label.tm = m.coins_additional_label.GetComponent<TextMesh>();
        m.donate_button = Btn(up, "donate_button");
        m.grand_total_points_label = Text(up, "grand_total");
        // Hidden from the start; the windows built with userPanel set turn on isShowUserPanel.
        m.user_panel.SetActive(false);

        // Order matters: the Screenshoter below uses m.w_take_photo, made in BuildGarageWindows,
        // and m.w_complete, made in BuildOtherWindows.
        BuildMainMenu(m, t);
        BuildSettings(m, t);
        BuildMap(m, t);
        BuildGarageWindows(m, t);
        BuildOtherWindows(m, t);
        global::RaceScenes.FillHud(m);

        Screenshoter shot = Child(t, "screenshoter").AddComponent<Screenshoter>();
        shot.take_photo_butt = Btn(m.w_take_photo.transform, "take_photo_action");
        shot.take_photo_back = Btn(m.w_take_photo.transform, "photo_back");
        shot.screenshot_preview_block = Child(m.w_take_photo.transform, "preview");
        shot.screenshot_renderer = Ren(shot.screenshot_preview_block.transform, "photo");
        Btns(shot.screenshot_preview_block.transform, "screenshot_to_disk", "screenshot_to_facebook", "screenshot_to_twitter");
        // The complete window's photo: a small preview to tap (behind the buttons when it grows),
        // then the big one with its share buttons.
        shot.complete_screenshot_renderer = Btn(m.w_complete.transform, "complete_screenshot_preview").GetComponent<Renderer>();
        // With the menu camera at z -20 and the buttons at z 0, moving this one unit deeper puts
        // it farther from the camera than any button it overlaps.
        shot.complete_screenshot_renderer.transform.localPosition += new Vector3(0f, 0f, 1f);
        m.complete_screenshot_block = Child(m.w_complete.transform, "screenshot_block");
        Btns(m.complete_screenshot_block.transform, "screenshot_to_disk", "screenshot_to_facebook", "screenshot_to_twitter", "complete_photo_back");
        m.complete_screenshot_block.SetActive(false);
        shot.renderCamera_prefab = EngineHost.BuildAsset<GameObject>(null, () => Child(null, "render_camera").AddComponent<Camera>().gameObject);
        // Both Fill calls come after all the explicit wiring above, including the Screenshoter
        // fields on m and whatever FillHud sets.
        SceneFiller.Fill(shot);
        SceneFiller.Fill(m);
    }

    static void BuildMainMenu(Menu m, Transform t)
    {
        // Each window created here starts hidden; Btns then takes the next seven grid cells for
        // its buttons.
        m.w_main_menu = Win(t, "main_menu", "PLAY");
        Transform w = m.w_main_menu.transform;
        Btns(w, "main_play", "main_settings", "main_achievements", "main_credits", "main_reset", "game_exit", "main_rating");
        m.main_info = Btn(w, "main_info");
        m.main_achievements_big = Btn(w, "main_achievements_big");
        GameObject info = Child(w, "info_panel");
        Btns(info.transform, "main_vk", "main_facebook", "main_twitter", "main_zd1");
        info.SetActive(false);
        // The info panel is the only entry of this array.
        m.childs_in_info = new GameObject[] { info };

        m.w_exit = Win(t, "exit", "EXIT_QUESTION");
        Btns(m.w_exit.transform, "exit_ok", "exit_cancel");
        m.w_reset_profile = Win(t, "reset_profile", "RESET_QUESTION");
        // The includeInactive flag is needed because Win has already turned the window off;
        // without it the array would be empty and [0] would throw. Entry 0 is the title that Win
        // made from "RESET_QUESTION".
        m.w_reset_profile.gameObject.GetComponentsInChildren<TranslateTextMesh>(true)[0].is_wrap = true;
        Btns(m.w_reset_profile.transform, "reset_ok", "reset_cancel");
        m.w_notifications = Win(t, "notifications", "NOTIFICATIONS_QUESTION");
        Btns(m.w_notifications.transform, "notif_ok", "notif_cancel");

        m.w_about = Win(t, "about", "ABOUT");
        Transform a = m.w_about.transform;
        Btns(a, "about_back", "about_main_logo");
        m.about_label_version_game = Text(a, "version");
        AboutEasterEgg egg = m.w_about.gameObject.AddComponent<AboutEasterEgg>();
        egg.text_label = Text(a, "credits_line");
        // The array length comes from AboutEasterEgg itself; this loop only fills its slots.
        for (int i = 0; i < egg.trans_array.Length; i++)
        {
            egg.trans_array[i] = Child(a, "figure_" + i).transform;
            // Figure i sits at x = i - 4 within the window, so figure 0 is at -4 and figure 4 at
            // the centre.
            egg.trans_array[i].localPosition = new Vector3(i - 4f, 0f, 0f);
        }
        // The component stays off until something enables it.
        egg.enabled = false;

        m.w_achiements = Win(t, "achievements", "ACHIEVEMENTS");
        Transform ach = m.w_achiements.transform;
        Btn(ach, "achiev_back");
        m.google_play_achievements_butt = Btn(ach, "google_play_achievements");
        m.achievements_count_label = Text(ach, "count");
        m.achievements_progress = Child(ach, "progress").transform;
        // Entry i belongs to the AchivType whose value is i; counts and google_play_ids must keep
        // the same order and the same 14 entries, because the loop below reads both by i.
        int[] counts = { 0, 100, 10, 10, 0, 0, 0, 3, 10000, 0, 5, 0, 1000, 3 };
        string[] google_play_ids = { Scripts.GPGS.achievement_first_steps, Scripts.GPGS.achievement_one_hundred, Scripts.GPGS.achievement_stuntman,
            Scripts.GPGS.achievement_birder, Scripts.GPGS.achievement_3_stars, Scripts.GPGS.achievement_destination_point, Scripts.GPGS.achievement_master,
            Scripts.GPGS.achievement_well_done, Scripts.GPGS.achievement_big_haul, Scripts.GPGS.achievement_full_set, Scripts.GPGS.achievement_vandal,
            Scripts.GPGS.achievement_visual_tuning, Scripts.GPGS.achievement_trucker, Scripts.GPGS.achievement_happenstance };
        // The length of counts sets the number of achievements built, and so the number of
        // AchivType values used.
        m.achievements = new Achievement[counts.Length];
        for (int i = 0; i < counts.Length; i++)
        {
            AchivType type = (AchivType)i;
            GameObject go = Child(ach, "ach_" + type);
            Achievement item = go.AddComponent<Achievement>();
            item.id = type;
            item.count = counts[i];
            item.GPGSID = google_play_ids[i];
            // Six types are flagged; all other achievements leave is_check_in_PlayerPrefs false.
            item.is_check_in_PlayerPrefs = type == AchivType.ZOMBIES_KILL || type == AchivType.FLIPS || type == AchivType.BIRDS_KILL
                || type == AchivType.WIN_GHOST || type == AchivType.CRASH_CAR || type == AchivType.RANDOM_RACES;
            item.title = Text(go.transform, "title");
            item.desc = Text(go.transform, "desc");
            item.icon_trans = Child(go.transform, "icon").transform;
            item.circle_ren = Ren(go.transform, "circle");
            m.achievements[i] = item;
        }
        m.ach_material_active = Mat("ach_active");
        m.ach_material_inactive = Mat("ach_inactive");
    }

    static void BuildSettings(Menu m, Transform t)
    {
        m.w_settings = Win(t, "settings", "SETTINGS");
        Transform s = m.w_settings.transform;
        // The "sound off" text is a child of its button, and Menu keeps the text's GameObject as
        // the cross to show or hide.
        m.cross_sound = Text(Btn(s, "main_sound").transform, "cross", "sound off").gameObject;
        m.cross_music = Text(Btn(s, "main_music").transform, "cross", "music off").gameObject;
        Btn(s, "settings_close");
        // Menu gets the on and off lamp materials here, to swap on the lamps built below.
        m.notification_toggle_mat_a = Mat("lamp_on");
        m.notification_toggle_mat_na = Mat("lamp_off");
        m.tilt_toggle_butt = Btn(s, "tilt_toggle");
        m.tilt_icon = Ren(m.tilt_toggle_butt.transform, "icon");
        m.notification_toggle_go = Btn(s, "notification_toggle");
        m.notification_toggle_lamp = Ren(m.notification_toggle_go.transform, "lamp");
        m.vibration_butt = Btn(s, "vibration_toggle");
        m.vibration_toggle_lamp = Ren(m.vibration_butt.transform, "lamp");
        // The button is not kept; Menu keeps only the label inside it.
        m.graphics_quality_label = Text(Btn(s, "graphics_toggle").transform, "label");
        m.fps_toggle_lamp = Ren(Btn(s, "fps_toggle").transform, "lamp");
        m.facebook_toggle = Btn(s, "facebook_toggle");
        m.facebook_toggle_label = Text(m.facebook_toggle.transform, "label");
        m.facebook_toggle_icon = Ren(m.facebook_toggle.transform, "icon");
        m.twitter_toggle = Btn(s, "twitter_toggle");
        m.twitter_toggle_label = Text(m.twitter_toggle.transform, "label");
        m.twitter_toggle_icon = Ren(m.twitter_toggle.transform, "icon");
        m.google_play_toggle = Btn(s, "google_play_toggle");
        m.google_play_toggle_label = Text(m.google_play_toggle.transform, "label");
        m.google_play_toggle_icon = Ren(m.google_play_toggle.transform, "icon");
        GameObject lang = Btn(s, "lang_selector");
        m.setting_lang_text_mesh = Text(lang.transform, "label");
        m.setting_lang_flag = Ren(lang.transform, "flag");
        m.restore_purchase_butt = Btn(s, "restore_purchase");
        m.sync_hint_label = Text(s, "sync_hint");

        // The nickname field (a UI canvas the settings window shows); its end of edit is wired to
        // InputNickname.IsEndEdit.
        m.Canvas_InputField = Child(t, "Canvas_InputField");
        InputNickname nickname = Child(m.Canvas_InputField.transform, "nickname").AddComponent<InputNickname>();
        nickname.input = nickname.gameObject.AddComponent<UnityEngine.UI.InputField>();
        // The listener ignores the entered text and just calls IsEndEdit, which reads the field
        // itself through nickname.input.
        nickname.input.onEndEdit.AddListener(text => nickname.IsEndEdit());
        // Hidden like the windows; the settings window shows it.
        m.Canvas_InputField.SetActive(false);
    }

    static void BuildMap(Menu m, Transform t)
    {
        // The true argument turns on the user panel for the map window.
        m.w_map = Win(t, "map", "MAP", true);
        Transform w = m.w_map.transform;
        m.map_back = Btn(w, "map_back");

        // Only the tutorial, survival and random levels have a translation key; levels 1 to 8 get
        // an empty one.
        string[] keys = { "TUTORIAL_LVL", "", "", "", "", "", "", "", "", "SURVIVE_LVL", "RANDOM_LVL" };
        m.levels = new Level[RaceScenes.Length];
        for (int i = 0; i < RaceScenes.Length; i++)
        {
            // Object names: index 9 is "level_survive", index 10 is "level_random", all others use
            // their number.
            GameObject go = Child(w, "level_" + (i == 9 ? "survive" : i == 10 ? "random" : i.ToString()));
            Level lvl = go.AddComponent<Level>();
            lvl.id = i;
            lvl.scene_id = RaceScenes[i];
            lvl.translate_key = keys[i];
            // Example: level 0 gives (0+3)/2 % 4 = 1, level 5 gives 8/2 % 4 = 0, and level 8 gives
            // 11/2 % 4 = 1. Levels 9 and 10 always get setting 0.
            lvl.lvl_setting = (LvlSetting)(i < 9 ? (i + 3) / 2 % 4 : 0);
            // Ghost races are offered on levels 1 to 8, not on the tutorial, survival or random
            // levels.
            lvl.is_playable_with_ghost = i >= 1 && i <= 8;
            lvl.is_random_lvl = i == 10;
            // Every level's point button is named "lvl_1", but each one still takes its own grid
            // cell.
            lvl.point_ren = Btn(go.transform, "lvl_1").GetComponent<Renderer>();
            lvl.cursor_trans = Child(go.transform, "cursor").transform;
            lvl.cursor_ren = lvl.cursor_trans.gameObject.AddComponent<MeshRenderer>();
            lvl.name_label = Text(go.transform, "name");
            lvl.time_label = Text(go.transform, "time");
            // Task targets grow with the index: level 4 asks for 30 zombies, 3 birds and 2 flips,
            // and level 10 asks for 60, 5 and 3.
            lvl.tasks = new LevelTasks[]
            {
                new LevelTasks { type = TaskType.ZombiesKill, count = 10 + 5 * i },
                new LevelTasks { type = TaskType.BirdsKill, count = 2 + i / 3 },
                new LevelTasks { type = TaskType.Flips, count = 1 + i / 4 }
            };
            // The number of stars comes from the length of Level.stars.
            for (int s = 0; s < lvl.stars.Length; s++) lvl.stars[s] = Ren(go.transform, "star_" + s);
            m.levels[i] = lvl;
        }
        // The random level (index 10) is tied to level 1 through unlocked_after_lvl.
        m.levels[10].unlocked_after_lvl = m.levels[1];
        // Four slots, all left null.
        m.map_tasks_textures = new Texture[4];

        // The level panel slides in from the left; its parts are set by Menu.AnimateMapPanelSlide.
        GameObject panel = Child(w, "lvl_panel");
        m.lvl_panel_tr = panel.transform;
        // x -20 is far left of the grid's first column at -8.4, so the panel starts off screen.
        m.lvl_panel_tr.localPosition = new Vector3(-20f, 0f, -9f);
        m.lvl_panel_border_point = Child(m.lvl_panel_tr, "border_point").transform;
        m.lvl_panel_border_point.localPosition = new Vector3(-4.5f, 0f, 0f);
        Transform content = Child(m.lvl_panel_tr, "main_content").transform;
        m.lvl_panel_main_content = content;
        m.lvl_name = Text(content, "lvl_name");
        m.lvl_points = Text(content, "lvl_points");
        m.lvl_points_small = Text(content, "lvl_points_small");
        m.lvl_time = Text(content, "lvl_time");
        m.map_panel_tasks_block = Child(content, "tasks");
        // Writes into map_panel_tasks as Menu created it; the first three slots must exist.
        for (int i = 0; i < 3; i++)
            m.map_panel_tasks[i] = new LevelTaskGUI { icon = Ren(m.map_panel_tasks_block.transform, "task_icon_" + i), text = Text(m.map_panel_tasks_block.transform, "task_" + i) };
        m.map_panel_stars_block = Child(content, "stars");
        for (int i = 0; i < 3; i++) m.lvl_stars[i] = Ren(m.map_panel_stars_block.transform, "star_" + i);
        m.random_lvl_block = Child(content, "random_block");
        m.random_lvl_car_label = Text(m.random_lvl_block.transform, "car");
        m.random_lvl_setting_label = Text(m.random_lvl_block.transform, "setting");
        m.random_lvl_time_label = Text(m.random_lvl_block.transform, "time");
        m.random_lvl_mode_desc = Text(m.random_lvl_block.transform, "desc");
        m.endless_lvl_block = Child(content, "endless_block");
        m.endless_lvl_distance_label = Text(m.endless_lvl_block.transform, "distance");
        m.endless_lvl_mode_desc = Text(m.endless_lvl_block.transform, "desc");
        m.tutorial_or_extreme_lvl_block = Child(content, "tutorial_block");
        m.tutorial_or_extreme_lvl_label = Text(m.tutorial_or_extreme_lvl_block.transform, "desc");
        m.replay_title = Text(content, "replay_title", "Ghosts").gameObject;
        m.replay_error_label_1 = Text(content, "replay_error_1");
        m.replay_error_label_2 = Text(content, "replay_error_2");
        m.lvl_panel_replay_bg = Ren(content, "replay_bg").transform;
        m.lvl_panel_replay_bg.localScale = new Vector3(4f, 4f, 1f);
        // The ghost list: tabs for everyone's and friends' replays, and a line a replay (tap
        // "replay_line_gui N" for the Nth line).
        m.replay_panel = Child(content, "replay_panel");
        Transform rp = m.replay_panel.transform;
        // Setting localPosition after Btn replaces the grid place with one relative to
        // replay_panel, though the grid cell is still used up.
        Btn(rp, "replay_tab_all").transform.localPosition = new Vector3(0f, -0.2f, 0f);
        m.replay_tab_friends = Btn(rp, "replay_tab_friends");
        m.replay_tab_friends.transform.localPosition = new Vector3(1f, -0.2f, 0f);
        m.replay_tab_all_bg = Child(rp, "tab_all_bg");
        m.replay_tab_friends_bg = Child(rp, "tab_friends_bg");
        m.replay_facebook_login = Btn(rp, "replay_facebook_login");
        m.replay_facebook_login.transform.localPosition = new Vector3(3f, -0.2f, 0f);
        m.replay_text_invite_friends = Text(rp, "invite_friends", "Invite friends").gameObject;
        m.replay_lines_container = Child(rp, "replay_lines");
        // Built as an asset so the ghost list can make one line per replay from it.
        m.replay_line_gui = EngineHost.BuildAsset<GameObject>(null, ReplayLine);
        m.lvl_panel_halloween_rating_bg = Ren(content, "halloween_rating_bg").transform;

        // The go block sits at the bottom edge of the screen: its buttons are half a unit above.
        Transform go_block = Child(m.lvl_panel_tr, "go_block").transform;
        m.lvl_panel_map_go_block = go_block;
        // The place argument spreads these three buttons along x; they take no grid cells.
        m.map_go = PanelBtn(go_block, "map_go", 0);
        m.map_go_with_ghost = PanelBtn(go_block, "map_go_with_ghost", 1);
        m.panel_hide = PanelBtn(go_block, "panel_hide", 2);
    }

    // A line of the ghost list: position and name, time and points, and the selection mark.
    static GameObject ReplayLine()
    {
        // Built without Btn, so the line takes no grid cell and has no parent yet.
        GameObject line = new GameObject("replay_line_gui");
        line.layer = MenuLayer;
        line.AddComponent<MeshRenderer>();
        line.AddComponent<BoxCollider>();
        line.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        // This is the line's world position on the root; a copy made from the asset can be placed
        // anew.
        line.transform.position = new Vector3(2f, 0f, 0f);
        ReplayGUI gui = line.AddComponent<ReplayGUI>();
        gui.r_pos_name = Text(line.transform, "name");
        gui.r_time = Text(line.transform, "time");
        gui.r_points = Text(line.transform, "points");
        gui.r_selected = Child(line.transform, "selected");
        gui.r_selected.AddComponent<MeshRenderer>();
        Text(gui.r_selected.transform, "mark", "selected");
        // The mark starts hidden, so no line looks selected until one is chosen.
        gui.r_selected.SetActive(false);
        return line;
    }

    static GameObject PanelBtn(Transform block, string name, int place)
    {
        GameObject b = Child(block, name);
        b.layer = MenuLayer;
        b.AddComponent<MeshRenderer>();
        b.AddComponent<BoxCollider>();
        b.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        // Example: place 2 puts the button at (2.4, 0.7) inside the go block.
        b.transform.localPosition = new Vector3(place * 1.2f, 0.7f, 0f);
        return b;
    }

    static void BuildGarageWindows(Menu m, Transform t)
    {
        // The true argument shows the user panel over the garage.
        m.w_garage = Win(t, "garage", "GARAGE", true);
        // The back links: map goes back to the main menu, the main menu to the exit question,
        // which goes back to the main menu, and the garage goes back to the map. They are set here
        // because all four windows exist only from this point.
        m.w_map.back_window = m.w_main_menu;
        m.w_main_menu.back_window = m.w_exit;
        m.w_exit.back_window = m.w_main_menu;
        m.w_garage.back_window = m.w_map;
        Transform g = m.w_garage.transform;
        m.arrow_car_prev = Btn(g, "car_prev");
        m.arrow_car_next = Btn(g, "car_next");
        m.car_label = Text(g, "car_name");
        m.car_locked_block = Child(g, "car_locked");
        m.car_buy = Btn(m.car_locked_block.transform, "car_buy");
        m.car_locked_label = Text(m.car_locked_block.transform, "locked_text");
        m.car_create_price = Text(m.car_buy.transform, "price");
        m.car_hp_block = Child(g, "hp");
        m.car_hp_value = Text(m.car_hp_block.transform, "hp_value");
        m.car_hp_progress = Ren(m.car_hp_block.transform, "hp_bar").transform;
        // The hp refill's timer, shown while the car's hp is under 100.
        m.hp_contoller.hp_block = Child(m.car_hp_block.transform, "hp_refill").transform;
        m.hp_contoller.hp_timer_label = Text(m.hp_contoller.hp_block, "timer");
        // HPManager and Menu share the same bar and value objects, so both write to one display.
        m.hp_contoller.car_hp_progress = m.car_hp_progress;
        m.hp_contoller.car_hp_value = m.car_hp_value;
        m.butt_go = Btn(g, "butt_go");
        m.butt_go_attention = Child(g, "butt_go_attention");
        Btns(g, "butt_back", "hp_info_button");
        m.car_take_photo_garage = Btn(g, "take_photo");
        m.recommended_car_name_garage = Text(g, "recommended_car");

        m.upgrades_panel_main = Child(g, "upgrades_main");
        Transform main = m.upgrades_panel_main.transform;
        m.upgrades_decals_switch_button = Btn(main, "butt_paint_or_upgrades").GetComponent<Renderer>();
        m.upgrades_panel = Child(main, "upgrades");
        m.decals_panel = Child(main, "decals");
        string[] names = { "wh", "fuel", "gun", "nit", "arm" };
        string[] keys = { "SHOP_WHEELS", "SHOP_FUEL", "SHOP_GUN", "SHOP_NITRO", "SHOP_ARMOR" };
        // Each inner array gives one price per upgrade step, so wheels have 3 steps, fuel 4, the
        // gun 3, nitro 2 and armor 3.
        int[][] prices = { new[] { 100, 200, 400 }, new[] { 100, 200, 300, 400 }, new[] { 150, 300, 600 }, new[] { 200, 400 }, new[] { 150, 300, 450 } };
        // Nine slots: the five upgrades at 0 to 4, then the four decals at 5 to 8.
        m.shop_items = new ShopItem[names.Length + 4];
        for (int i = 0; i < names.Length; i++)
            m.shop_items[i] = Item(m.upgrades_panel.transform, names[i], keys[i], keys[i] + "_DESC", prices[i], -1);
        m.decals_items = new ShopItem[4];
        for (int i = 0; i < 4; i++)
            m.shop_items[names.Length + i] = m.decals_items[i] = Item(m.decals_panel.transform, "d_" + i, "SHOP_DECAL_" + i, "SHOP_DECAL_DESC", new[] { 300 }, i);
        // Only the wheels item (slot 0) needs the car rebuilt and its own camera view.
        m.shop_items[0].is_need_respawn_car = true;
        m.shop_items[0].view_cam = ViewCamera.wheels;
        Btn(m.decals_panel.transform, "d_empty");
        // The decals panel starts hidden, so the upgrades panel is the one shown at first.
        m.decals_panel.SetActive(false);

        m.w_item_buy = Win(t, "item_buy");
        Transform ib = m.w_item_buy.transform;
        m.buy_window_title = Text(ib, "buy_title");
        m.item_title = Text(ib, "item_title");
        m.item_desc = Text(ib, "item_desc");
        m.item_price = Text(ib, "item_price");
        m.item_icon_renderer = Ren(ib, "item_icon");
        m.buy_button_item_ok = Btn(ib, "item_ok").transform;
        m.buy_button_item_ok_rewarded = Btn(ib, "item_ok_rewarded").transform;
        m.buy_window_close = Btn(ib, "item_cancel");

        m.w_garage_no_money = Win(t, "garage_no_money");
        Transform nm = m.w_garage_no_money.transform;
        m.no_money_1_tm = Text(nm, "text_1");
        m.no_money_2_tm = Text(nm, "text_2");
        m.no_money_window_buttons_for_buy = Child(nm, "buttons_for_buy");
        Btns(m.no_money_window_buttons_for_buy.transform, "no_money_ok", "no_money_cancel");
        m.no_money_window_buttons_for_preview = Child(nm, "buttons_for_preview");

        m.w_fuel_low = Win(t, "fuel_low", "FUEL_LOW");
        Transform fl = m.w_fuel_low.transform;
        Btn(fl, "fuel_low_cancel");
        m.rewarded_fuel = Btn(fl, "rewarded_fuel");
        m.donate_button_fuel_low = Btn(fl, "donate_button").transform;

        m.w_bad_car = Win(t, "bad_car");
        Btns(m.w_bad_car.transform, "bad_car_go", "bad_car_cancel");
        m.w_hp_info = Win(t, "hp_info");
        Btn(m.w_hp_info.transform, "hp_info_cancel");
        m.w_take_photo = Win(t, "take_photo");

        m.w_donate = Win(t, "donate", null, true);
        Transform d = m.w_donate.transform;
        Btn(d, "donate_cancel");
        m.donate_coins_rewarded = Btn(d, "donate_coins_rewarded");
        m.donate_coins_rewarded_timer = Text(d, "donate_coins_timer");
        // Ten buttons, d1 to d10, tied to donate_pack_1 to donate_pack_10 of the catalog set by
        // GameHost.SetStoreAndAds.
        DonateItem[] packs = new DonateItem[10];
        for (int i = 0; i < packs.Length; i++)
        {
            packs[i] = Btn(d, "d" + (i + 1)).AddComponent<DonateItem>();
            packs[i].id = "donate_pack_" + (i + 1);
            packs[i].price = Text(packs[i].transform, "price");
            packs[i].title = Text(packs[i].transform, "title");
        }
        m.donate_items = packs;
        m.donate_items_ios = new DonateItem[8];
        // Array.Copy copies references, so the iOS list holds the same first eight DonateItem
        // objects.
        Array.Copy(packs, m.donate_items_ios, 8);
        // Packs 9 and 10 are the ones added on top of the first eight.
        m.donate_items_android_additional = new DonateItem[] { packs[8], packs[9] };

        m.w_cheats = Win(t, "cheats");
        // Each cheat button takes its own grid cell, in this order.
        Btns(m.w_cheats.transform, "cheat_cancel", "cheat_all_lvl", "cheat_unlock_car", "cheat_remove_car", "cheat_1000_coins", "cheat_0_coins",
            "cheat_increase_fuel", "cheat_decrease_fuel", "cheat_delete_in_app_purchase", "cheat_delete_all_prefs", "cheat_disable_adv", "cheat_reset_rewarded");
    }

    static ShopItem Item(Transform panel, string name, string key, string descKey, int[] price, int decal)
    {
        GameObject go = Child(panel, "item_" + name);
        ShopItem item = go.AddComponent<ShopItem>();
        item.trans = go.transform;
        item.buy_button = Btn(go.transform, name);
        item.ren = item.buy_button.GetComponent<Renderer>();
        item.price_text = Text(go.transform, "price");
        item.progress = Child(go.transform, "progress").transform;
        item.translate_name_key = key;
        item.translate_desc_key = descKey;
        // A decal index of 0 or more marks a decal; -1 marks an upgrade.
        item.analytics_item_type = decal >= 0 ? "Decal" : "Upgrade";
        item.price = price;
        item.is_decal = decal >= 0;
        // Math.Max turns -1 into 0, so upgrades get decal_id 0 while decal 2, for example, keeps
        // 2.
        item.decal_id = Math.Max(decal, 0);
        // Only decal items get the "selected" text.
        if (item.is_decal) item.is_selected = Text(go.transform, "selected", "selected").gameObject;
        return item;
    }

    static void BuildOtherWindows(Menu m, Transform t)
    {
        m.w_logos = Win(t, "logos");
        // The logos window is marked so that it is not saved as the last window.
        m.w_logos.isDontSaveLastWindow = true;
        Text(m.w_logos.transform, "logo", "Logo");
        m.w_loader = Win(t, "loader");
        m.loader_panel_tasks_block = Child(m.w_loader.transform, "tasks");
        // Three task lines and three stars, all written into arrays that Menu created.
        for (int i = 0; i < 3; i++)
        {
            m.loader_panel_tasks[i] = new LevelTaskGUI { icon = Ren(m.loader_panel_tasks_block.transform, "task_icon_" + i), text = Text(m.loader_panel_tasks_block.transform, "task_" + i) };
            m.loader_lvl_stars[i] = Ren(m.w_loader.transform, "star_" + i);
        }
        m.w_help = Win(t, "help");
        Transform h = m.w_help.transform;
        m.help_close = Btn(h, "help_close");
        m.help_next = Btn(h, "help_page_next");
        m.help_prev = Btn(h, "help_page_prev");
        m.help_timer = Text(h, "timer");
        // One page a HelpPage value (nitro, tilt and fuel have a second name), at the index of its value.
        string[] pages = { "accelerate", "fire", "nitro", "tilt", "fuel", "tramplin", "zombie_boss", "plasma_crystal" };
        m.help_items = new HelpItem[pages.Length];
        for (int i = 0; i < pages.Length; i++)
            m.help_items[i] = new HelpItem { type = (HelpPage)i, go = Text(h, "page_" + pages[i], "Help: " + pages[i]).gameObject };

        m.w_gameplay = Win(t, "gameplay_gui");
        Transform gp = m.w_gameplay.transform;
        // Each HUD button is built by Btn, so it takes a grid cell like the menu buttons.
        m.butt_accel = Hud(gp, "butt_accel");
        m.butt_fire = Hud(gp, "butt_fire");
        m.butt_nitro = Hud(gp, "butt_nitro");
        m.butt_pause = Hud(gp, "butt_pause");
        m.butt_tilt_left = Hud(gp, "butt_tilt_left");
        m.butt_tilt_right = Hud(gp, "butt_tilt_right");
        m.coins_label_gameplay = Text(gp, "coins").gameObject.AddComponent<CoinsGUI>();
        m.coins_label_gameplay.tm = m.coins_label_gameplay.GetComponent<TextMesh>();
        m.gun_ammo_label = Text(gp, "ammo");
        m.speed_label = Text(gp, "speed");
        // The fuel and nitro bars: their x scale is the share left of a full bar (scale 1).
        m.fuel_nitro_max_scale = 1f;
        m.fuel_bar = Child(gp, "fuel_bar").transform;
        m.nitro_bar = Child(gp, "nitro_bar").transform;

        m.w_complete = Win(t, "complete");
        Transform c = m.w_complete.transform;
        m.complete_main_block = Child(c, "main_block");
        Btn(m.complete_main_block.transform, "complete_to_garage");
        m.restart_button = Child(m.complete_main_block.transform, "restart");
        Btn(m.restart_button.transform, "restart_with_fuel");
        // The results coins video: the label holds its button, so the game hides both.
        m.coins_rewarded_label = Text(m.complete_main_block.transform, "coins_rewarded_label");
        // The button is a child of the label, so hiding the label hides the button too.
        m.coins_rewarded_button = Btn(m.coins_rewarded_label.transform, "coins_rewarded_button").transform;
        m.complete_stars_block = Child(m.complete_main_block.transform, "stars");
        m.complete_stars = new Renderer[3];
        for (int i = 0; i < 3; i++) m.complete_stars[i] = Ren(m.complete_stars_block.transform, "star_" + i);
        m.play_with_ghost_block = Child(m.complete_main_block.transform, "ghost");
        m.ghost_players_nicknames = Text(m.play_with_ghost_block.transform, "nicknames");
        // The results: title, points, coins earned, the car's HP, distance, zombies and race time.
        Transform results = m.complete_main_block.transform;
        m.complete_title_label = Text(results, "result_title");
        m.complete_points_label = Text(results, "points");
        m.complete_coins_label = Text(results, "coins_earned");
        m.complete_hp_block = Child(results, "hp").transform;
        m.complete_hp_value = Text(m.complete_hp_block, "hp_value");
        // An ordinary race's distance and time in their blocks; a survival race's distance in metres and its table instead.
        m.complete_default_block = Child(results, "default");
        m.complete_distance_label = Text(m.complete_default_block.transform, "distance");
        m.complete_kill_zombies_label = Text(results, "zombies");
        m.complete_time_icon_block = Child(results, "time_block");
        m.complete_time_label = Text(m.complete_time_icon_block.transform, "time");
        m.complete_surv_distance_icon_block = Child(results, "surv_distance");
        m.complete_surv_distance_label = Text(m.complete_surv_distance_icon_block.transform, "distance");
        m.complete_surv_rating_block = Child(results, "surv_rating");
        Transform surv = m.complete_surv_rating_block.transform;
        m.rating_surv_pos = Text(surv, "pos");
        m.rating_surv_name = Text(surv, "name");
        m.rating_surv_points = Text(surv, "points");
        m.rating_surv_error_label = Text(surv, "error");
        m.rating_surv_loading = Child(surv, "loading").transform;
        m.w_pause = Win(t, "pause");
        // Back from pause leads to the race HUD, and back from help leads to pause.
        m.w_pause.back_window = m.w_gameplay;
        m.w_help.back_window = m.w_pause;
        Btns(m.w_pause.transform, "pause_cancel", "pause_to_garage", "restart_without_fuel", "help");
        m.pause_cross_sound = Child(m.w_pause.transform, "cross_sound");
        m.pause_cross_music = Child(m.w_pause.transform, "cross_music");
        m.w_revive = Win(t, "revive");
        Btns(m.w_revive.transform, "rewarded_revive", "revive_cancel");
        m.revive_timer = Text(m.w_revive.transform, "timer");
        m.w_save_fuel = Win(t, "save_fuel");
        Btn(m.w_save_fuel.transform, "save_fuel_ok");
        m.w_intro_1 = Win(t, "intro_1");
        Btn(m.w_intro_1.transform, "intro_1_go");
        m.w_intro_2 = Win(t, "intro_2");
        Btn(m.w_intro_2.transform, "intro_2_go");

        m.w_rating = Win(t, "rating");
        Transform r = m.w_rating.transform;
        Btn(r, "rating_back");
        // Tabs 0..4 (tap "tab_N/rating_tab"), the world and country filters and the table's columns.
        RatingController rating = m.w_rating.gameObject.AddComponent<RatingController>();
        // Five tabs, each with an id equal to its index and its own "rating_tab" button.
        rating.tab_items = new TabItem[5];
        for (int i = 0; i < rating.tab_items.Length; i++)
        {
            rating.tab_items[i] = Child(r, "tab_" + i).AddComponent<TabItem>();
            rating.tab_items[i].id = i;
            Btn(rating.tab_items[i].transform, "rating_tab");
            Ren(rating.tab_items[i].transform, "bg");
        }
        rating.tab_active = Color.white;
        rating.tab_inactive = Color.grey;
        // Entry 0 is the world filter and entry 1 the country filter, which also carries the
        // country text.
        rating.segment_renderers = new Renderer[] { Btn(r, "rating_filter_world").GetComponent<Renderer>(), Btn(r, "rating_filter_local").GetComponent<Renderer>() };
        rating.local_segment_textmesh = Text(rating.segment_renderers[1].transform, "country");
        rating.r_pos = Text(r, "r_pos");
        rating.r_name = Text(r, "r_name");
        rating.r_points = Text(r, "r_points");
        rating.error_label = Text(r, "error");
        rating.flag_container = Child(r, "flags").transform;
        rating.flag_prefab = EngineHost.BuildAsset<GameObject>(null, () => Ren(null, "flag").gameObject);
        // Called once the controller's own fields are wired.
        SceneFiller.Fill(rating);
        m.w_rate_me = Win(t, "rate_me");
        Btns(m.w_rate_me.transform, "rate_me_now", "rate_me_later", "rate_me_never");
        m.w_restore_purchases = Win(t, "restore_purchases");
        Btn(m.w_restore_purchases.transform, "restore_purchases_cancel");
        m.w_restore_purchases_label = Text(m.w_restore_purchases.transform, "label");
        m.w_saves = Win(t, "saves");
        m.local_button = Btn(m.w_saves.transform, "save_local").GetComponent<Renderer>();
        m.server_button = Btn(m.w_saves.transform, "save_server").GetComponent<Renderer>();
        m.local_zombies_kill = Text(m.local_button.transform, "zombies");
        m.local_coins = Text(m.local_button.transform, "coins");
        m.local_grand_total = Text(m.local_button.transform, "grand_total");
        m.server_zombies_kill = Text(m.server_button.transform, "zombies");
        m.server_coins = Text(m.server_button.transform, "coins");
        m.server_grand_total = Text(m.server_button.transform, "grand_total");
        m.server_save_time = Text(m.server_button.transform, "time");
        m.w_saves_confirm = Win(t, "saves_confirm");
        Btns(m.w_saves_confirm.transform, "saves_confirm_ok", "saves_confirm_cancel");
        m.save_confirm_label = Text(m.w_saves_confirm.transform, "label");
        m.w_garage_tutorial = Win(t, "garage_tutorial");
        m.w_loader_login = Win(t, "loader_login");
        m.w_multiplayer = Win(t, "multiplayer");
        m.w_unlock_full_game = Win(t, "unlock_full_game");
        m.w_bonus_1000 = Win(t, "bonus_1000");
        m.w_adv_zd1 = Win(t, "adv_zd1");
        m.w_adv_zd2 = Win(t, "adv_zd2");
        m.w_y8_window = Win(t, "y8_window");
        m.w_starter_pack = Win(t, "starter_pack");
        Btn(m.w_starter_pack.transform, "starter_pack_close");
        // The starter pack window holds its own DonateItem with id 6, the "Starter Pack" entry of
        // the store catalog.
        Btn(m.w_starter_pack.transform, "d6").AddComponent<DonateItem>().id = "donate_pack_6";
        m.w_special_pack_2 = Win(t, "special_pack_2");
        Btn(m.w_special_pack_2.transform, "special_pack_2_close");
        // Likewise id 7, the "Special Pack" entry.
        Btn(m.w_special_pack_2.transform, "d7").AddComponent<DonateItem>().id = "donate_pack_7";
        m.w_halloween_pack = Win(t, "halloween_pack");
        Btn(m.w_halloween_pack.transform, "halloween_pack_close");
    }

    // A race HUD button: Menu keeps its collider and transform, CarController.Controls raycasts it.
    static Button Hud(Transform parent, string name)
    {
        GameObject go = Btn(parent, name);
        // Menu gets the collider and transform of the HUD box, not the GameObject itself.
        return new Button { col = go.GetComponent<Collider>(), trans = go.transform };
    }

    // ---- garage scene: the garage camera looking at the car

    static void BuildGarage()
    {
        GameObject cam = new GameObject("garage_camera");
        // Tagged so the garage camera can be found as the main camera.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        CameraGarage garage = cam.AddComponent<CameraGarage>();
        // An empty root transform that the garage camera's car_object field points at.
        garage.car_object = new GameObject("car_point").transform;
        global::RaceScenes.Ground("garage_floor", -10f, 10f);
        SceneFiller.Fill(garage);
    }

    // ---- Resources assets

    public static void RegisterAssets()
    {
        // MainMenu is a ScriptableObject made fresh each time the asset is built; _MainData is a
        // GameObject tree from BuildMainData.
        EngineHost.BuildAsset("MainMenu", () => ScriptableObject.CreateInstance<MainMenu>());
        EngineHost.BuildAsset("_MainData", BuildMainData);
    }

    /// <summary>
    /// car_names and car_prices are read by the same index, so both must keep ten entries in the
    /// same order.
    /// </summary>
    static readonly string[] car_names = { "Veteran", "Peacemaker", "Slogger", "Speedy", "Electric", "Butcher", "Justice", "Hunter", "Monster", "Rookie" };
    static readonly int[] car_prices = { 0, 1500, 3000, 5000, 8000, 12000, 16000, 20000, 25000, 0 };

    static GameObject BuildMainData()
    {
        GameObject root = new GameObject("_MainData");
        Transform t = root.transform;

        Main main = Child(t, "Main").AddComponent<Main>();
        main.cars = new Car[car_names.Length];
        for (int i = 0; i < car_names.Length; i++)
        {
            main.cars[i] = new Car
            {
                name = car_names[i],
                price = car_prices[i],
                upgrades_koef = 1f + 0.5f * (i % 9),
                is_tutorial_car = i == 0 || i == car_names.Length - 1,
                prefab = BuildCar(i)
            };
        }
        // The bit mask 1 << 15 selects layer 15 alone.
        main.fire_layers = 1 << 15;
        global::RaceScenes.FillMain(main);
        main.wheels_dust = Child(t, "wheels_dust");
        main.wheels_dust.AddComponent<ParticleSystem>();
        SceneFiller.Fill(main);

        SoundScript sound = Child(t, "SoundScript").AddComponent<SoundScript>();
        // Every sound slot gets a clip of one second (there are no sound files).
        foreach (System.Reflection.FieldInfo field in typeof(SoundScript).GetFields())
        {
            if (field.FieldType == typeof(AudioClip)) field.SetValue(sound, new AudioClip(field.Name, 1f));
            // Array slots get a one-element array, never an empty one.
            if (field.FieldType == typeof(AudioClip[])) field.SetValue(sound, new AudioClip[] { new AudioClip(field.Name, 1f) });
        }

        Fuel fuel = Child(t, "Fuel").AddComponent<Fuel>();
        fuel.fuel_count_label = Text(fuel.transform, "fuel_count").gameObject.AddComponent<CoinsGUI>();
        fuel.fuel_count_label.tm = fuel.fuel_count_label.GetComponent<TextMesh>();
        fuel.fuel_decrease_label = Text(fuel.transform, "fuel_spent").gameObject.AddComponent<CoinsGUI>();
        fuel.fuel_decrease_label.tm = fuel.fuel_decrease_label.GetComponent<TextMesh>();
        fuel.fuel_timer_label = Text(fuel.transform, "fuel_timer");
        SceneFiller.Fill(fuel);

        Translate translate = Child(t, "Translate").AddComponent<Translate>();
        translate.sound_script = sound;
        // Nine languages, each a pair of system name and native name, with English first.
        string[][] languages =
        {
            new[] { "English", "English" }, new[] { "German", "Deutsch" }, new[] { "French", "Français" }, new[] { "Spanish", "Español" },
            new[] { "Italian", "Italiano" }, new[] { "Portuguese", "Português" }, new[] { "Japanese", "日本語" }, new[] { "Chinese", "中文" },
            new[] { "Russian", "Русский" }
        };
        translate.languages = new Translate.Lang[languages.Length];
        for (int i = 0; i < languages.Length; i++)
            translate.languages[i] = new Translate.Lang { system_name = languages[i][0], native_name = languages[i][1] };
        // English (entry 0) holds the voice clips, one second each, that the other languages fall back to.
        foreach (System.Reflection.FieldInfo field in typeof(Translate.Lang).GetFields())
            if (field.FieldType == typeof(AudioClip)) field.SetValue(translate.languages[0], new AudioClip(field.Name, 1f));
        SceneFiller.Fill(translate);

        BridgePHP bridge = Child(t, "BridgePHP").AddComponent<BridgePHP>();
        // A null ServerUrl leaves the server_url that the BridgePHP component already holds.
        if (ServerUrl != null) bridge.server_url = ServerUrl;
        SceneFiller.Fill(bridge);
        // ReplayController and MyNotifications get no fields set here.
        Child(t, "ReplayController").AddComponent<ReplayController>();
        Child(t, "MyNotifications").AddComponent<MyNotifications>();
        return root;
    }

    // A car prefab: body, wheels and the CarController that the garage shows and the race drives.
    static GameObject BuildCar(int index)
    {
        GameObject car = new GameObject("car_" + index);
        car.AddComponent<Rigidbody>();
        car.AddComponent<AudioSource>();
        car.AddComponent<MeshRenderer>();
        CarController controller = car.AddComponent<CarController>();
        // Three sets of four wheels, built in the same order.
        controller.wheel_low = Wheels(car.transform, "low");
        controller.wheel_middle = Wheels(car.transform, "middle");
        controller.wheel_top = Wheels(car.transform, "top");
        Decal decal = Child(car.transform, "decal").AddComponent<Decal>();
        decal.materialnew = Mat("decal");
        // One decal on the car, with four 1 x 1 textures, as many as the garage's decal items d_0
        // to d_3.
        controller.decals = new Decal[] { decal };
        controller.decals_textures = new Texture2D[4];
        for (int i = 0; i < 4; i++) controller.decals_textures[i] = new Texture2D(1, 1);
        // Runs before Fill, so the race side can add to the car first.
        global::RaceScenes.FillCar(car, index);
        SceneFiller.Fill(controller);
        return car;
    }

    // Front right, front left, back right, back left, as CarController.WheelsInit takes them.
    static GameObject[] Wheels(Transform car, string kind)
    {
        // Each pair is (x, z): positive x is the right side and positive z the front, and every
        // wheel sits 0.3 units below the car's origin.
        float[][] places = { new[] { 0.8f, 1.2f }, new[] { -0.8f, 1.2f }, new[] { 0.8f, -1.2f }, new[] { -0.8f, -1.2f } };
        GameObject[] wheels = new GameObject[places.Length];
        for (int i = 0; i < places.Length; i++)
        {
            wheels[i] = Child(car, "wheel_" + kind + "_" + i);
            wheels[i].transform.localPosition = new Vector3(places[i][0], -0.3f, places[i][1]);
        }
        return wheels;
    }
}
