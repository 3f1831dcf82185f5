/*
 * Runs the menu's per-frame input and animation loop and the gamepad-style button navigation. Each
 * Update first handles Adunion4Unity video and wall taps, Escape, editor-only debug keys, the F
 * key and screen-size changes. It then animates whichever window WindowGUI.current shows and the
 * loading spinners, and pulses the gamepad-selected button. It returns early while a Chartboost
 * impression is visible or input is blocked; otherwise it turns the first touch into a button
 * press through PreClick. Gamepad navigation keeps window_buttons (rebuilt by
 * JoystickLoadBoxColliders) and current_button in step, so JoystickLoadBoxColliders must run for a
 * window before PreJoystickUse or JoystickUse can pick among its buttons.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using UnityEngine.Analytics;
using ChartboostSDK;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;
using System;

public partial class Menu : MonoBehaviour
{
    /// <summary>
    /// Order matters: the animation and spinner blocks run every frame, but the two early returns
    /// further down stop only the touch handling at the end, so spinners keep turning while input
    /// is blocked.
    /// </summary>
    void Update()
    {
        #region Adunion4Unity ======================
        // The two ad branches share the same area check and differ only by coinsIcon, so a single
        // tap sets exactly one reward callback: VideoCallBack_Car or VideoCallBack_Add500.
        if(!Adunion4Unity.coinsIcon && Adunion4Unity.Instance.CheckInVideoIconArea())//判断当前是福利按钮还是金币按钮
        {
            Adunion4Unity.Instance.ShowVideoAd("14");//展示福利视频
            AdVedioCallBack.Instance.SetCallback(VideoCallBack_Car);//激励计次
        }
        if(Adunion4Unity.coinsIcon && Adunion4Unity.Instance.CheckInVideoIconArea()) 
        {
            Adunion4Unity.Instance.ShowVideoAd("14");
            AdVedioCallBack.Instance.SetCallback(VideoCallBack_Add500);//激励计次
        }
        //双击showAdWall
        if (Adunion4Unity.Instance.CheckVideoIconClickDouble())//判断是否连续点击福利兑换按钮
        {
            Adunion4Unity.Instance.ShowIntegralWall();//弹出广告墙
        }

        #endregion

        // OSX, Windows
        if (Input.GetKeyDown(KeyCode.Escape))
            Escape();

        // Every key shortcut in this block exists only in the editor; player builds reach only
        // Escape and F.
        if (Application.isEditor)
        {
            // Holding LeftShift while pressing X also satisfies the plain X check below, so both
            // handlers run in that frame.
            if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.X))
            {                
                Main.DELETE_KeyPlayerPrefs("co");
                Car.SetHP(100, -1);                
                Main.DebugLog("Delete coins");
            }

            if (Input.GetKeyDown(KeyCode.C))
            {
                cam_menu.enabled = !cam_menu.enabled;
            }

            if (Input.GetKeyDown(KeyCode.P))
            {
                // The file name is built from the resolution and a timestamp that uses the 12-hour
                // hh field, plus a _no_gui suffix when the menu camera is off, e.g.
                // Screenshot_1920x1080 followed by the timestamp and .png.
                Application.CaptureScreenshot("Screenshot_" + Screen.width + "x" + Screen.height + DateTime.Now.ToString("__yyyy-MM-dd-hh-mm-ss") + (cam_menu.enabled ? "" : "_no_gui") + ".png");
            }

            if (Input.GetKeyDown(KeyCode.H))
            {
                Purchaser.I.BuyProductID("promo_pack4_4");
            }
            if (Input.GetKeyDown(KeyCode.Z))
            {
                PlayerPrefs.DeleteKey("d8");
            }
            if (Input.GetKeyDown(KeyCode.X))
            {
                w_special_pack_2.Show(false);
            }            
            // Pause toggling is blocked after game over and during a tutorial pause; a timeScale
            // below 1 counts as paused.
            if (Input.GetKeyDown(KeyCode.F) && !CarController.is_gameover && !is_tutorial_paused)
            {
                if (Time.timeScale < 1)
                    ResumePause(false);
                else
                    Pause(false, false);
            }
        }

        // This check also runs in the editor, so there F both toggles pause above and calls
        // FullScreen here.
        if (Input.GetKeyDown(KeyCode.F))
        {
            FullScreen();
        }        

        // The cached size is updated before the Invoke, so a resize schedules
        // ChangeScreenOrthographicSize once, not on every later frame.
        if (last_screen_width != Screen.width || last_screen_height != Screen.height)
        {
            last_screen_height = Screen.height;
            last_screen_width = Screen.width;

            // Invoke finds the method by its name string with a 0.1 s delay, so renaming
            // ChangeScreenOrthographicSize silently stops the resize handling.
            Invoke("ChangeScreenOrthographicSize", 0.1f);
        }

        #region Garage Update МАШИНЫ

        if (WindowGUI.current == w_garage)
        {
            ShopItemsLightAnimation(); // внутри проверка на необходимость
            
            // At most one car arrow pulses, and prev wins if both flags are set. PingPong(t * 1.5,
            // 1) goes 0 to 1 and back about every 1.33 s: at t = 0.5 it gives 0.75, at t = 1 it
            // gives 0.5.
            if (is_anim_arrow_car_prev)
            {
                float prev_time = Mathf.PingPong((Time.realtimeSinceStartup - Main.start_realtime) * 1.5f, 1);

                // A hovered arrow pulses between the same two colors scaled by hover_color_transp,
                // so hover dimming stays visible during the animation.
                if (button_hover_ren == arrow_car_prev_ren)
                    arrow_car_prev_ren.material.color = Color.Lerp(arrow_car_orig_color * hover_color_transp, arrow_car_anim_color * hover_color_transp, prev_time);
                else
                    arrow_car_prev_ren.material.color = Color.Lerp(arrow_car_orig_color, arrow_car_anim_color, prev_time);
            }
            else if (is_anim_arrow_car_next)
            {
                float next_time = Mathf.PingPong((Time.realtimeSinceStartup - Main.start_realtime) * 1.5f, 1);

                if (button_hover_ren == arrow_car_next_ren)
                    arrow_car_next_ren.material.color = Color.Lerp(arrow_car_orig_color * hover_color_transp, arrow_car_anim_color * hover_color_transp, next_time);
                else
                    arrow_car_next_ren.material.color = Color.Lerp(arrow_car_orig_color, arrow_car_anim_color, next_time);
            }

            if (is_available_car_buy)
            {
                // Unlike the arrows, this phase is not offset by Main.start_realtime, so the buy
                // button pulses out of step with them.
                float anim_time = Mathf.PingPong(Time.realtimeSinceStartup * 1.5f, 1);

                if (button_hover_ren == car_buy_renderer)
                    car_buy_renderer.material.color = Color.Lerp(Color.white * hover_color_transp_light, item_color_anim_2_without_transp * hover_color_transp_light, anim_time);
                else
                    car_buy_renderer.material.color = Color.Lerp(Color.white, item_color_anim_2_without_transp, anim_time);
            }
        }
        #endregion
        #region Map Update
        else if (WindowGUI.current == w_map)
        {
            // && binds tighter than ||, so the spinner shows while loading on a current level that
            // is either ghost-playable with points above 0 or a halloween level.
            if (BridgePHP.is_loading && Main.current_level != null && (Main.current_level.is_playable_with_ghost && Main.current_level.current_points > 0 || Main.current_level.is_halloween))
            {
                if (!replay_loading.gameObject.activeSelf)
                    replay_loading.gameObject.SetActive(true);

                // Rotates at -150 degrees per second of scaled deltaTime, so it stops turning
                // while timeScale is 0.
                replay_loading.Rotate(Vector3.forward * -150f * Time.deltaTime);
            }
            else
            {
                if (replay_loading.gameObject.activeSelf)
                    replay_loading.gameObject.SetActive(false);
            }

            // replay_hint_timer holds an absolute realtimeSinceStartup deadline; the title blinks
            // only until that moment, and a value of 0 or less disables it.
            if (replay_hint_timer > 0 && replay_hint_timer > Time.realtimeSinceStartup)
                replay_title_textmesh.color = Color.Lerp(Color.white, shop_item_orange, Mathf.PingPong((replay_hint_timer - Time.realtimeSinceStartup) * 1.5f, 1));

            // The alpha test above 0.4 keeps the pulse off when the ghost button is faded out;
            // once pulsing, the Lerp colors keep alpha at 1 unless hovered.
            if (Main.current_level != null && Main.current_level.is_playable_with_ghost && ReplayController.current_replay != null && map_go_with_ghost_ren.material.color.a > 0.4f)
            {
                float anim_time = Mathf.PingPong((Time.realtimeSinceStartup - Main.start_realtime) * 1.5f, 1);

                if (button_hover_ren == map_go_with_ghost_ren)
                    map_go_with_ghost_ren.material.color = Color.Lerp(hover_color_transp, Color.grey * hover_color_transp, anim_time);
                else
                    map_go_with_ghost_ren.material.color = Color.Lerp(Color.white, Color.grey, anim_time);
            }

        }
        #endregion
        #region Complete Update
        else if (WindowGUI.current == w_complete)
        {
            if (BridgePHP.is_loading)
            {
                if (!rating_surv_loading.gameObject.activeSelf)
                    rating_surv_loading.gameObject.SetActive(true);

                rating_surv_loading.Rotate(Vector3.forward * -150f * Time.deltaTime);
            }
            else
            {
                if (rating_surv_loading.gameObject.activeSelf)
                    rating_surv_loading.gameObject.SetActive(false);
            }
            // Coin reward updates run only for the GOOGLE_PLAY and APP_STORE platform values.
            if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.APP_STORE)
            {
                CoinsRewardUpdate();                
            }
        }
        #endregion
        #region Donate Update
        else if (WindowGUI.current == w_donate)
        {
            DonateCoinsTimer();
        }
        #endregion

        #region Loading Update
        // The global spinner is handled outside the window chain, so it runs for any window once a
        // BridgePHP instance exists.
        if (BridgePHP.I != null)
        {
            if (BridgePHP.is_loading)
            {
                if (!BridgePHP.I.www_global_loading.gameObject.activeSelf)
                    BridgePHP.I.www_global_loading.gameObject.SetActive(true);

                BridgePHP.I.www_global_loading.Rotate(Vector3.forward * -150f * Time.deltaTime);
            }
            else
            {
                if (BridgePHP.I.www_global_loading.gameObject.activeSelf)
                    BridgePHP.I.www_global_loading.gameObject.SetActive(false);
            }
        }
        #endregion
       
        if (is_garage)
        {
            // Scale swings between 0.75 and 0.85 with a 2 s period; z stays 1.
            float dt_scale = Mathf.Lerp(0.75f, 0.85f, Mathf.PingPong(Time.realtimeSinceStartup, 1));
            donate_button_trans.localScale = new Vector3(dt_scale, dt_scale, 1);
        }

        #region Joystick Preparation (anim button)
        if (IsGamepadAvailable() && current_button != null)
        {
            // On the map with current_level_clicks at 1, the pulse is skipped and the button keeps
            // its color.
            if (!(Main.current_level_clicks == 1 && WindowGUI.current == w_map))
            {
                // The renderer is cached here and cleared in DisableCurrentButton, so it is looked
                // up again each time the selection changes.
                if (current_button_ren == null)
                    current_button_ren = current_button.GetComponent<Renderer>();

                if (current_button_ren != null)
                {
                    // Pulses from joystick_color_2 to joystick_color_1, the color saved when the
                    // button was selected, timed from joystick_start_realtime so each new
                    // selection starts its cycle at the same phase.
                    current_button_ren.material.color = Color.Lerp(joystick_color_2, joystick_color_1, Mathf.PingPong((Time.realtimeSinceStartup - joystick_start_realtime) * 2f, 1));
                }
            }
            
        }
        #endregion

        #region if (ChartboostSDK.Chartboost.isImpressionVisible())
        // While a Chartboost impression is on screen, touches end here and never reach menu
        // buttons.
        if (Chartboost.isInitialized() && Chartboost.isImpressionVisible())
        {
            return;
        }
        #endregion

        if (Main.isBlockInputThenLoadingLevel || block_screen_bg.activeSelf)
        {
            return;
        }

        // Touch clicks are accepted in the garage only after butt_go_last_time_clicked has passed,
        // or whenever one of the listed overlay windows is active.
        if ((is_garage && Time.time > butt_go_last_time_clicked) ||
            (
                w_complete.gameObject.activeSelf ||
                w_pause.gameObject.activeSelf ||
                w_intro_1.gameObject.activeSelf ||
                w_intro_2.gameObject.activeSelf ||
                (w_help.gameObject.activeSelf && !is_now_auto_tutorial) ||         // пока не закрыли подсказки
                w_save_fuel.gameObject.activeSelf ||         // пока не закрыли окно спасения кристалами
                w_revive.gameObject.activeSelf
            )
           )
        {            
            // Only the first touch is read, and only while isNullClick is set.
            if (Main.isTouch && isNullClick && Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);

                // A drag of more than 25 pixels from the start point drops the pending collider,
                // so a swipe that ends on the button does not click it.
                if (touch.phase == TouchPhase.Moved)
                {
                    if (last_collider != null)
                        if (began_tap_pos != Vector2.zero && Vector2.Distance(began_tap_pos, touch.position) > 25)
                        {
                            last_collider = null;
                            began_tap_pos = Vector2.zero;
                        }
                }
                else
                {
                    if (!isNullClick)
                        return;

                    // The ray from the menu camera reaches 40 units and hits only raycastLayers.
                    if (Physics.Raycast(cam_menu.ScreenPointToRay(touch.position), out hit, 40, raycastLayers))
                    {
                        // A click needs Began and Ended on the same collider: Began remembers it,
                        // Ended compares and clears it before calling PreClick.
                        if (touch.phase == TouchPhase.Began)
                        {
                            last_collider = hit.collider;
                            began_tap_pos = touch.position;
                        }
                        else if (touch.phase == TouchPhase.Ended)
                        {
                            if (last_collider == hit.collider)
                            {
                                last_collider = null;
                                PreClick(hit.collider.gameObject, true);
                            }
                        }
                    }
                }
            }
        }
    }

    public static bool IsGamepadAvailable()
    {
        return Main.isJoystick;
    }

    /// <summary>
    /// Objects on the UI layer are ignored. Otherwise PreClick lights the renderer, may play a
    /// sound, and then hands the object and its name to the DelayClick coroutine.
    /// </summary>
    void PreClick(GameObject click_go, bool is_sound)
    {
        if (click_go.layer == (int)Layer.UI)
            return;

        // Checking for _Color first keeps material.color from being read on shaders that lack that
        // property; the old color goes into color_last and the renderer into last_gui.
        if (click_go.GetComponent<Renderer>() && click_go.GetComponent<Renderer>().material.HasProperty("_Color"))
        {
            last_gui = click_go.GetComponent<Renderer>();
            color_last = last_gui.material.color;

            last_gui.material.color = color_light;
        }

        // The photo button never plays the button sound.
        if (is_sound && click_go != Screenshoter.I.take_photo_butt)
            SoundScript.PlaySound(SoundScript.Button);

        StartCoroutine(DelayClick(click_go, click_go.name));
    }

    /// <summary>
    /// Restores the hovered renderer to button_hover_color unless button_hover_ignore is set, and
    /// always clears the hover reference.
    /// </summary>
    void CheckDisableButtonHovers()
    {
        if (button_hover_ren != null)
        {
            if (!button_hover_ignore)
            {
                button_hover_ren.material.color = button_hover_color;
            }

            button_hover_ren = null;            
        }
    }

    /// <summary>
    /// On the map a default is applied only when no level is selected, so a chosen level keeps
    /// gamepad focus.
    /// </summary>
    void SetDefaultButton(GameObject default_button)
    {
        if (default_button != null && default_button.activeInHierarchy)
        {
            if (WindowGUI.current != w_map || (WindowGUI.current == w_map && Main.current_level == null))
            {
                DisableCurrentButton();
                JoystickSetNextButton(default_button);
            }
        }
    }

    /// <summary>
    /// Rebuilds window_buttons from every BoxCollider under the open child window, or under the
    /// main window if there is no child, including inactive ones. Non-UI objects are added once
    /// each, and special buttons are added or removed per window.
    /// </summary>
    public void JoystickLoadBoxColliders(GameObject default_button)
    {
        bool make_joystik_first_select = false;

        SetDefaultButton(default_button);

        // In the garage with no child window, the remembered last_button takes over from the
        // default just chosen.
        if (last_button != null && WindowGUI.current == w_garage && WindowGUI.current_child == null)
        {
            JoystickSetNextButton(last_button);
        }

        GameObject current_window = null;

        if (WindowGUI.current_child != null)
            current_window = WindowGUI.current_child.gameObject;
        else if (WindowGUI.current != null)
            current_window = WindowGUI.current.gameObject;

        if (current_window != null)
        {
            BoxCollider[] childs = current_window.GetComponentsInChildren<BoxCollider>(true);

            // The list is cleared only when a window exists; with no window the old list stays for
            // the checks below.
            window_buttons.Clear();

            for (int i = 0; i < childs.Length; i++)
            {
                GameObject go_child = childs[i].gameObject;
                if (go_child.layer != (int)Layer.UI)
                    if (!window_buttons.Contains(go_child))
                        window_buttons.Add(go_child);
            }

            if (WindowGUI.current_child == w_garage_tutorial)
            {
                // In the garage tutorial, each affordable non-decal item still at level 0 adds its
                // buy button, and the first one added becomes the selection.
                int buy_count = 0;

                foreach (ShopItem item in shop_items)
                {
                    if (item.is_decal) continue;

                    int curr_lvl = item.CurrentLvl(-1);
                    if (curr_lvl == 0 && GetCoins() >= item.PriceFinal(curr_lvl))
                        if (!window_buttons.Contains(item.buy_button))
                        {
                            if (buy_count == 0)
                                JoystickSetNextButton(item.buy_button);
                            window_buttons.Add(item.buy_button);
                            buy_count++;
                        }
                }
            }
            else if (WindowGUI.current == w_garage)
            {
                // The donate button has no BoxCollider under the window, so it is added by hand
                // when no child is open or, on FPS, when the donate child is open.
                if ((WindowGUI.current_child == null || (Main.isFPS && WindowGUI.current_child == w_donate)))
                {
                    if (!window_buttons.Contains(donate_button))
                        window_buttons.Add(donate_button);
                }
            }
            else if (WindowGUI.current == w_about)
            {
                for (int i = 0; i < window_buttons.Count; i++)
                {
                    if (window_buttons[i].name == "about_main_logo")
                        window_buttons.Remove(window_buttons[i]);
                }
            }
        }

        // If the current selection is not an active member of the new list, it is cleared so
        // navigation does not start from a button in another window.
        foreach (GameObject window_button in window_buttons)
        {
            if (window_button == current_button && window_button.activeInHierarchy)
                make_joystik_first_select = true;
        }
        
        if (!make_joystik_first_select)
        {
            DisableCurrentButton();
        }
    }

    /// <summary>
    /// Treats the accumulated touchpad delta as a gamepad move once it passes the threshold; the
    /// vertical threshold is 60% of the horizontal, e.g. min_value 0.5 gives 0.3 for y.
    /// </summary>
    void PreJoystickUse(float min_value)
    {
        float min_valueY = min_value * 0.6f;

        if (Mathf.Abs(touchpad_delta_final.x) > min_value || Mathf.Abs(touchpad_delta_final.y) > min_valueY)
        {
            // On the map with one level click, moves follow level order instead of screen
            // direction, and vertical moves win over horizontal ones.
            if (WindowGUI.current == w_map && Main.current_level_clicks == 1)
            {
                if (touchpad_delta_final.y > min_valueY) // UP 
                {
                    if (current_button != levels_JOYSTICK[0].point_ren.gameObject)
                    {
                        JoystickSetNextButton(levels_JOYSTICK[0].point_ren.gameObject);
                    }
                }
                else if (touchpad_delta_final.y < -min_valueY) // DOWN
                {
                    int current_joy = 0;

                    // Walks levels_JOYSTICK to the last level in the leading run of active ones:
                    // with active, active, inactive the result is index 1.
                    for (int j = 0; j < levels_JOYSTICK.Length; j++)
                    {
                        if (levels_JOYSTICK[j].gameObject.activeInHierarchy)
                            current_joy = j;
                        else
                            break;
                    }

                    if (levels_JOYSTICK[current_joy].gameObject.activeInHierarchy)
                        if (current_button != levels_JOYSTICK[current_joy].point_ren.gameObject)
                        {
                            JoystickSetNextButton(levels_JOYSTICK[current_joy].point_ren.gameObject);
                        }
                }
                else if (touchpad_delta_final.x > min_value) // RIGHT                                        
                {
                    for (int i = 0; i < levels_JOYSTICK.Length; i++)
                    {
                        // Left and right step from Main.current_level, not from current_button, to
                        // the neighbour only if it is active.
                        if (Main.current_level == levels_JOYSTICK[i])
                        {
                            if (i < levels_JOYSTICK.Length - 1)
                                if (levels_JOYSTICK[i + 1].gameObject.activeInHierarchy)
                                {
                                    JoystickSetNextButton(levels_JOYSTICK[i + 1].point_ren.gameObject);
                                    break;
                                }
                        }
                    }
                }
                else if (touchpad_delta_final.x < -min_value) // LEFT                        
                {
                    for (int i = 0; i < levels_JOYSTICK.Length; i++)
                    {
                        if (Main.current_level == levels_JOYSTICK[i])
                        {
                            if (i > 0)
                                if (levels_JOYSTICK[i - 1].gameObject.activeInHierarchy)
                                {
                                    JoystickSetNextButton(levels_JOYSTICK[i - 1].point_ren.gameObject);
                                    break;
                                }
                        }
                    }
                }
            }
            else
            {
                JoystickUse(touchpad_delta_final.normalized);
            }

            // The delta is reset after a move, so each swipe past the threshold gives one step.
            touchpad_delta_final = Vector2.zero;
        }
    }

    /// <summary>
    /// Picks the button that best matches the direction from the current button, or from the
    /// background when none is selected. Each candidate scores dot(dir, to) / |to|², which with a
    /// normalized dir is cos(angle) / distance: a button 2 units straight ahead and one 1 unit away
    /// at 60° both score 0.5, and the first one found keeps the tie.
    /// </summary>
    void JoystickUse(Vector3 dir)
    {
        GameObject closest_go = null;
        Vector3 origin = current_button == null ? w_background.transform.position : current_button.transform.position;

        float best_dist_dot = float.NegativeInfinity;

        foreach (GameObject cur_cb_go in window_buttons)
        {
            if (cur_cb_go == null || cur_cb_go == current_button)
                continue;
            if (!cur_cb_go.activeInHierarchy)
                continue;            
            Collider coll = cur_cb_go.GetComponent<Collider>();
            if (coll == null || !coll.enabled)
                continue;

            if (WindowGUI.current == w_map && Main.current_level_clicks == 2 && cur_cb_go.name == "lvl_1")
                continue;

            Vector3 point = cur_cb_go.transform.position;
            Collider coll_go = cur_cb_go.GetComponent<Collider>();
            // Measuring to the nearest point of the collider bounds, not the center, favors large
            // buttons that lie close along the move.
            if (coll_go != null)
                point = coll_go.bounds.ClosestPoint(origin);

            Vector3 to = point - origin;
            float dist_dot = Vector3.Dot(dir, to);
            // Buttons behind or exactly sideways of the move are skipped.
            if (dist_dot <= 0)
                continue;
            float rel_dist_dot = dist_dot / to.sqrMagnitude;

            if (rel_dist_dot > best_dist_dot)
            {
                best_dist_dot = rel_dist_dot;
                closest_go = cur_cb_go;
            }
        }

        // If nothing qualifies, closest_go is null and the selection stays, but
        // is_but_alredy_selected is still set.
        JoystickSetNextButton(closest_go);
        is_but_alredy_selected = true;
    }

    /// <summary>
    /// Makes next_button the gamepad selection after restoring the previous one; a null argument
    /// changes nothing.
    /// </summary>
    public void JoystickSetNextButton(GameObject next_button)
    {
        if (next_button == null)
            return;
        
        DisableCurrentButton();

        Renderer next_button_ren = next_button.GetComponent<Renderer>();
        if (next_button_ren != null)
        {
            joystick_color_1 = next_button_ren.material.color;

            // The chained assignment gives both pulse colors the button's own alpha, so pulsing
            // does not change its transparency.
            joystick_color_1.a = joystick_color_2.a = next_button_ren.material.color.a;
        }
                
        // Outside the garage the pulse phase restarts and last_button is forgotten; in the garage
        // last_button is updated only for buttons in window_buttons.
        if (WindowGUI.current != w_garage)
        {
            joystick_start_realtime = Time.realtimeSinceStartup;
            last_button = null;
        }
        else
            if (window_buttons.Contains(next_button))
            last_button = next_button; // запомнить для случаев анимации ректа всей панели

        current_button = next_button;

        // Selecting lvl_1 also clicks it at once through PreClick, without sound, when it is
        // active with an enabled collider.
        if (current_button.name == "lvl_1")
        {
            Collider coll = current_button.GetComponent<Collider>();
            if (current_button.activeInHierarchy && coll != null && coll.enabled)
                PreClick(current_button, false);
        }
    }

    /// <summary>
    /// Puts back joystick_color_1, the color saved at selection, so the pulse leaves no trace, then
    /// clears both the button and its cached renderer.
    /// </summary>
    public void DisableCurrentButton()
    {
        if (current_button != null)
        {
            if (current_button_ren != null)
            {
                current_button_ren.material.color = joystick_color_1;
                current_button_ren = null;
            }
            current_button = null;
        }
    }

    /// <summary>
    /// Replaces the shown car with a new instance of Car.Current.prefab, after first fixing
    /// Main.current_car_id.
    /// </summary>
    public void RespawnCar()
    {
        Destroy(Main.instance_car);
        if (Main.instance_projector != null)
            Destroy(Main.instance_projector.gameObject);

        // This parses as (level set and its id is 0) or (first level has 0 points and not
        // everything is available); either case forces car id 9.
        if (Main.current_level != null && Main.current_level.id == 0 || (levels[0].GetCurrentPoints() == 0 && !is_all_avaiable))
            Main.current_car_id = 9;
        else
        {
            // Otherwise id 9 falls back to 0, and any other id is saved through Car.SetLastCarID.
            if (Main.current_car_id == 9) Main.current_car_id = 0;
            else Car.SetLastCarID(Main.current_car_id);
        }

        Main.instance_car = Instantiate(Car.Current.prefab);        

        // Outside the garage, ghost play adds a clone of the new car 10 units back along world z
        // with the same rotation.
        if (!is_garage && CarController.is_play_with_ghost)
            Instantiate(Main.instance_car, Main.instance_car.transform.position - Vector3.forward * 10, Main.instance_car.transform.rotation);

        car_label.text = Car.Current.name;
    }

    /// <summary>
    /// Works only in the garage with no child window. The highest id reached is Length - 2, e.g.
    /// with 10 cars it stops at 8; LeftShift jumps straight there.
    /// </summary>
    void CarNext()
    {
        if (WindowGUI.current != w_garage || WindowGUI.current_child != null)
            return;

        if (Main.current_car_id < Main.I.cars.Length - 1 - 1)
        {
            if (Input.GetKey(KeyCode.LeftShift))
                Main.current_car_id = Main.I.cars.Length - 1 - 1;
            else
                Main.current_car_id = Main.current_car_id + 1;
            RefreshGarage();
        }
    }

    /// <summary>
    /// Steps back one id down to 0, under the same garage-only rule as CarNext, and refreshes only
    /// when the id changes.
    /// </summary>
    void CarPrev()
    {
        if (WindowGUI.current != w_garage || WindowGUI.current_child != null)
            return;

        if (Main.current_car_id > 0)
        {
            Main.current_car_id = Main.current_car_id - 1;
            RefreshGarage();
        }
    }
}
