/*
 * Runs the level panel on the map, the garage shop's buy flow, the help and tutorial pages,
 * achievements and the settings toggles. UpdateMapPanel fills the panel from a Level and starts
 * AnimateMapPanelSlide, which places the panel's parts at the camera's edges before the slide.
 * PreBuyItem fills the buy window and stores the chosen button name in item_name_for_buy; BuyItem
 * later reads that name, so PreBuyItem must run first. ShowHelp rebuilds the page dots and can
 * pause the race through Pause when the tutorial runs during play. Achievement counts and the
 * toggle states are read from, and written to, the stored preferences.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public partial class Menu : MonoBehaviour {
    /// <summary>
    /// Обновляет панель уровня при ее открытии (MapPanel)
    /// </summary>
    public void UpdateMapPanel(Level lvl) {
        
        // UpdateMapPanel is the only comment-bearing entry here; it sets every label and block for
        // the level and then slides the panel in.
        lvl_name.text = lvl.GetLevelName();
        lvl_points.text = lvl.GetCurrentPoints().ToString();
        if (lvl.is_playable_with_ghost) {
            lvl_time_icon.SetActive(true);
            // race_time is in hundredths of a second: 12345 becomes 123.45 s, shown as 2:03.45,
            // and 0 is shown as "---".
            int race_time = Main.current_level.GetRaceTime();
            lvl_time.text = race_time == 0 ? "---" : string.Format("{0}:{1:00.00}", (int)(race_time / 100.0f) / 60, (race_time / 100.0f % 60));
        }
        else {
            lvl_time_icon.SetActive(false);
            lvl_time.text = String.Empty;
        }
        random_lvl_block.SetActive(lvl.is_random_lvl);
        endless_lvl_block.SetActive(lvl.is_survive);
        tutorial_or_extreme_lvl_block.SetActive(lvl.id == 0 || lvl.is_extreme);
        halloween_lvl_block.SetActive(lvl.is_halloween);
        
        rating_halloween_title.SetActive(lvl.is_halloween && (BridgePHP.sn != SN_PLATFORM.WEBGL_PORTALS && BridgePHP.sn != SN_PLATFORM.PC_STEAM));

        // Levels with ids 0 to 8 show the points icon; other levels show a translated score line
        // instead, which endless levels hide.
        if (lvl.id >= 0 && lvl.id <= 8) {
            lvl_points_icon.SetActive(true);
            lvl_points_small.gameObject.SetActive(false);
        } else {
            lvl_points_small.text = Translate.I.DoTranslate("RATING_SCORES") + ": " + lvl.GetCurrentPoints();
            lvl_points_icon.SetActive(false);
            lvl_points_small.gameObject.SetActive( ! lvl.is_survive);
        }
        
        // Only the first matching mode fills its description, in the order random, endless, level
        // 0, extreme, halloween.
        if (lvl.is_random_lvl) {
            random_lvl_car_label.text = Main.I.cars[lvl.GetRandomCar()].name;
            random_lvl_setting_label.text = Translate.I.DoTranslate("LEVEL") + ": " + Translate.I.DoTranslate(((LvlSetting)lvl.GetRandomSetting()).ToString());
            Main.SetText(random_lvl_mode_desc, Translate.I.DoTranslate("RANDOM_DESC"), 5);
        }
        else if (lvl.is_survive) {
            endless_lvl_distance_label.text = lvl.GetDistance() + " " + Translate.I.DoTranslate("METR") + ".";
            Main.SetText(endless_lvl_mode_desc, Translate.I.DoTranslate("SURVIVE_DESC"), 5);
        }
        else if (lvl.id == 0) {
            Main.SetText(tutorial_or_extreme_lvl_label, Translate.I.DoTranslate("TUTORIAL_DESC"), 5);
        }
        else if (lvl.is_extreme) {
            Main.SetText(tutorial_or_extreme_lvl_label, Translate.I.DoTranslate("EXTREME_DESC"), 5);
        }
        else if (lvl.is_halloween) {
            halloween_pumpkin_label.text = lvl.GetPumpkins() + "/" + lvl.GetPumkinsMAX();
            Main.SetText(halloween_mode_desc, Translate.I.DoTranslate("HALLOWEEN_DESC"), 5);
            if (lvl.is_low_gravity) {
                // Low-gravity halloween levels get an orange-tagged bonus line appended after a
                // blank line.
                halloween_mode_desc.text = halloween_mode_desc.text + Environment.NewLine + Environment.NewLine + "<color=#FF6600FF>" + Translate.I.DoTranslate("BONUS") + ":</color> " + Translate.I.DoTranslate("LOW_GRAVITY") + "!";
            }
            
        }

        map_panel_stars_block.SetActive(lvl.stars.Length != 0);
        map_panel_tasks_block.SetActive(lvl.stars.Length != 0);
        // Replay and ghost controls are shown only for ghost levels, and not on the
        // PREMIUM_NO_WWW, WEBGL_PORTALS or PC_STEAM platforms.
        bool is_replay_or_ghost = lvl.is_playable_with_ghost
                                                                && BridgePHP.sn != SN_PLATFORM.PREMIUM_NO_WWW
                                                                && BridgePHP.sn != SN_PLATFORM.WEBGL_PORTALS
                                                                && BridgePHP.sn != SN_PLATFORM.PC_STEAM;
        replay_title.SetActive(is_replay_or_ghost);
        replay_error_label_1.text = halloween_error_label_1.text =  replay_error_label_2.text = string.Empty;
        replay_panel.SetActive(false);
        SetStatusButtonGHOST(false);
        
        if (ReplayController.I != null && is_replay_or_ghost) {
            ReplayController.I.CleanReplayPanel();
            if (lvl.is_playable_with_ghost) {
                ReplayController.current_replay = null;
                if (replay_title_textmesh != null) {
                    replay_title_textmesh.color = Color.white;
                }
                // Replays unlock only after the level has points; otherwise the error label
                // explains that.
                if (lvl.GetCurrentPoints() > 0) {
                    ReplayController.I.ChangeReplayTab(false);
                }
                else {
                    Main.SetText(replay_error_label_1, Translate.I.DoTranslate("UNLOCK_AFTER_FINISHED"), 5);
                }
            }
        }

        // A random level can be started only when it has no points yet or is a test level; every
        // other level can always be started.
        bool show_go_button = !lvl.is_random_lvl
                                                || lvl.is_random_lvl && (lvl.current_points == 0 || lvl.is_random_lvl_test);

        SetStatusButtonGO(map_go, show_go_button);
        map_go_bg.SetActive(!is_replay_or_ghost);
        map_go_with_ghost.SetActive(is_replay_or_ghost);
        map_go_with_ghost_bg.SetActive(is_replay_or_ghost);
        ShowMapPanel();
        // With a gamepad on the second click, focus moves to the start button, or to the hide
        // button when starting is not allowed.
        if (IsGamepadAvailable() && Main.current_level_clicks == 2)
            JoystickSetNextButton(show_go_button ? map_go : panel_hide);
    }

    public void ShowMapPanel() {
        StartCoroutine(AnimateMapPanelSlide(SlideWindow.Show));
    }

    /// <summary>
    /// Without animation the panel jumps to its hidden position. With a gamepad the level stays
    /// selected and regains focus; otherwise the selection is cleared before the map redraws.
    /// </summary>
    public void HideMapPanel(bool is_anim) {
        if (is_anim) {
            StartCoroutine(AnimateMapPanelSlide(SlideWindow.Hide));
        }
        else {
            lvl_panel_tr.localPosition = lvl_panel_hide_pos;
        }
        if (Main.current_level != null) {
            if (IsGamepadAvailable()) {
                Main.current_level_clicks = 0;
                JoystickSetNextButton(Main.current_level.point_ren.gameObject);
            } else {
                Main.current_level = null;
            }
            UpdateMap();
        }
    }

    public void ClickMapToGarage() {
        // Level 0 loads its scene directly; other levels go through the garage window first.
        if (Main.current_level.id == 0) {
            CheckGravity();
            Main.LoadLevel(Main.current_level.scene_id, false);
        }
        else {
            // On IFREE and PC_INTEL without the full game, level 3 is blocked; only IFREE shows
            // the unlock window.
            if (BridgePHP.sn == SN_PLATFORM.IFREE || BridgePHP.sn == SN_PLATFORM.PC_INTEL)
                if ( ! is_unlock_full_game && ! Main.current_level.is_random_lvl && Main.current_level.id == 3) {
                    if (BridgePHP.sn == SN_PLATFORM.IFREE)
                        w_unlock_full_game.Show(true);
                    return;
                }
            // Uses the same start rule as show_go_button in UpdateMapPanel.
            if ( ! Main.current_level.is_random_lvl
            || (Main.current_level.is_random_lvl
                && (Main.current_level.GetCurrentPoints() == 0
                || Main.current_level.is_random_lvl_test))) {
                w_garage.Show(false);
            }
        }
    }

    /// <summary>
    /// The viewport corners (1,0) and (1,1) give the camera's bottom-right and top-right. The
    /// panel's target x is the right edge plus the border point's offset, its content is pinned to
    /// the top, and its start block is pinned to the bottom.
    /// </summary>
    public IEnumerator AnimateMapPanelSlide(SlideWindow type) {
        Ray ray_cam = cam_menu.ViewportPointToRay(new Vector3(1f, 0f));
        Ray ray_cam_top = cam_menu.ViewportPointToRay(new Vector3(1, 1f));

        Vector3 vector_cam = w_map.transform.TransformPoint(ray_cam.origin);

        float t = 0.0f;
        Vector3 pos = lvl_panel_tr.localPosition;
        pos.x = (type == SlideWindow.Show) ? vector_cam.x + lvl_panel_border_point.localPosition.x : lvl_panel_hide_pos.x;

        Vector3 new_main_block_pos = lvl_panel_main_content.position;
        new_main_block_pos.y = ray_cam_top.origin.y;
        lvl_panel_main_content.position = new_main_block_pos;

        Vector3 new_map_go_pos = lvl_panel_map_go_block.position;
        new_map_go_pos.y = ray_cam.origin.y + 0f;
        lvl_panel_map_go_block.position = new_map_go_pos;
        
        // The replay background is stretched to reach 0.7 units above the screen bottom. For
        // example, a plane 2 units high that must span 3 units gets a scale factor of 1.5. The
        // error label then goes 0.35 below the stretched plane.
        if (Main.current_level != null && Main.current_level.is_playable_with_ghost) {

            Renderer planeRenderer = lvl_panel_replay_bg.GetComponent<Renderer>();
            float bottom_point_y = ray_cam.origin.y + 0.7f;
            float planeHeight = planeRenderer.bounds.size.y; // Высота объекта по мировым осям
            float targetHeight =  Mathf.Abs(lvl_panel_replay_bg.position.y - bottom_point_y);
            Vector3 currentScale = lvl_panel_replay_bg.localScale; // Текущий масштаб
            float new_scale = targetHeight / planeHeight;
            currentScale.x *= new_scale;
            lvl_panel_replay_bg.localScale = currentScale;
            Vector3 new_error_pos = replay_error_label_2.transform.position;
            new_error_pos.y = lvl_panel_replay_bg.position.y - planeHeight * new_scale - 0.35f;
            replay_error_label_2.transform.position = new_error_pos;
        }

        if (Main.current_level != null && Main.current_level.is_halloween) {
            
            Renderer planeRenderer = lvl_panel_halloween_rating_bg.GetComponent<Renderer>();
            // Without the pumpkin magnet the rating background stops 1.1 units higher, leaving
            // room for the pack offer that GOOGLE_PLAY shows there.
            float bottom_point_y = ray_cam.origin.y + 0.3f + (is_magnet_pumpkins ? 0f : 1.1f);
            float planeHeight = planeRenderer.bounds.size.y; // Высота объекта по мировым осям
            float targetHeight =  Mathf.Abs(lvl_panel_halloween_rating_bg.position.y - bottom_point_y);
            Vector3 currentScale = lvl_panel_halloween_rating_bg.localScale; // Текущий масштаб
            float new_scale = targetHeight / planeHeight;
            currentScale.x *= new_scale;
            lvl_panel_halloween_rating_bg.localScale = currentScale;

            if ((!is_magnet_pumpkins) && (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY)) {
                lvl_panel_halloween_pack.gameObject.SetActive(true);
                Vector3 new_halloween_pos = lvl_panel_halloween_pack.position;
                new_halloween_pos.y = ray_cam.origin.y + 0f;
                lvl_panel_halloween_pack.position = new_halloween_pos;
            }
            else {
                lvl_panel_halloween_pack.gameObject.SetActive(false);
            }

            rating_halloween_block.SetActive(false);
            // The halloween rating is loaded from the server when it has never been loaded or its
            // refresh time has passed; otherwise the cached rating is drawn.
            if (Main.current_level.halloween_rating == null || Time.time > Main.current_level.halloween_rating_next_time_loading) {
                BridgePHP.I.StartUser(WWW_MODE.LOAD_HALLOWEEN_RATING, new object[] { Main.current_level });
            }
            else {
                BridgePHP.I.FillHalloweenRating(Main.current_level.halloween_rating, true);
            }
        }

        // Showing eases from the hidden x to the target; hiding eases from the shown x to the
        // hidden x. t grows by 2.8 per second, about 0.36 s in total, and does not advance while
        // Time.timeScale is 0.
        float initX = pos.x;
        lvl_panel_tr.localPosition = pos;
        while (t < 1.0f) {
            if (type == SlideWindow.Show)
                pos.x = Main.easeOutExpo(lvl_panel_hide_pos.x, initX, t);
            else
                pos.x = Main.easeOutExpo(lvl_panel_show_pos.x, initX, t);
            
            lvl_panel_tr.localPosition = pos;
            yield return null;
            t += Time.deltaTime * 2.8f;
        }
    }

    /// <summary>
    /// Eases each axis separately at speed per second; speed 3 takes about 0.33 s. The final line
    /// places the object exactly at end_pos, because the loop stops before t reaches 1.
    /// </summary>
    public IEnumerator AnimateElement(Transform animate_trans, Vector3 start_pos, Vector3 end_pos, float speed) {
        float t = 0.0f;
        Vector3 pos = start_pos;
        animate_trans.localPosition = pos;
        while (t < 1.0f) {
            pos.x = Main.easeOutExpo(start_pos.x, end_pos.x, t);
            pos.y = Main.easeOutExpo(start_pos.y, end_pos.y, t);
            pos.z = Main.easeOutExpo(start_pos.z, end_pos.z, t);
            animate_trans.localPosition = pos;
            yield return null;
            t += Time.deltaTime * speed;
        }
        // Finishing the upgrades or decals slide records Main.start_realtime.
        if(animate_trans == upgrades_panel.transform || animate_trans == decals_panel.transform)
            Main.start_realtime = Time.realtimeSinceStartup;
        animate_trans.localPosition = end_pos;
    }

    /// <summary>
    /// The incoming panel slides up from 4 units below its place. The upgrades panel moves only
    /// while the garage window is active. The switch button's texture always names the other panel,
    /// the one a press will open.
    /// </summary>
    private void SwitchUpgradesOrDecals(bool isEnableUpgrades, bool is_animate) {
        upgrades_panel.SetActive(isEnableUpgrades);
        decals_panel.SetActive(!isEnableUpgrades);
        Vector3 start_pos = Vector3.zero - Vector3.up * 4f;
        Vector3 end_pos = Vector3.zero;
        if (upgrades_decals_switch_button != null) {
            if (isEnableUpgrades) {
                if (w_garage.gameObject.activeInHierarchy) // только при открытом магазине
                {
                    if (is_animate)
                        StartCoroutine(AnimateElement(upgrades_panel.transform, start_pos, end_pos, 3f));
                    else
                        upgrades_panel.transform.localPosition = end_pos;
                }
                upgrades_decals_switch_button.material.mainTexture = decals_texture; // Если сейчас показаны апгрейды, то при нажатии на кнопку переключения, на кнопке должны быть написаны декали
            }
            else {
                if (is_animate)
                    StartCoroutine(AnimateElement(decals_panel.transform, start_pos, end_pos, 3f));
                else
                    decals_panel.transform.localPosition = end_pos;
                upgrades_decals_switch_button.material.mainTexture = upgrades_texture; // Если сейчас показаны декали, то при нажатии на кнопку переключения, на кнопке должны быть написаны апгрейды
            }
        }
    }

    private void PreBuyItem(string butt_name) {
        // Nothing can be bought for a car that is not available, unless is_all_avaiable is set.
        if ( ! Car.CurrentAvailable() && ! is_all_avaiable) {
            return;
        }
        foreach (var item in shop_items) {
            if (item.buy_button.name == butt_name) {
                // In the editor, holding Delete resets the item through Buy(0).
                if (Application.isEditor && Input.GetKey(KeyCode.Delete)) {
                    item.Buy(0);
                    return;
                }
                int lvl = item.CurrentLvl();
                int max_lvl = item.MaxLvl();
                // A decal at max level cannot be upgraded, so a press just puts it on the car.
                if (lvl == max_lvl && item.is_decal) // ты не можешь проапгрейдить "декал", поэтому только включаем
                {
                    CarController.I.SetDecal(item.decal_id, true);
                }
                else {
                    int upgrade_level = lvl;

                    // At max level the window shows the last bought level as BOUGHT. For example,
                    // with max 5 the level becomes 4, the title reads level 5, and the buy buttons
                    // are hidden.
                    if (upgrade_level == max_lvl) {
                        upgrade_level--; // если макс уровень, то показываем "куплено"
                        buy_window_title.text = Translate.I.DoTranslate("BOUGHT");
                        buy_button_item_ok.gameObject.SetActive(false);
                        buy_button_item_ok_rewarded.gameObject.SetActive(false);
                        if (IsGamepadAvailable()) JoystickSetNextButton(buy_window_close);
                    }
                    else {
                        // если макс уровень не достигнут, то показываем кнопку "купить"
                        buy_window_title.text = Translate.I.DoTranslate("BUY");
                        bool is_rewarded = false;
                        // The rewarded-ad button appears only for the chosen reward item on its
                        // car, at level 0, when an ad is ready; the OK button then moves 2.35 to
                        // the side.
                        if (upgrade_rewarded_item == item && Main.current_car_id == upgrade_rewarded_car_id && lvl == 0
                            && adv_contoller.IsRewardAvailable()) {
                            is_rewarded = true;
                        }
                        buy_button_item_ok.gameObject.SetActive(true);
                        buy_button_item_ok_rewarded.gameObject.SetActive(is_rewarded);
                        Vector3 ok_button_pos = buy_button_item_ok.localPosition;
                        ok_button_pos.x = is_rewarded ? 2.35f : 0f;
                        buy_button_item_ok.localPosition = ok_button_pos;
                    }
                    
                    int price = item.PriceFinal(upgrade_level);
                    // The stored button name is what BuyItem uses to find the item again.
                    item_name_for_buy = butt_name;
                    item_title.text = Translate.I.DoTranslate(item.translate_name_key) + (item.is_decal ? string.Empty : " " + (upgrade_level + 1) + " " + Translate.I.DoTranslate("LVL"));
                    if (item_icon_renderer != null && item.buy_button != null) {
                        item_icon_renderer.material.mainTexture = item.buy_button.gameObject.GetComponent<Renderer>().material.mainTexture;
                    }
                    item_price.text = price + "";
                    // In the editor, holding LeftShift buys the item at once for free.
                    if (Application.isEditor && Input.GetKey(KeyCode.LeftShift)) BuyItem(true);
                    else {
                        GarageBlockBG(true);
                        w_item_buy.Show(true);
                        string desc = Translate.I.DoTranslate(item.translate_desc_key);
                        Main.SetText(item_desc, desc, 7);
                    }
                }
            }
        }
    }

    /// <summary>
    /// need_value replaces [x] in the text. The listed platforms get the text without a buy offer
    /// and show the preview buttons instead of the buy buttons.
    /// </summary>
    private void NoMoneyWindow(int need_value) {
        GarageBlockBG(true);
        w_garage_no_money.Show(true);
        string text_1 = string.Empty;
        if (BridgePHP.sn == SN_PLATFORM.PREMIUM || BridgePHP.sn == SN_PLATFORM.PREMIUM_NO_WWW
            || BridgePHP.sn == SN_PLATFORM.WEBGL_KONG || BridgePHP.sn == SN_PLATFORM.WEBGL_PORTALS
            || BridgePHP.sn == SN_PLATFORM.PC_INTEL || BridgePHP.sn == SN_PLATFORM.PC_GAMETOP
            || BridgePHP.sn == SN_PLATFORM.PC_STEAM) {
            text_1 = Translate.I.DoTranslate("NO_MONEY_1_B");
            no_money_2_tm.text = string.Empty;
            no_money_window_buttons_for_buy.SetActive(false);
            no_money_window_buttons_for_preview.SetActive(true);
            Vector3 local_pos = no_money_1_tm.transform.localPosition;
            local_pos.y = 0.7f;
            no_money_1_tm.transform.localPosition = local_pos;
        }
        else {
            text_1 = Translate.I.DoTranslate("NO_MONEY_1_A");
            Main.SetText(no_money_2_tm, Translate.I.DoTranslate("NO_MONEY_2"), 7);
            no_money_window_buttons_for_buy.SetActive(true);
            no_money_window_buttons_for_preview.SetActive(false);
        }
        text_1 = text_1.Replace("[x]", need_value.ToString());
        Main.SetText(no_money_1_tm, text_1, 7);
    }
    
    /// <summary>
    /// Buys the next level of the item named in item_name_for_buy when the coins are enough or
    /// is_free is set; otherwise it opens NoMoneyWindow with the shortfall. For example, a price of
    /// 500 with 320 coins shows 180.
    /// </summary>
    private void BuyItem(bool is_free) {
        foreach (var item in shop_items) {
            if (item.buy_button.name == item_name_for_buy) {
                int upgrade_level = item.CurrentLvl();
                if (upgrade_level < item.MaxLvl()) {
                    int cur_cash = GetCoins();
                    if (cur_cash >= item.PriceFinal(upgrade_level) || is_free) {
                        // An upgrade label uses the new level and a decal label uses the decal id.
                        // For example, a key of "ENGINE" on car 2 bought from level 0 gives
                        // "engine_car2_1".
                        string analytics_label = item.translate_name_key.ToLower() + "_car" + Main.current_car_id + "_" + (upgrade_level + 1);
                        if (item.is_decal) {
                            analytics_label = item.translate_name_key.ToLower() + "_car" + Main.current_car_id + "_" + item.decal_id;
                        }
                        if (upgrade_rewarded_item == item && Main.current_car_id == upgrade_rewarded_car_id) {
                            ResetUpgradeRewardedItem(is_free);
                        }
                        // The first non-decal purchase on car 0 with no reward car set records
                        // that car as the reward car.
                        if (upgrade_rewarded_car_id == -1 && Main.current_car_id == 0 && ! item.is_decal) {
                            Car.SetLastCarBoughtID();
                            upgrade_rewarded_car_id = Main.current_car_id;
                        }
                        item.Buy(upgrade_level + 1);
                        // The price is taken at the level before the purchase, the same level the
                        // affordability check used.
                        if (!is_free) DecreaseCoins(item.PriceFinal(upgrade_level)
                                                                                , item.analytics_item_type
                                                                                , analytics_label);
                        SoundScript.PlaySound(SoundScript.Buy);
                        upgrade_level++;
                        // For items that need a respawn, the garage camera moves to the item's
                        // view on the first level and for the "wh" button.
                        if (item.is_need_respawn_car) {
                            if (upgrade_level == 1 || item_name_for_buy == "wh")
                                CameraGarage.SetView(item.view_cam);
                        }

                        if (item.is_decal) {
                            CarController.I.SetDecal(item.decal_id, true);
                        }

                        UpdateGarageAchievements();

                        item.UpdateProgressBarAndPrice(upgrade_level);
                        // спрятать
                        if (w_item_buy.gameObject.activeSelf) {
                            w_garage.Show(false);
                        }
                    }
                    else {
                        NoMoneyWindow(item.PriceFinal(upgrade_level) - cur_cash);
                    }
                }
                else if (item.is_decal) {
                    CarController.I.SetDecal(item.decal_id, true);
                }
            }
        }
    } // BuyItem

    public void ResetHelpItemsStatus() {
        foreach(var hi in help_items)
            hi.is_completed = false;
    }

    public void UpdateHelpItemsStatus() {
        foreach (var hi in help_items) {
            hi.GetCompleted();
        }
    }

    public void UpdateTutorialTimer() {
        // The time left is the duration minus the real time since the last auto tutorial page, so
        // it keeps counting while Time.timeScale is 0.
        timer_show_tutorial = show_tutorial_duration - (Time.realtimeSinceStartup - last_time_show_tutorial);
    }

    /// <summary>
    /// With is_autotutorial true, the page runs during a race with a timer and no navigation.
    /// Otherwise it is a browsable help page with a row of dots and prev, next and close buttons.
    /// The old dots are destroyed first in both cases.
    /// </summary>
    public void ShowHelp(int index, bool is_autotutorial) {
        is_now_auto_tutorial = is_autotutorial;

        foreach (Transform trans in help_points_container.transform) {
            Destroy(trans.gameObject);
        }
        if (is_autotutorial) {
            last_time_show_tutorial = Time.realtimeSinceStartup;
            UpdateTutorialTimer();

            auto_tutorial_index = index;
            if (help_timer != null)
                help_timer.gameObject.SetActive(true);
        } else {
            help_page_index = index;
            if (help_timer != null)
                help_timer.gameObject.SetActive(false);
            ////create point
            Vector3 pos = help_points_container.transform.position;
            float space = 0.6f;
            for (int index_for_point = 0; index_for_point < help_items.Length; index_for_point++) {
                // The dots are spaced 0.6 apart around the container. For example, 4 items give
                // offsets of -0.9, -0.3, 0.3 and 0.9.
                Vector3 pos_item = pos + Vector3.right * (index_for_point - help_items.Length * 0.5f + ((help_items.Length % 2 == 0f) ? 0.5f
                                                                                                                        : 0f)) * space;
                GameObject big_point = Instantiate(help_point_big_prefab, pos_item, Quaternion.identity);
                big_point.transform.SetParent(help_points_container.transform);
                if (index_for_point == help_page_index) {
                    // The current page gets a small dot placed 1 unit toward the camera, on top of
                    // its big dot.
                    GameObject small_point = Instantiate(help_point_small_prefab, pos_item - (Vector3.forward) * 1f, Quaternion.identity);
                    small_point.transform.SetParent(help_points_container.transform);
                }
            }
        }
        Main.DebugLog("ShowHelp: " + index);

        if (help_prev != null) help_prev.SetActive(index != 0 && ! is_autotutorial);
        if (help_next != null) help_next.SetActive(index < help_items.Length - 1 && ! is_autotutorial);
        if (help_close != null) help_close.SetActive(! is_autotutorial);
        
        // если тьюториал во время игры, а не после гонки - ставим паузу, но только при первом показе окна
        if (is_autotutorial && index != 0 && ! is_tutorial_paused) {
            Pause(false, true);
        }
        GameObject enabled_arrow = null;
        for (int i = 0; i < help_items.Length; i++) {
            if (help_items[i] != null) {
                help_items[i].go.SetActive(i == index);
                // An arrow object shared by several items stays on once the current item has
                // enabled it; only the other arrows are turned off.
                if (is_autotutorial && help_items[i].arrow_go != null) {
                    if (i == index) {
                        help_items[i].arrow_go.SetActive(true);
                        enabled_arrow = help_items[i].arrow_go;
                    }
                    else if (enabled_arrow != help_items[i].arrow_go) {
                        help_items[i].arrow_go.SetActive(false);
                    }
                }
            }
        }

        // manage tutorial image

        bool help_block_default_touch = false;
        bool help_block_pc = false;
        bool help_block_tvos = false; // ios TV
        
        help_block_default_touch = true;

        switch (index) {
        case 0:
            help_accel_default_touch.SetActive(help_block_default_touch);
            help_accel_tvos.SetActive(help_block_tvos);
            help_accel_pc.SetActive(help_block_pc);
            if (help_block_pc) {
                AddGamePadText(help_accel_pc, index);
            }
            break;
        case 1:
            help_fire_default_touch.SetActive(help_block_default_touch);
            help_fire_tvos.SetActive(help_block_tvos);
            help_fire_pc.SetActive(help_block_pc);
            if (help_block_pc) {
                AddGamePadText(help_fire_pc, index);
            }
            break;
        case 2:
            help_nitro_default_touch.SetActive(help_block_default_touch);
            help_nitro_tvos.SetActive(help_block_tvos);
            help_nitro_pc.SetActive(help_block_pc);
            if (help_block_pc) {
                AddGamePadText(help_nitro_pc, index);
            }
            break;
        case 3:
            help_tilt_accelerometer.SetActive(help_block_default_touch && ! Main.isTiltWithButtons);
            help_tilt_buttons.SetActive(help_block_default_touch && Main.isTiltWithButtons);
            help_tilt_tvos.SetActive(help_block_tvos);
            help_tilt_pc.SetActive(help_block_pc);
            if (help_block_pc) {
                AddGamePadText(help_tilt_pc, index);
            }
            break;
        case 4:
            help_text_tap_something.SetActive(help_block_default_touch && is_autotutorial);
            help_block_speed_and_fuel.SetActive( ! is_autotutorial);
            help_text_tap_tvos.SetActive(help_block_tvos && is_autotutorial);
            help_text_tap_pc.SetActive(help_block_pc && is_autotutorial);
            break;
        }

        w_help.Show(is_autotutorial);
    }
    
    /// <summary>
    /// Translation keys are one-based: page 0 reads TUTORIAL_1_PC. With a gamepad the gamepad text
    /// is appended. Without one the text is cut before its last "(" and ends with a period. Meshes
    /// other than the one named "text" are hidden when a gamepad is present.
    /// </summary>
    private void AddGamePadText(GameObject _help_block_pc, int help_translate_index) {
        help_translate_index++;
        TextMesh[] texts = _help_block_pc.GetComponentsInChildren<TextMesh>();
        if (texts != null && texts.Length > 0) {
            if (IsGamepadAvailable()) {
                string s = Translate.I.DoTranslate("TUTORIAL_" + (help_translate_index) + "_PC")
                                                                                                    + " " + Environment.NewLine + Environment.NewLine
                            + Translate.I.DoTranslate("TUTORIAL_" + (help_translate_index) + "_GAMEPAD");
                Main.SetText(texts[0], s, 10);
            } else {
                string s = Translate.I.DoTranslate("TUTORIAL_" + (help_translate_index) + "_PC");
                int bracket_index = s.LastIndexOf('(');
                if (bracket_index > 0) {
                    s = s.Substring(0, bracket_index-1) + ".";
                }
                Main.SetText(texts[0], s, 10);
            }
        }
        MeshRenderer[] renders = _help_block_pc.GetComponentsInChildren<MeshRenderer>();
        foreach(MeshRenderer mr in renders) {
            if (mr.gameObject.name != "text")
                mr.enabled = !IsGamepadAvailable();
        }
    }


    /// <summary>
    /// Refreshes every achievement, then shows the completed count and the progress bar. For
    /// example, 3 of 12 sets the bar to 0.25 of ach_progress_bar_scale_x.
    /// </summary>
    public void UpdateAchievements() {

        google_play_achievements_butt.SetActive(false);
        game_center_achievements_butt.SetActive(false);
        if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY) {
            google_play_achievements_butt.SetActive(true);
        }

        int act_completed = 0;
        foreach (Achievement ach in achievements) {
            ach.UpdateAchievement();
            if (ach.status) {
                act_completed++;
            }
        }
        if (achievements_count_label != null) {
            achievements_count_label.text = act_completed + "/" + achievements.Length;
        }
        if (achievements_progress != null) {
            Vector3 sc = achievements_progress.localScale;
            sc.x = ach_progress_bar_scale_x * ((float)act_completed / achievements.Length);
            achievements_progress.localScale = sc;
        }
        // After a race, the unlock badge shows when more achievements are completed than at the
        // previous call; the total is then stored for the next comparison.
        if ( ! is_garage) {
            complete_ach_unlock.SetActive(act_completed > Achievement.total_completed);
        }
        Achievement.total_completed = act_completed;

        if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.APP_STORE)
        {
            if (!Application.isEditor)
                BridgePHP.I.SyncAchievements();
        }
    }

    public void UpdateGarageAchievements() {
        foreach (var ach in achievements) {
            if ((ach.id == AchivType.UPGRADE_ALL_CARS)
                    || (ach.id == AchivType.DECAL_TUNING)) {
                ach.UpdateAchievement();
            }
        }
    }

    /// <summary>
    /// Each toggle called with false only redraws its current state. The hint shows the platform
    /// sync text, or the device id when sid is not empty.
    /// </summary>
    public void ShowSettings(bool is_open_setting) {
        GraphicsToggle(false);
        GameCenterToogle(false);
        GooglePlayServiceToggle(false);
        FacebookToggle(false);
        TwitterToggle(false);

        if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY) {
            sync_hint_label.text = Translate.I.DoTranslate("SYNC_HINT_GOOGLE_PLAY");
        } else if (BridgePHP.sn == SN_PLATFORM.APP_STORE) {
            sync_hint_label.text = Translate.I.DoTranslate("SYNC_HINT_GAME_CENTER");
        } else if (BridgePHP.sid != string.Empty) {
            sync_hint_label.text = "deviceUniqueIdentifier: " + BridgePHP.sid;
        } else {
            sync_hint_label.text = string.Empty;
        }

        if (is_open_setting) {
            FPSToggle(false);
            tilt_toggle_butt.SetActive(true);
            TiltToggle(false);

            if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.AMAZON) {
                notification_toggle_go.SetActive(true);
                NotificationToggle ();
            }
            else {
                notification_toggle_go.SetActive(false);
            }

            // The listed platforms move the tilt and vibration buttons to y 2.06 and 0.727 on the
            // settings page.
            if(BridgePHP.sn == SN_PLATFORM.AMAZON || BridgePHP.sn == SN_PLATFORM.PREMIUM
                || BridgePHP.sn == SN_PLATFORM.UNDERGROUND || BridgePHP.sn == SN_PLATFORM.PREMIUM_NO_WWW
                || BridgePHP.sn == SN_PLATFORM.IFREE) {
                Vector3 copy_tilt_toggle_butt_pos = tilt_toggle_butt.transform.localPosition;
                copy_tilt_toggle_butt_pos.y = 2.06f;
                tilt_toggle_butt.transform.localPosition = copy_tilt_toggle_butt_pos;
                Vector3 copy_vibration_butt_pos = vibration_butt.transform.localPosition;
                copy_vibration_butt_pos.y = 0.727f;
                vibration_butt.transform.localPosition = copy_vibration_butt_pos;
            }
            if (SystemInfo.supportsVibration) {
                vibration_butt.SetActive(true);
                VibrationToggle(false);
            } else {
                vibration_butt.SetActive(false);
            }

            restore_purchase_butt.SetActive(false);
            w_settings.Show(false);
        }
    }

    /// <summary>
    /// Toggling turns -1 (never asked) or 0 into 1, and 1 into 0. A value other than -1 overrides
    /// the result, and the outcome is saved. Whenever the state is not 1, scheduled notifications
    /// are cleared.
    /// </summary>
    public void NotificationToggle(bool is_toggle = false, int value = -1) { // value = 1 включить, 0 - выключить
        if (is_toggle) { // when toggling
            if (MyNotifications.is_active < 1) {
                MyNotifications.is_active = 1;
            } else {
                MyNotifications.is_active = 0;
            }
            if (value != -1) MyNotifications.is_active = value;
            Main.SET_SecurePlayersPrefs("is_notifications", MyNotifications.is_active);
        }
        if (MyNotifications.is_active == 1) {
            notification_toggle_lamp.material = notification_toggle_mat_a;
        } else {
            notification_toggle_lamp.material = notification_toggle_mat_na;
            MyNotifications.ClearAll(true);
        }
    }

    /// <summary>
    /// Saves 1 for button tilt and 0 for the accelerometer, then shows the matching icon.
    /// </summary>
    public void TiltToggle(bool is_toggle = false) {
        if (is_toggle) { // when toggling
            Main.isTiltWithButtons = ! Main.isTiltWithButtons;
            Main.SET_SecurePlayersPrefs("isTiltWithButtons", Main.isTiltWithButtons ? 1 : 0);
        }
        tilt_icon.material.mainTexture = (Main.isTiltWithButtons ? tilt_buttons : tilt_accelerometer);
    }

    /// <summary>
    /// The Game Center toggle is hidden whatever is_toggle holds.
    /// </summary>
    public void GameCenterToogle(bool is_toggle = false) {
        game_center_toggle.SetActive(false);
    }

}
