/*
 * Menu partial class that drives the settings toggles, race launch, profile reset, save sync
 * between device and server, and the purchase and ad-reward callbacks. Each toggle method called
 * with is_toggle false only refreshes its label, icon or lamp from current state; with true it
 * first flips the state. GETSaves turns the present PlayerPrefs keys into a flat JSON object of
 * ints. CheckSaveWindow parses the server JSON into BridgePHP.save_keys_and_values and offers a
 * choice. SETSaves then either writes those pairs over a reset profile or pushes the local profile
 * up. Shared state lives in static fields on Main, BridgePHP, Fuel and MyNotifications.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

public partial class Menu : MonoBehaviour
{
    /// <summary>
    /// Shows the Google Play row only on that platform. The label and icon reflect the state read
    /// before any toggle action, so a sign-in or sign-out started here shows on the next refresh.
    /// </summary>
    public void GooglePlayServiceToggle(bool is_toggle = false) {
        if(BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY) {
            google_play_toggle.SetActive(true);
            bool is_conected = Social.localUser.authenticated;
            google_play_toggle_label.text = is_conected ? Translate.I.DoTranslate("CONNECTED") : Translate.I.DoTranslate("DISCONNECTED");
            var color = google_play_toggle_icon.material.color;
            // A disconnected service is drawn with its icon at 0.55 alpha and a connected one at
            // full alpha; the Facebook and Twitter rows use the same rule.
            color.a = is_conected ? 1.0f : 0.55f;
            google_play_toggle_icon.material.color = color;
            // The toggle action also needs a live BridgePHP instance; without one the row only
            // refreshes.
            if(is_toggle && BridgePHP.I != null) {
                if(!is_conected) {
                    BridgePHP.I.SocialLogin();
                }
                else {
                    BridgePHP.I.GooglePlaySignOut();
                }
            }
        }
        else {
            google_play_toggle.SetActive(false);
        }
    }

    /// <summary>
    /// Shown on both mobile stores. Unlike the Google Play row, the label is set after the toggle
    /// action: a logout forces is_conected to false at once, while a login leaves it as read before
    /// the call.
    /// </summary>
    public void FacebookToggle(bool is_toggle = false) {
        if(BridgePHP.sn == SN_PLATFORM.APP_STORE || BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY) {
            facebook_toggle.SetActive(true);
            bool is_conected = Prime31.FacebookCombo.isSessionValid();
            if(is_toggle) {
                if(!is_conected) {
                    facebook_controller.LoginForRead();
                }
                else {
                    facebook_controller.Logout();
                    is_conected = false;
                }
            }
            facebook_toggle_label.text = is_conected ? Translate.I.DoTranslate("CONNECTED") : Translate.I.DoTranslate("DISCONNECTED");
            var color = facebook_toggle_icon.material.color;
            color.a = is_conected ? 1.0f : 0.55f;
            facebook_toggle_icon.material.color = color;
        }
        else {
            facebook_toggle.SetActive(false);
        }
    }

    /// <summary>
    /// Same flow as FacebookToggle, using the Twitter session check and controller.
    /// </summary>
    public void TwitterToggle(bool is_toggle = false) {
        if(BridgePHP.sn == SN_PLATFORM.APP_STORE || BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY) {
            twitter_toggle.SetActive(true);
            bool is_conected = Prime31.TwitterCombo.isLoggedIn();
            if(is_toggle) {
                if(!is_conected) {
                    twitter_controller.Login();
                }
                else {
                    twitter_controller.Logout();
                    is_conected = false;
                }
            }
            twitter_toggle_label.text = is_conected ? Translate.I.DoTranslate("CONNECTED") : Translate.I.DoTranslate("DISCONNECTED");
            var color = twitter_toggle_icon.material.color;
            color.a = is_conected ? 1.0f : 0.55f;
            twitter_toggle_icon.material.color = color;
        }
        else {
            twitter_toggle.SetActive(false);
        }
    }

    /// <summary>
    /// Each toggle steps GraphicsQuality to the next enum value and wraps from ULTRA back to LOW.
    /// The new value is persisted and applied, and the menu camera clear mode is switched to match.
    /// </summary>
    public void GraphicsToggle(bool is_toggle = false) {
        if(is_toggle) {
            if(Main.GraphicsQuality < GFX.ULTRA) {
                Main.GraphicsQuality++;
                // On a device whose model contains "Galaxy Nexus", stepping onto ULTRA snaps
                // straight to LOW, so that model cycles without ULTRA.
                if(SystemInfo.deviceModel.Contains("Galaxy Nexus") && Main.GraphicsQuality == GFX.ULTRA) {
                    Main.GraphicsQuality = GFX.LOW;
                }
            }
            else {
                Main.GraphicsQuality = GFX.LOW;
            }
            Main.SET_SecurePlayersPrefs("GFX", (int)Main.GraphicsQuality);
            SetGraphicsSettings(true);

            var cam = Camera.main;
            if(cam != null) {
                var color_correction = cam.GetComponent<Colorful.VintageFast>();
                // Only ULTRA turns the color correction component on; lower levels leave its
                // enabled state as it was and only change clearFlags.
                if(Main.GraphicsQuality == GFX.ULTRA) {
                    if(color_correction != null) {
                        color_correction.enabled = true;
                    }
                    cam_menu.clearFlags = CameraClearFlags.Depth;
                }
                else {
                    cam_menu.clearFlags = CameraClearFlags.Nothing;
                }
            }
        }
        // The label key is built from the enum name, e.g. ULTRA gives "GFX_ULTRA".
        graphics_quality_label.text = Translate.I.DoTranslate("GFX_"+Main.GraphicsQuality.ToString());
        // The enum value indexes the icon material array; a value past the array end keeps the
        // current icon.
        if((int)Main.GraphicsQuality < graphics_quality_mats.Length) {
            graphics_quality_icon.material = graphics_quality_mats[(int)Main.GraphicsQuality];
        }
    }

    /// <summary>
    /// LOW caps the frame rate at 30, HIGH and ULTRA at 60; any other value leaves targetFrameRate
    /// unchanged. The car is respawned in the garage only when asked.
    /// </summary>
    void SetGraphicsSettings(bool is_respawn_car_in_garage) {
        switch(Main.GraphicsQuality) {
            case GFX.LOW:
            Application.targetFrameRate = 30;
            break;
            case GFX.HIGH:
            Application.targetFrameRate = 60;
            break;
            case GFX.ULTRA:
            Application.targetFrameRate = 60;
            break;
        }

        if(is_respawn_car_in_garage) {
            RespawnCar();
        }
    }

    /// <summary>
    /// Flips and persists the FPS counter flag. Turning FPS off also forces in-game logs off, both
    /// in memory and in prefs, and hides an open log panel.
    /// </summary>
    void FPSToggle(bool is_toggle = false) {
        if(is_toggle) {
            Main.isFPS = !Main.isFPS;
            Main.SET_SecurePlayersPrefs("isFPS", Main.isFPS ? 1 : 0);
            if(Main.isLogs && !Main.isFPS) {
                //если показывать внутриигровые логи и выключить фпс, то и логи выключать нужно
                Main.isLogs = false;
                Main.SET_SecurePlayersPrefs("isLogs", 0);
                if(test_logs != null && test_logs.gameObject.activeSelf) {
                    test_logs.gameObject.SetActive(false);
                }
            }
        }
        
        // The counter and its lamp are null-checked, so this refresh also works where those
        // objects are absent.
        if(fps_counter != null) {
            fps_counter.SetActive(Main.isFPS);
        }
        if(fps_toggle_lamp != null) {
            fps_toggle_lamp.material = Main.isFPS ? notification_toggle_mat_a : notification_toggle_mat_na;
        }
    }

    /// <summary>
    /// Flips the vibration flag and persists it under "is_vibro_enabled"; the lamp material follows
    /// the in-memory flag.
    /// </summary>
    public void VibrationToggle (bool is_toggle = false) {
        if(is_toggle) {
            TouchSense.is_vibro_enabled = !TouchSense.is_vibro_enabled;
            Main.SET_SecurePlayersPrefs("is_vibro_enabled", TouchSense.is_vibro_enabled ? 0 : 1);
        }
        vibration_toggle_lamp.material = TouchSense.is_vibro_enabled ? notification_toggle_mat_a : notification_toggle_mat_na;
    }

    /// <summary>
    /// Hides the banner, unpauses and stops any screenshot animation before loading the garage. The
    /// task block of the loader is hidden because no level tasks apply there.
    /// </summary>
    void ExitToGarage() {
        adv_contoller.AdMobHide();
        ResumePause(false);
        if(Screenshoter.I != null) {
            Screenshoter.I.StopAnimateElement();
        }
        loader_panel_tasks_block.SetActive(false);
        w_loader.Show(false);
        Main.LoadLevel("garage", true);
    }

    /// <summary>
    /// Only a positive index selects a level, so the default -1 and 0 keep the already chosen
    /// Main.current_level. The race itself starts in a coroutine so it can wait for the start
    /// sound.
    /// </summary>
    public void StartRaceGo(short lvl_for_multiplayer = -1) {
        if(lvl_for_multiplayer > 0) {
            //когда запускают уровень из мультиплеера (где не главное меню)
            Main.current_level = this.levels[lvl_for_multiplayer];
            Main.current_car_id = Main.current_level.id - 1; //потому что лвл - 1 = индекс машины для этого лвл
        }
        StartCoroutine(StartRace());
    }

    /// <summary>
    /// Needs fuel above zero and a chosen level. With the warning marker hidden, or after the
    /// player confirmed it, fuel is spent and the level loads after a 0.7 s delay. Otherwise the
    /// wrong-car window opens instead.
    /// </summary>
    IEnumerator StartRace() {
        if(Fuel.GetGlobalFuel() > 0) {
            if(Main.current_level != null) {
                if(!this.butt_go_attention.activeSelf || this.is_go_after_attention) {
                    // Stamps one second into the future, marking the go button as just clicked.
                    butt_go_last_time_clicked = Time.time + 1.0f;
                    SoundScript.PlaySound(SoundScript.GO);
                    Fuel.I.DecreaseGlobalFuel();
                    yield return new WaitForSeconds(0.7f);
                    // The task block is shown only for levels with exactly three tasks.
                    loader_panel_tasks_block.SetActive(Main.current_level.tasks.Length == 3);
                    w_loader.Show(false);
                    // Gravity must be set before the scene loads so physics in the new level start
                    // with the right value.
                    CheckGravity();
                    Main.LoadLevel(Main.current_level.scene_id, true);
                    Main.AnalyticsLevel(LevelStatus.Start, 0, CarController.is_play_with_ghost);
                }
                else {
                    this.w_bad_car.Show(false);
                    // The recommended car name is shown only for level ids 1 to 8 that fit in the
                    // car array; level id 3, for example, shows cars[2].
                    if(Main.I.cars.Length >= Main.current_level.id && Main.current_level.id > 0 && Main.current_level.id <= 8) {
                        this.recommended_car_name_garage.text = Main.I.cars[Main.current_level.id - 1].name;
                    }
                }
            }
            else {
                Main.DebugLogError("PIZDETS s Main.current_level!!!!!!!!!!!!!!!!!!: " + Main.current_level);
            }
        }
        else {
            // With no fuel left, the low-fuel window opens and the fuel reward button state is
            // refreshed; nothing is spent.
            w_fuel_low.Show(false);
            FuelRewardCheckButton();
        }
    }

    /// <summary>
    /// Low-gravity levels use -6 on Y. Otherwise gravity is reset to -9.81 only when it is weaker
    /// than -9, e.g. still -6 from a previous level. A stronger value such as -12 is kept.
    /// </summary>
    void CheckGravity() {
        if(Main.current_level.is_low_gravity) {
            Physics.gravity = new Vector3(0, -6, 0);
        }
        else {
            if(Physics.gravity.y > -9) {
                Physics.gravity = new Vector3(0, -9.81f, 0);
            }
        }
    }

    /// <summary>
    /// The screen-blocking background is shown only when both flags are true; any other combination
    /// hides it.
    /// </summary>
    public void LoadingCircle(bool is_enabled, bool with_block_screen = false) {
        if(loading_circle != null) {
            loading_circle.SetActive(is_enabled);
        }
        if(block_screen_bg != null) {
            if(is_enabled && with_block_screen) {
                block_screen_bg.SetActive(true);
            }
            else {
                block_screen_bg.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Wipes every PlayerPrefs key. With is_save_settings, sound, music, language, notification and
    /// control settings, purchase flags and the extra fuel cap survive the wipe. The kept values
    /// must be read before DELETE_ALLPlayerPrefs, which is why they are captured first; missing
    /// keys are read as 0.
    /// </summary>
    public void ResetProfile(bool is_save_settings, bool is_send_analytics) {
        int rm = Main.GET_SecurePlayersPrefs("rm", 0);
        int isSound = Main.GET_SecurePlayersPrefs("isSound", 0);
        int isMusic = Main.GET_SecurePlayersPrefs("isMusic", 0);
        int pp2 = Main.GET_SecurePlayersPrefs("d2", 0);
        int pp3 = Main.GET_SecurePlayersPrefs("d3", 0);
        int pp4 = Main.GET_SecurePlayersPrefs("d4", 0);
        int pp6 = Main.GET_SecurePlayersPrefs("d6", 0);
        int pp7 = Main.GET_SecurePlayersPrefs("d7", 0);
        int pp8 = Main.GET_SecurePlayersPrefs("d8", 0);
        int pp4_shown = Main.GET_SecurePlayersPrefs("pp4", 0);
        int dont_show_adv = Main.GET_SecurePlayersPrefs("dis_adv", 0);
        int additional_max_fuel_value = (Fuel.I != null) ? Fuel.I.GetAdditionalMaxFuel() : 0;
        
        // Completed levels are counted before the wipe, while their points still exist; random
        // levels are not counted.
        if(is_send_analytics) {
            int complete_lvls = 0;
            foreach(Level lvl in this.levels) {
                if(!lvl.is_random_lvl && lvl.GetCurrentPoints() != 0) { //рандомный лвл не считается полностью пройденным лвлом
                    complete_lvls++;
                }
            }
            Main.AnalyticsResetProfile(complete_lvls);
        }
        Main.DELETE_ALLPlayerPrefs();
        
        if(is_save_settings) {
            Main.SET_SecurePlayersPrefs("rm", rm);
            Main.SET_SecurePlayersPrefs("isSound", isSound);
            Main.SET_SecurePlayersPrefs("isMusic", isMusic);
            // Tilt, language and notification settings are written back from the in-memory statics
            // rather than from values read before the wipe.
            Main.SET_SecurePlayersPrefs("isTiltWithButtons", Main.isTiltWithButtons ? 1 : 0);
            Main.SET_SecurePlayersPrefs("lang", Translate.lang_id);
            Main.SET_SecurePlayersPrefs("is_notifications", MyNotifications.is_active);
            Main.SET_SecurePlayersPrefs("d2", pp2);
            Main.SET_SecurePlayersPrefs("d3", pp3);
            Main.SET_SecurePlayersPrefs("d4", pp4);
            Main.SET_SecurePlayersPrefs("d6", pp6);
            Main.SET_SecurePlayersPrefs("d7", pp7);
            Main.SET_SecurePlayersPrefs("d8", pp8);
            Main.SET_SecurePlayersPrefs("pp4", pp4_shown);
            Main.SET_SecurePlayersPrefs("dis_adv", dont_show_adv);
            Main.SET_SecurePlayersPrefs("amf", additional_max_fuel_value);
        }
        
        // Clears the chosen level so nothing can start a race with stale progress.
        Main.current_level = null;
    }

    /// <summary>
    /// Builds the list of keys that may hold progress, then writes only the keys that exist in
    /// prefs as a JSON object of ints. Example: {"a0":1,"c0":1,"co":500}; an empty profile gives
    /// {}.
    /// </summary>
    public string GETSaves() {
        List<string> keys_for_save = new List<string>();

        // Achievement i adds "a{i}" when earned and "a{i}c" when its counter is non-zero.
        for(int i = 0; i < this.achievements.Length; i++) {
            string save_key;
            save_key = "a" + i.ToString();
            if(this.achievements[i].status) {
                keys_for_save.Add(save_key);
            }
            if(this.achievements[i].count != 0) {
                keys_for_save.Add(save_key+"c");
            }
        }

        // For every owned car, i.e. "c{c}" present, twelve keys are listed: the car key itself
        // plus eleven suffixed ones for upgrades, wheels and decals.
        for(int c = 0; c < Main.I.cars.Length; c++) {
            string save_key;
            save_key = "c" + c.ToString();
            if(Main.HAS_KeyPlayersPrefs(save_key)) {
                keys_for_save.Add(save_key);
                keys_for_save.Add(save_key + "sd");
                keys_for_save.Add(save_key + "hp");
                keys_for_save.Add(save_key + "arm");
                keys_for_save.Add(save_key + "fuel");
                keys_for_save.Add(save_key + "gun");
                keys_for_save.Add(save_key + "nit");
                keys_for_save.Add(save_key + "wh");
                keys_for_save.Add(save_key + "d_0");
                keys_for_save.Add(save_key + "d_1");
                keys_for_save.Add(save_key + "d_2");
                keys_for_save.Add(save_key + "d_3");
            }
        }

        // Random levels are skipped. "l{l}" holds points and is listed only when positive, and
        // "att" is listed for non-survival levels. Level 0 gets neither the "d" key nor the task
        // keys.
        for(int l = 0; l < this.levels.Length; l++) {
            string save_key = "l" + l.ToString();
            if(!this.levels[l].is_random_lvl) {
                if(this.levels[l].current_points > 0) {
                    keys_for_save.Add(save_key);
                }
                if(!this.levels[l].is_survive) {
                    keys_for_save.Add(save_key + "att");
                }
                if(l != 0) {
                    keys_for_save.Add(save_key + "d");
                    // Task keys t, t0 to t2 are listed only for non-survival levels that already
                    // have points.
                    if(!this.levels[l].is_survive && this.levels[l].current_points > 0) {
                        keys_for_save.Add(save_key + "t");
                        keys_for_save.Add(save_key + "t0");
                        keys_for_save.Add(save_key + "t1");
                        keys_for_save.Add(save_key + "t2");
                    }
                    if(this.levels[l].is_halloween) {
                        keys_for_save.Add(save_key + "p");
                    }
                }
            }
        }

        for(int h = 0; h < this.help_items.Length; h++) {
            if(this.help_items[h].is_completed) {
                keys_for_save.Add("h" + h.ToString());
            }
        }

        // Each donate item is listed under the name of its GameObject.
        for(int pp = 0; pp < this.donate_items.Length; pp++) {
            string key = this.donate_items[pp].gameObject.name;
            keys_for_save.Add(key);
        }

        keys_for_save.Add("gf");
        keys_for_save.Add("co");
        keys_for_save.Add("rm");
        keys_for_save.Add("cheat");
        keys_for_save.Add("dis_adv");
        keys_for_save.Add("amf");
        keys_for_save.Add("pp4");

        StringBuilder save_json = new StringBuilder("{");
        // n counts emitted pairs so a comma goes before every pair except the first; keys absent
        // from prefs leave no empty slot.
        int n = 0;
        for(int i = 0; i < keys_for_save.Count; i++) {
            string key = keys_for_save[i];
            if(Main.HAS_KeyPlayersPrefs(key)) {
                //GET_NormalPlayersPrefsInt не ставить на amf, потому что их может не оказаться на старых профилях
                int value = Main.GET_NormalPlayersPrefsInt(key);
                if(n > 0) {
                    save_json.Append(",");
                }
                save_json.Append("\"");
                save_json.Append(key);
                save_json.Append("\"");
                save_json.Append(":");
                save_json.Append(value);
                n++;
            }
        }
        save_json.Append("}");

        return save_json.ToString();
    }

    /// <summary>
    /// Must be called after CheckSaveWindow has filled BridgePHP.save_keys_and_values. The server
    /// path keeps local settings, resets the profile, then writes every server pair and refreshes
    /// what depends on prefs. The device path asks BridgePHP to upload, allowing the server to take
    /// lower progress.
    /// </summary>
    public void SETSaves(bool is_server) {
        if(is_server) {
            ResetProfile(true, false);
            foreach(var pair in BridgePHP.save_keys_and_values) {
                Main.SET_SecurePlayersPrefs(pair.Key, pair.Value);
            }
            UpdateAchievements();
            UpdateHelpItemsStatus();
            CheckDonateItems();
            if(Fuel.I != null && !Fuel.is_unlimit) {
                // Fuel is recalculated from the restored values unless fuel is unlimited.
                Fuel.I.FuelUpdate();
            }

            if(MyNotifications.is_init) {
                MyNotifications.ClearAll(true);
            }
                
            Main.AnalyticsSyncProfile("Server");
        }
        else {
            BridgePHP.is_can_save_lower_progress_to_server = true;
            BridgePHP.I.StartUser(WWW_MODE.SAVE_RESULTS);
        }
        // Both paths clear the pending server data and the sync flag. is_first_sync is stored as 1
        // so the sync choice is marked as done.
        BridgePHP.save_keys_and_values.Clear();

        BridgePHP.save_json = BridgePHP.save_time = String.Empty;
        BridgePHP.is_need_sync_save_progress = false;
        Main.SET_SecurePlayersPrefs("is_first_sync", 1);
        
        // The main menu is shown only when the logo window is not current.
        if(WindowGUI.current != w_logos) {
            w_main_menu.Show(false);
        }
    }

    /// <summary>
    /// Remembers which side was picked and asks for confirmation; the label text is set through
    /// Main.SetText with 7 as its last argument.
    /// </summary>
    void ConfirmSaves(bool is_server) {
        is_selected_server_save = is_server;
        Main.SetText(save_confirm_label, Translate.I.DoTranslate(is_server ? "SERVER_CONFIRM" : "DEVICE_CONFIRM"), 7);
        w_saves_confirm.Show(false);
    }

    /// <summary>
    /// Returns false and does nothing unless a sync is pending. Otherwise it fills the comparison
    /// window with local stats and the server values, defaulting to "0", and shows it.
    /// </summary>
    public bool CheckSaveWindow() {
        if(BridgePHP.is_need_sync_save_progress) {
            int local_zombies_kills = Achievement.GetCount((int)AchivType.ZOMBIES_KILL);
            int server_zombies_kills = 0;
            local_zombies_kill.text = local_zombies_kills.ToString();
            local_coins.text = GetCoins().ToString();
            local_grand_total.text = Level.GrandTotalPoints(false).ToString();
            server_zombies_kill.text = "0";
            server_grand_total.text = "0";
            server_coins.text = "0";
            // JSON shorter than six characters, e.g. "{}", is treated as an empty save and not
            // parsed.
            if(!String.IsNullOrEmpty(BridgePHP.save_json) && BridgePHP.save_json.Length > 5) {
                try {
                    // On any parse error the catch below logs it and the server labels stay "0";
                    // server_save_time is set only after a successful parse.
                    BridgePHP.save_keys_and_values = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, int>>(BridgePHP.save_json);
                    if(BridgePHP.save_keys_and_values.ContainsKey("a1c")) {
                        server_zombies_kills = BridgePHP.save_keys_and_values["a1c"];
                        server_zombies_kill.text = server_zombies_kills.ToString();
                    }
                    if(BridgePHP.save_keys_and_values.ContainsKey("co")) {
                        server_coins.text = BridgePHP.save_keys_and_values["co"].ToString();
                    }
                    
                    server_save_time.text = BridgePHP.save_time;
                   
                    int sum = 0;
                    // The server grand total sums keys "l0" through "l8"; levels beyond index 8
                    // and absent keys add nothing.
                    for(int i = 0; i <= 8; i++) {
                        if(BridgePHP.save_keys_and_values.ContainsKey("l" + i)) {
                            sum += BridgePHP.save_keys_and_values["l" + i];
                        }
                    }
                    server_grand_total.text = sum.ToString();
                }
                catch(Exception _e) {
                    Main.DebugLogError("Error in SETSaves: " + _e.Message);
                }
            }
            // The side with more zombie kills is tinted light green and, with a gamepad, gets
            // focus. Equal counts leave both buttons white.
            if(local_zombies_kills != server_zombies_kills) {
                var color_done = new Color32(215, 245, 210, 255);
                if(server_zombies_kills > local_zombies_kills) {
                    server_button.material.color = color_done;
                    local_button.material.color = Color.white;
                    if(IsGamepadAvailable()) {
                        JoystickSetNextButton(server_button.gameObject);
                    }
                }
                else {
                    local_button.material.color = color_done;
                    server_button.material.color = Color.white;
                    if(IsGamepadAvailable()) {
                        JoystickSetNextButton(local_button.gameObject);
                    }
                }
            }
            else {
                local_button.material.color = server_button.material.color = Color.white;
            }

            //для увеличения FPS в меню с логотипами
            if(WindowGUI.current == w_main_menu && SoundScript.MenuMusic.isPlaying) {
                SoundScript.MenuMusic.Stop();
            }

            // The comparison window is shown here and the method returns true.
            w_saves.Show(false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets the in-memory cheat flag and persists "cheat" as 1; GETSaves exports that key, so it
    /// follows the profile to the server.
    /// </summary>
    void UseCheat() {
        is_cheat_used = true;
        Main.SET_SecurePlayersPrefs("cheat", 1);
    }

    /// <summary>
    /// The button shows the on or off material matching Main.isCaptureVideo; it is skipped if the
    /// object has no Renderer.
    /// </summary>
    void UpdateCaptureVideoButton() {
        Renderer rend = capture_video.GetComponent<Renderer>();
        if(rend != null) {
            rend.material = Main.isCaptureVideo ? capture_video_on : capture_video_off;
        }
    }

    /// <summary>
    /// Persists the log flag. A hint is shown only when a CarController exists, so the confirmation
    /// appears only when one is present.
    /// </summary>
    void EnableLogs() {
        Main.isLogs = true;
        Main.SET_SecurePlayersPrefs("isLogs", 1);
        Main.DebugLog("isLogs enabled.");
        if(CarController.I != null) {
            CarController.I.ShowHint("isLogs enabled!", HintType.big_top, false);
        }
    }

    /// <summary>
    /// The result window is shown only in the garage and only when neither save window is open, so
    /// it never covers the sync choice.
    /// </summary>
    public void ShowRestorePurchasesWindow(bool success) {
        if(!w_saves.gameObject.activeSelf && !w_saves_confirm.gameObject.activeSelf && is_garage) {
            string text = success ? Translate.I.DoTranslate("RESTORE_PURCHASES_OK") : Translate.I.DoTranslate("RESTORE_PURCHASES_FAIL");
            Main.SetText(w_restore_purchases_label, text, 8);
            w_restore_purchases.Show(false);
        }
    }

    /// <summary>
    /// The first screen and the waiting screen share one window, and the level picker is always
    /// hidden here. Show is skipped when the window is already current.
    /// </summary>
    public void ShowMultiplayerWindow(bool is_first_screen) {
        multiplayer_screen_1.SetActive(is_first_screen);
        multiplayer_screen_levels.SetActive(false);
        if(!is_first_screen) {
            multiplayer_logs.text = "Очікування гравців...";
        }
        if(WindowGUI.current != this.w_multiplayer) {
            this.w_multiplayer.Show(false);
        }
    }

    /// <summary>
    /// Scans levels in array order. Level id 1 offers the starter pack after three or more
    /// scoreless attempts if "d6" is absent. Level id 3 offers pack 2 after two or more scoreless
    /// attempts if "d7" is absent. The loop stops at id 3, so later levels are never checked. Both
    /// flags are only ever set here, never cleared.
    /// </summary>
    public void CheckForSpecialPacks() {
        foreach(Level l in this.levels) {
            if(l.id == 1) {
                if(l.GetCurrentPoints() == 0 && !Main.HAS_KeyPlayersPrefs("d6") && l.GetAttempts() >= 3) {
                    is_starter_pack = true;
                }
            }
            else if(l.id == 3) {
                if(l.GetCurrentPoints() == 0 && l.GetAttempts() >= 2 && !Main.HAS_KeyPlayersPrefs("d7")) {
                    is_special_pack_2 = true;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Buys every non-decal shop item at its maximum level for the car whose index is the enum
    /// value.
    /// </summary>
    public void FullUpgradeCar(CarName value) {
        foreach(ShopItem si in I.shop_items) {
            if(!si.is_decal) {
                si.Buy(si.MaxLvl(), (int)value);
            }
        }
    }

    /// <summary>
    /// Buys every decal at its maximum level for car indices 0 up to the car count minus 2.
    /// </summary>
    public void UnlockAllDecals(){
        foreach(ShopItem si in I.decals_items) {
            for(int i = 0; i < Main.I.cars.Length - 1; i++) {
                si.Buy(si.MaxLvl(), i);
            }
        }
    }

    /// <summary>
    /// Raises the extra fuel cap by value and adds 99 fuel. When notifications are active it
    /// deletes the pending "fuel" local push.
    /// </summary>
    public void RestoreFuelAndAdditionalMax(int value) {
        if(Fuel.I != null) {
            Fuel.I.IncreaseAdditionalMaxFuel(value);
            Fuel.I.IncreaseFuel(99);
            Fuel.I.UpdateFuelValueGUI();
            if(MyNotifications.is_active == 1) {
                Debug.Log("+++ Notifications_is_active");
                MyNotifications.PushLocalDelete("fuel", 3, true);
            }
        }
    }

    /// <summary>
    /// Coin packs and single-flag packs return straight away. Cases 9, 11 and 12 fall through to
    /// the tail, which on Google Play disables ads and then plays the purchase sound. Case 9 skips
    /// that tail when bought from the starter pack window, and case 11 when bought from the
    /// Halloween window. Unknown ids do nothing.
    /// </summary>
    public void PayCallBack(int payId)
    {
        switch (payId)
        {
            case 0: //1000 coin bmw Z4 GT (в этом случае перезагрузка игры не требуется, т.к. машину во время покупки не показываем)
                I.AddCoins(1000, "Purchase", "donate_pack_1");
                return;
            case 1: //2000 коинов medium
                I.AddCoins(2000, "Purchase", "donate_pack_10");
                return;
            case 2: //3000 коинов large
                I.AddCoins(3000, "Purchase", "donate_pack_11");
                return;
            case 3: //7500 Ford GT
                I.AddCoins(7500, "Purchase", "donate_pack_12");
                return;
            case 4: //10 000 Nissan GTR
                I.AddCoins(10000, "Purchase", "donate_pack_13");
                return;
            case 5: //5000 первый набор
                I.AddCoins(5000, "Purchase", "donate_pack_5");
                return;
            case 6: //Billion bullets
                // Each flag pack stores its "d" key as 1 and lets CheckDonateItems update the shop
                // to match.
                Main.SET_SecurePlayersPrefs("d2", 1);
                I.CheckDonateItems();
                return;
            case 7: //Pimp up wheels
                Main.SET_SecurePlayersPrefs("d3", 1);
                I.CheckDonateItems();
                return;
            case 8: //Gold tank
                Main.SET_SecurePlayersPrefs("d4", 1);
                I.CheckDonateItems();
                return;
            case 9: //5000 и тачка с полным апгрейдом и все декали со старта и скрыть предложение (starter pack)
                I.AddCoins(5000, "Purchase", "donate_pack_6");
                // "d6" both marks the starter pack as bought and stops CheckForSpecialPacks from
                // offering it again.
                Main.SET_SecurePlayersPrefs("d6", 1);
                FullUpgradeCar(CarName.Veteran);
                UnlockAllDecals();
                is_starter_pack = is_starter_pack_show_popup = false;
                if(WindowGUI.current == I.w_starter_pack) {
                    I.w_garage.Show(false);
                    return;
                }
                break;
            case 10: //Special pack 2
                I.AddCoins(15000, "Purchase", "donate_pack_7");
                Main.SET_SecurePlayersPrefs("d7", 1);
                FullUpgradeCar(CarName.Slogger);
                is_special_pack_2 = is_special_pack_2_show_popup = false;
                if(WindowGUI.current == I.w_special_pack_2) {
                    I.w_garage.Show(false);
                }
                I.CheckDonateItems();
                return;

            case 11: //Halloween pack + 1000
                I.AddCoins(1000, "Purchase", "donate_pack_8");
                Main.SET_SecurePlayersPrefs("d8", 1);
                I.CheckDonateItems();
                if(WindowGUI.current == I.w_halloween_pack) {
                    I.GoToBackWindow();
                    return;
                }
                break;
            case 12: //Restore Fuel Max
                RestoreFuelAndAdditionalMax(1);
                break;
            default:
                return;
        }///end of case for purchase pack
        if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY)
        {
            // Records "first_donate_and_attempts" as 0 only once, when interstitials are on and
            // the key is still absent.
            if (is_adv_show_interstitial && !Main.HAS_KeyPlayersPrefs("first_donate_and_attempts"))
            {
                Main.SET_SecurePlayersPrefs("first_donate_and_attempts", 0);
                Main.DebugLog("first_donate_and_attempts: 0");
            }
            I.DisableAdv();
        }
        SoundScript.PlaySound(SoundScript.Buy);
    }



    //AD Union callback
    public void VideoCallBack()
    {
        // Rewarded video: grants 500 coins, returns to the previous window, then shows the reward
        // dialog for the same amount.
        AddCoins(500, "Commercial", "CommercialShown");
        GoToBackWindow();

        Adunion4Unity.Instance.ShowVideoRewardDlg(500);

    }
    public void VideoCallBack_Car()
    {
        // Unlocks viewing of the current car by setting "car{id}" to 1 in plain PlayerPrefs, not
        // through the secure setters, then refreshes the garage.
        Adunion4Unity.Instance.HiddenVideoIcon();
        PlayerPrefs.SetInt("car" + Main.current_car_id.ToString(), 1);
        Adunion4Unity.Instance.Toast("Congratulation!You can buy it now!");
        RefreshGarage();
    }
    public void VideoCallBack_Add500()
    {
        // Same 500-coin reward as VideoCallBack but without leaving the current window.
        AddCoins(500, "Commercial", "CommercialShown");
        Adunion4Unity.Instance.ShowVideoRewardDlg(500);
    }

    public void VideoCallback_IntegralWall()
    {
        // integralId[0] selects the reward: 1 grants integralId[1] coins, any other value unlocks
        // a car.
        if (AdVedioCallBack.integralId[0] == 1)
        {
            AddCoins(AdVedioCallBack.integralId[1], "Commercial", "CommercialShown");

            Adunion4Unity.Instance.Toast("Congratulation! Get coin reward:" + AdVedioCallBack.integralId[1]);
        }
        else
        {
            //update the car
            string car_name = "";
            // Values 2 to 4 name the toast car; every other value falls to the last name.
            if (AdVedioCallBack.integralId[0] == 2)
            {
                car_name = "Speedy";
            }
            else if (AdVedioCallBack.integralId[0] == 3)
            {
                car_name = "Electric";
            }
            else if (AdVedioCallBack.integralId[0] == 4)
            {
                car_name = "Butcher";
            }
            else
            {
                car_name = "Justice";
            }
            Debug.Log("+++ the integralId id:" + AdVedioCallBack.integralId[0] +" value:" + AdVedioCallBack.integralId[1]);
            // The car index is integralId[0] + 2, so value 2 unlocks car 4. "car4" gets
            // integralId[1], "c4" is set to 1 to mark it owned, and the car is selected.
            PlayerPrefs.SetInt("car" + (AdVedioCallBack.integralId[0]+2).ToString(), AdVedioCallBack.integralId[1]);
            Main.SET_SecurePlayersPrefs("c" + (AdVedioCallBack.integralId[0] + 2).ToString(), 1);
            Main.current_car_id = AdVedioCallBack.integralId[0]+2;
            Adunion4Unity.Instance.Toast("Congratulation! Unlock the  new car:" + car_name);
            RefreshGarage();
        }
    }
}
