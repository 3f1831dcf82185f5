/*
 * Runs the action behind a menu button after a short press animation, chosen by the button's name.
 * The coroutine clears isNullClick, shrinks the pressed object to 97% of its x/y scale for 0.1 s
 * of real time, then restores it and resets any highlighted GUI element. Next, a single switch on
 * butt_name routes the click. It can show or go back between windows, drive the social, share,
 * screenshot and ad controllers, open store pages, handle garage purchases and settings toggles,
 * or run debug actions. isNullClick is set back to true only after the switch finishes, so it
 * stays false for the whole delay and action.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class Menu : MonoBehaviour
{
    /// <summary>
    /// Running as a coroutine lets the press effect span several frames before the action fires.
    /// click_go is the object that was pressed, and some cases read its parent or pass it on. A
    /// butt_name that matches no case only plays the press animation.
    /// </summary>
    private IEnumerator DelayClick(GameObject click_go, string butt_name)
    {
        // Stays false for the whole 100 ms wait and the action that follows. If an action throws,
        // the flag is never set back to true.
        isNullClick = false;

        // The original scale is saved so it can be put back exactly, since only x and y are
        // multiplied and z is kept. For example, a scale of (1, 1, 1) becomes (0.97, 0.97, 1) for
        // the duration of the wait.
        Vector3 click_go_scale = click_go.transform.localScale;
        click_go.transform.localScale = new Vector3(click_go_scale.x * 0.97f, click_go_scale.y * 0.97f, click_go_scale.z);

        // The deadline is based on realtimeSinceStartup rather than scaled game time, so the wait
        // still ends when timeScale is zero, such as while gameplay is paused. Each loop pass
        // yields for one frame.
        float end_time = Time.realtimeSinceStartup + 0.100f;
        while (Time.realtimeSinceStartup < end_time) yield return 0;

        // The scale is restored before the action runs, so a window switch below never leaves the
        // button shrunk.
        click_go.transform.localScale = click_go_scale;

        // Unity's implicit bool test is false both for null and for a destroyed object. The saved
        // color is put back, and the reference is cleared so the next highlight starts from
        // nothing.
        if(last_gui)
        {
            last_gui.material.color = color_last;
        }
        last_gui = null;

        switch(butt_name)
        {
            // Opening the map also initialises notifications, but only once per run, because of
            // the is_init check.
            case "main_play":
                w_map.Show();
                if (MyNotifications.is_init == false) MyNotifications.Init();
                break;

            // Each social case checks its controller for null, so these buttons do nothing when no
            // controller is assigned.
            case "login_facebook":

                if(facebook_controller != null)
                {
                    facebook_controller.gameObject.SetActive(true);
                }

                break;

            case "facebook_friends":

                if(facebook_controller != null)
                {
                    facebook_controller.GetFriends();
                }

                break;

            case "facebook_exit":
                if(facebook_controller != null)
                {
                    facebook_controller.Logout();
                }

                break;

            // Performs the same friends request as the facebook_friends button.
            case "replay_facebook_login":

                if(facebook_controller != null)
                {
                    facebook_controller.GetFriends();
                }

                break;

            case "twitter_init":
                if(twitter_controller != null)
                {
                    twitter_controller.gameObject.SetActive(true);
                }

                break;
            case "twitter_login":
                if(twitter_controller != null)
                {
                    twitter_controller.Login();
                }

                break;

            case "twitter_logout":
                if(twitter_controller != null)
                {
                    twitter_controller.Logout();
                }

                break;

            case "main_vk": Application.OpenURL("https://vk.com/example_game"); break;
            case "main_facebook": Application.OpenURL("https://www.facebook.com/ExampleGame"); break;
            // Two conditions must hold before the extra path runs: the build has both isFPS and
            // isLogs set, and the first info child is active (toggled by main_info). In that case
            // the button sets a test session id, shows a hint if a car controller exists, and
            // restarts the login. In every other case it opens the page. The Length check keeps an
            // empty array from throwing.
            case "main_twitter":

                if (Main.isFPS && Main.isLogs)
                {
                    if(childs_in_info.Length > 0 && childs_in_info[0].activeSelf == true)
                    {
                        BridgePHP.sid = "qa_test";
                        if (CarController.I != null) CarController.I.ShowHint("qa_test enabled!", HintType.big_top, false);

                        BridgePHP.I.StartUser(WWW_MODE.LOGIN);
                    }
                    else
                    {
                        Application.OpenURL("https://twitter.com/ExampleGame");
                    }
                }
                else
                {
                    Application.OpenURL("https://twitter.com/ExampleGame");
                }
                break;

            // url is declared inside this case but belongs to the scope of the whole switch, which
            // lets later cases assign it without declaring it. Each platform check overwrites it,
            // and if none matches it stays empty.
            case "main_zd1":

                string url = string.Empty;

                if (BridgePHP.sn == SN_PLATFORM.APP_STORE) url = "itms-apps://itunes.apple.com/app/idFIRST_GAME_APP_ID";
                if (BridgePHP.sn == SN_PLATFORM.AMAZON) url = "http://www.amazon.com/gp/mas/dl/android?p=FIRST_GAME_PACKAGE_ID";
                if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY) url = "market://details?id=FIRST_GAME_PACKAGE_ID";
                if (BridgePHP.sn == SN_PLATFORM.TIZEN) url = "tizenstore://ProductDetail/FIRST_GAME_PACKAGE_ID";

                Application.OpenURL(url); 

                break;

            // Reuses the url variable declared in main_zd1. Tizen gets its store link and every
            // other platform gets the web address. The previous window is then restored.
            case "zd1_adv_play":

                url = "http://game-site.example";

                if (BridgePHP.sn == SN_PLATFORM.TIZEN) url = "tizenstore://ProductDetail/FIRST_GAME_PACKAGE_ID";

                Application.OpenURL(url);
                GoToBackWindow();

                break;

            case "zd1_adv_close":
            case "zd2_adv_close":

                GoToBackWindow();

                break;

            case "main_settings": ShowSettings(true); break;
            case "settings_close": GoToBackWindow(); break;

            // A hidden counter needs four things at once: isFPS is set, logs are off, lang_id
            // equals 8, and settings is the current window. Under those conditions the seventh
            // press enables logs. The counter is never reset here, so later presses go past 7 and
            // do not fire again. The sound toggle itself happens on every press.
            case "main_sound":

                if (Main.isFPS && !Main.isLogs && Translate.lang_id == 8)
                {
                    if (WindowGUI.current == w_settings)
                    {
                        sound_button_clicks++;
                        if (sound_button_clicks == 7) EnableLogs();
                    }
                }

                ChangeSound(true);
                break;

            // This mirror of the sound counter requires logs to be on already. The counter resets
            // to 0 on the seventh press, so the 5000-coin grant can repeat every seven presses:
            // presses 1 to 6 only toggle music, and press 7 also adds coins.
            case "main_music":

                if (Main.isFPS && Main.isLogs && Translate.lang_id == 8)
                {
                    if(WindowGUI.current == w_settings)
                    {
                        music_button_clicks++;
                        if (music_button_clicks == 7)
                        {
                            music_button_clicks = 0;
                            AddCoins(5000, null, null);
                        }
                    }
                }

                ChangeMusic(true);
                break;

            // Flips the active state of every info child, so visible ones hide and hidden ones
            // show. Child 0's state is what main_twitter checks.
            case "main_info":

                GameObject[] childs = childs_in_info;

                for(int i = 0; i < childs.Length; i++)
                {
                    GameObject childGo = childs[i];
                    childGo.SetActive(childGo.activeSelf == false);
                }

                break;

            // Both achievement buttons refresh the data before the window appears, so it shows
            // current values.
            case "main_achievements":
            case "main_achievements_big":
                
                UpdateAchievements();
                w_achiements.Show();

                break;

            case "achiev_back": GoToBackWindow(); break;

            case "main_credits": w_about.Show(); break;
            case "about_back": w_main_menu.Show(); break;
            // Every press counts. In an isFPS build, any press made while logs are off turns them
            // on. At exactly 25 presses, the AboutEasterEgg component on the about window is
            // enabled if it exists. Presses after 25 never match again.
            case "about_main_logo":
                
                about_zd_logo_clicks++;

                if(Main.isFPS && Main.isLogs == false)
                {
                    EnableLogs();
                }

                if(about_zd_logo_clicks == 25)
                {
                    if(w_about != null)
                    {
                        AboutEasterEgg easter_egg = w_about.gameObject.GetComponent<AboutEasterEgg>();
                        if (easter_egg != null) easter_egg.enabled = true;
                    }
                }

                break;

            case "main_reset": w_reset_profile.Show(); break;
            // The order matters: the profile is reset first, then fuel and help items are
            // re-initialised, then the garage is refreshed so it reads the reset values, and only
            // then is the main menu shown.
            case "reset_ok":
                ResetProfile(true, true);

                if (Fuel.I != null) Fuel.I.FuelInit();

                ResetHelpItemsStatus();
                RefreshGarage();
                w_main_menu.Show();
                break;

            case "reset_cancel": GoToBackWindow(); break;

            case "game_exit": w_exit.Show(); break;
            case "exit_ok": 
            Application.Quit(); 
            break;
            case "exit_cancel": w_main_menu.Show(); break;

            // The chained assignment clears both flags, so the race starts with neither
            // multiplayer nor a ghost.
            case "map_go":
                ClickMapToGarage();

                CarController.is_play_with_ghost = 
                    CarController.is_multiplayer = false;
                break;

            // A ghost race starts only when a current replay exists and its path is non-empty. The
            // flags are set before ClickMapToGarage runs. Otherwise, if the replay title exists, a
            // hint deadline is stored one second ahead in real time.
            case "map_go_with_ghost":
                if(ReplayController.current_replay != null && ReplayController.current_replay.path != string.Empty)
                {
                    CarController.is_multiplayer = false;
                    CarController.is_play_with_ghost = true;
                    ClickMapToGarage();
                }
                else if(replay_title_textmesh != null)
                {
                    replay_hint_timer = Time.realtimeSinceStartup + 1.000f;
                }
                break;

            case "map_back": GoToBackWindow(); break;
            case "panel_hide":
                HideMapPanel(true);
                break;

            case "checkpoint_tutorial_cancel":
                GoToBackWindow();
                break;

            case "replay_line_gui":
                ReplayController.I.SelectReplay(click_go);
                break;

            // Both tab buttons are ignored while BridgePHP is loading or the friends coroutine is
            // running.
            case "replay_tab_all":
                if (!(BridgePHP.is_loading || ReplayController.is_friends_coroutine_working))
                {
                    ReplayController.I.ChangeReplayTab(false);
                }
                break;
            case "replay_tab_friends":
                if (!(BridgePHP.is_loading || ReplayController.is_friends_coroutine_working))
                {
                    ReplayController.I.ChangeReplayTab(true);
                }
                break;

            // The Level component lives on the button's parent, so the Unity bool test also skips
            // buttons that have no parent component. In the Editor, holding LeftShift marks the
            // level as last finished and gives it 999 points.
            case "lvl_1":

                Level level = click_go.transform.parent.GetComponent<Level>();

                if (level)
                {
                    level.Select();

                    if(Application.isEditor && Input.GetKey(KeyCode.LeftShift))
                    {
                        Level.last_finished = level.id;
                        level.SetPoints(999);
                    }
                }

                break;

            case "butt_go": StartRaceGo(); break;


            // The flag is set after going back and before StartRaceGo, so StartRaceGo can read it.
            case "bad_car_go":

                GoToBackWindow();
                is_go_after_attention = true;
                StartRaceGo();

                break;

            case "bad_car_cancel":
                GoToBackWindow();
                break;

            case "intro_1_go":
                ExitToGarage();
                break;

            case "intro_2_go":
                w_gameplay.Show();
                is_show_intro_2 = false;
                break;

            // Restarts are allowed only outside multiplayer, and the bool tells Restart whether
            // fuel is involved.
            case "restart_with_fuel":

                if(CarController.I != null && CarController.is_multiplayer == false)
                {
                    CarController.I.Restart(true);
                }

                break;
            case "restart_without_fuel":

                if(CarController.I != null && CarController.is_multiplayer == false)
                {
                    CarController.I.Restart(false);
                }

                break;
            case "pause_cancel": ResumePause(true); break;
            case "save_fuel_ok":
                ResumePause(false);
                w_gameplay.Show();
                break;
            case "butt_back": w_map.Show(); break;
            case "car_next":
                CarNext();
                break;
            case "car_prev":
                CarPrev();
                break;
            // Only acts when the current car is not already available. When coins cover the price,
            // the purchase sound plays, the car is bought and the price is deducted. For car ids
            // of 1 or more, the id is also recorded for the upgrade reward. When coins fall short,
            // the shortfall is passed on: a price of 3000 with 1200 coins gives 1800.
            case "car_buy":

                if (Car.CurrentAvailable() == false)
                {
                    if (GetCoins() >= Car.Current.price)
                    {
                        SoundScript.PlaySound(SoundScript.Buy); 

                        Car.BuyCar();
                        DecreaseCoins(Car.Current.price, "BuyCar", Main.current_car_id.ToString(), false);

                        if(Main.current_car_id >= 1)
                        {
                            Car.SetLastCarBoughtID();
                            upgrade_rewarded_car_id = Main.current_car_id;
                        }

                        ResetUpgradeRewardedItem(true);
                        RefreshGarage();
                    }
                    else
                    {
                        NoMoneyWindow(Car.Current.price - GetCoins());
                    }
                }

                break;

            // The five upgrade buttons pass their own name unchanged to PreBuyItem.
            case "wh":
            case "fuel":
            case "gun":
            case "nit":
            case "arm":

                PreBuyItem(butt_name);

                break;

            // Passing -1 removes the decal from the current car.
            case "d_empty":
                if (CarController.I) CarController.I.SetDecal(-1, true);
                break;

            // The decal buttons share the same pre-buy path as the upgrade items.
            case "d_0":
            case "d_1":
            case "d_2":
            case "d_3":

                PreBuyItem(butt_name);

                break;

            // Acts as a toggle: it passes true when the upgrades panel is hidden and false when it
            // is showing.
            case "butt_paint_or_upgrades":

                SwitchUpgradesOrDecals(upgrades_panel.activeSelf == false, true);

                break;

            case "item_ok":
                BuyItem(false);
                break;

            case "item_cancel": w_garage.Show(); break;
            // The counter resets when the click comes from another window. In a build with isFPS
            // and logs on, the 7 check runs before the increment while donate is current, so the
            // cheat window opens on the eighth press. Trace: the first press gives 0 then 1, and
            // the eighth press finds 7, opens the window, resets to 0 and increments to 1.
            case "donate_button":

                if (WindowGUI.current != w_donate) donate_clicks = 0;

                offer_wall_button.SetActive(false);

                DonateShow(click_go);

                if (Main.isFPS && Main.isLogs)
                {
                    if(WindowGUI.current == w_donate)
                    {
                        if(donate_clicks == 7)
                        {
                            donate_clicks = 0;
                            w_cheats.Show();
                        }

                        donate_clicks++;
                    }
                    else donate_clicks = 0;
                }

                break;
            case "donate_cancel": GoToBackWindow(); break;

            // All ten donate buttons start a purchase and pass on the pressed object.
            case "d1":
            case "d2":
            case "d3":
            case "d4":
            case "d5":
            case "d6":
            case "d7":
            case "d8":
            case "d9":
            case "d10":

                DonateStart(click_go);
                break;

            // In the Editor the reward is granted directly. In builds, a rewarded video of the
            // matching type is requested instead, and nothing happens if there is no ad
            // controller.
            case "coins_rewarded_button":

                if(Application.isEditor)
                {
                    CoinsReward();
                }
                else if (adv_contoller != null)
                {
                    adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.Coins);
                }

                break;

            case "donate_coins_rewarded":

                if (Application.isEditor)
                {
                    DonateCoinsReward();
                }
                else if (adv_contoller != null)
                {
                    adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.DonateCoins);
                }

                break;

            case "rewarded_fuel":

                if (Application.isEditor)
                {
                    FuelReward();
                }
                else if (adv_contoller != null)
                {
                    adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.Fuel);
                }

                break;

            // ReviveResetTimer runs on both the Editor path and the ad path, right after the
            // revive or the ad request.
            case "rewarded_revive":

                if (Application.isEditor)
                {
                    if(CarController.I != null)
                    {
                        CarController.I.ReviveCar();
                    }
                }
                else if (adv_contoller != null)
                {
                    adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.Revive);
                }

                if (CarController.I != null) CarController.I.ReviveResetTimer();

                break;

            case "revive_cancel": ReviveCancel(); break;

            case "item_ok_rewarded":

                if (Application.isEditor)
                {
                    UpgradeReward();
                }
                else if (adv_contoller != null)
                {
                    adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.Upgrade);
                }

                break;

            // Shows intro 1 instead of the garage only for the complete screen on the level with
            // id 0, and only while is_show_intro_1 is set. Otherwise both buttons exit to the
            // garage.
            case "pause_to_garage":
            case "complete_to_garage":

                if (butt_name == "complete_to_garage" && Main.current_level.id == 0 && is_show_intro_1)
                {
                    w_intro_1.Show();
                }
                else ExitToGarage();
                break;

            case "take_photo": 
                if (Screenshoter.I) Screenshoter.I.ShowInGarage();
                break;

            case "photo_back": GoToBackWindow(); break;

            // Create is a coroutine, so this object starts it, and it keeps running after this
            // click handler ends.
            case "take_photo_action":
                if (Screenshoter.I) StartCoroutine(Screenshoter.I.Create());
                break;

            case "complete_screenshot_preview":
                
                if (Screenshoter.I) Screenshoter.I.ShowInCompleteBigPreview();
                
                break;

            case "complete_photo_back":
                if (Screenshoter.I) Screenshoter.I.HideInComplete();
                break;

            // Each share button starts the same Share coroutine, with a different ShareType naming
            // the target.
            case "screenshot_to_disk":
                StartCoroutine(Screenshoter.I.Share(ShareType.to_disk));
                break;

            case "screenshot_to_vk":
                
                StartCoroutine(Screenshoter.I.Share(ShareType.to_vk));
                
                break;

            case "screenshot_to_facebook":
                
                StartCoroutine(Screenshoter.I.Share(ShareType.to_facebook));
                
                break;

            case "screenshot_to_twitter":

                StartCoroutine(Screenshoter.I.Share(ShareType.to_twitter));
                
                break;
            // Ignored while the tutorial is paused, and it always opens the first page.
            case "help": if (is_tutorial_paused == false) ShowHelp(0, false); break;
            case "help_close":

                GoToBackWindow();
                break;

            // Moves forward only when a next page exists and that page's help item is completed.
            // For example, with 4 items at index 2, the index becomes 3 only if item 3 is
            // completed.
            case "help_page_next":

                if (help_page_index < help_items.Length - 1 && help_items[help_page_index + 1].is_completed == true)
                {
                    help_page_index++;
                    ShowHelp(help_page_index, false);
                }

                break;

            // Moves back one page down to index 0 with no completion check.
            case "help_page_prev":
                if (help_page_index > 0)
                {
                    help_page_index--;
                    ShowHelp(help_page_index, false);
                }
                break;

            case "tilt_toggle":
                TiltToggle(true);
                break;

            case "notification_toggle":
                NotificationToggle(true);
                break;

            case "vibration_toggle":
                VibrationToggle(true);
                break;

            case "graphics_toggle":
                GraphicsToggle(true);
                break;

            case "fps_toggle":
                FPSToggle(true);
                break;

            case "facebook_toggle":
                FacebookToggle(true);
                break;

            case "twitter_toggle":
                TwitterToggle(true);
                break;

            case "lang_selector":

                if(Translate.I != null)
                {
                    Translate.I.SwitchLang();
                }

                break;

            case "restore_purchase": if (Purchaser.I != null) Purchaser.I.RestorePurchases(); break;
            case "restore_purchases_cancel": GoToBackWindow(); break;

            // After opening the store page, the counter is stored as -1. rate_me_never writes that
            // same value, while rate_me_later leaves the counter untouched.
            case "rate_me_now":

                url = string.Empty;

                if (BridgePHP.sn == SN_PLATFORM.APP_STORE) url = "itms-apps://itunes.apple.com/app/idGAME_APP_ID";
                if (BridgePHP.sn == SN_PLATFORM.AMAZON) url = "http://www.amazon.com/gp/mas/dl/android?p=AMAZON_GAME_PACKAGE_ID";
                if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY) url = "market://details?id=GAME_PACKAGE_ID";
                if (BridgePHP.sn == SN_PLATFORM.WINDOWS) url = "ms-windows-store://review/?ProductId=WINDOWS_PRODUCT_ID";
                if (BridgePHP.sn == SN_PLATFORM.TIZEN) url = "tizenstore://ProductDetail/GAME_PACKAGE_ID";

                Application.OpenURL(url);

                counter_rate_me = -1;
                Main.SET_SecurePlayersPrefs("rm", counter_rate_me);

                GoToBackWindow();

                break;

            case "rate_me_later":
                GoToBackWindow();
                break;

            case "rate_me_never":

                counter_rate_me = -1;
                Main.SET_SecurePlayersPrefs("rm", counter_rate_me);

                GoToBackWindow();
                break;

            case "main_rating":

                w_rating.Show();

                break;

            case "rating_back":

                GoToBackWindow();

                break;


            case "rating_tab":

                if (RatingController.I != null)
                {
                    // The tab id comes from the TabItem on the button's parent, and nothing
                    // happens without one.
                    TabItem tab = click_go.transform.parent.GetComponent<TabItem>();

                    if (tab != null)
                    {
                        RatingController.I.ChangeTab(tab.id);
                    }
                }

                break;

            case "rating_filter_world":

                if (RatingController.I != null)
                {
                    RatingController.I.ChangeSegment((int)RatingSegment.world);
                }

                break;

            // The local filter applies only when the player's country_id is nonzero.
            case "rating_filter_local":

                if (RatingController.I != null && BridgePHP.player.country_id != 0)
                {
                    RatingController.I.ChangeSegment((int)RatingSegment.country);
                }

                break;

            case "no_money_ok":
                w_donate.Show();
                break;

            case "no_money_cancel":
                GoToBackWindow();
                break;

            // Both notification buttons pass an explicit value, 1 or 0, and then return to the
            // main menu.
            case "notif_ok":
                NotificationToggle(true, 1);
                w_main_menu.Show();
                break;

            case "notif_cancel":
                NotificationToggle(true, 0);
                w_main_menu.Show();
                break;

            case "cheat_cancel":
                GoToBackWindow();
                break;

            // Gives 999 points to every level whose id is between 0 and 8 inclusive, then
            // refreshes the garage.
            case "cheat_all_lvl":

                UseCheat();

                Level[] levels = this.levels;

                for (int i = 0; i < levels.Length; i++)
                {
                    Level lvl = levels[i];

                    if(lvl.id >= 0 && lvl.id <= 8) lvl.SetPoints(999);
                }

                RefreshGarage();

                break;

            // The key is "c" followed by the current car id.
            case "cheat_unlock_car":

                UseCheat();

                Main.SET_SecurePlayersPrefs("c" + Main.current_car_id, 1);

                RefreshGarage();

                break;

            // Deletes the car key and each per-item key, which is built from the car id and the
            // item's buy button name, then sets the car's HP to 100.
            case "cheat_remove_car":

                UseCheat();

                Main.DELETE_KeyPlayerPrefs("c" + Main.current_car_id);

                ShopItem[] sitems = shop_items;

                for (int i = 0; i < sitems.Length; i++)
                {
                    ShopItem si = sitems[i];
                    Main.DELETE_KeyPlayerPrefs("c" + Main.current_car_id + si.buy_button.name);
                }

                Car.SetHP(100);

                RefreshGarage();

                break;

            case "cheat_1000_coins":

                UseCheat();

                AddCoins(1000, null, null);

                is_magnet_pumpkins = true;

                RefreshGarage();

                break;

            case "cheat_0_coins":

                UseCheat();

                Main.DELETE_KeyPlayerPrefs("co");

                RefreshGarage();

                break;

            case "cheat_increase_fuel":

                UseCheat();

                if (Fuel.I != null)
                {
                    Fuel.I.IncreaseFuel(99);
                }

                RefreshGarage();

                break;

            // Decreases fuel, forces it to zero and refreshes the fuel GUI with -1, in that order.
            case "cheat_decrease_fuel":

                UseCheat();

                if (Fuel.I != null)
                {
                    Fuel.I.DecreaseGlobalFuel();
                    Fuel.I.SetGlobalFuel(0);
                    Fuel.I.UpdateFuelValueGUI(-1);
                }

                RefreshGarage();

                break;

            // Deletes one key per donate item, named after its GameObject, plus three fixed keys
            // and promoPack1 to promoPack4. Donate items are then re-checked.
            case "cheat_delete_in_app_purchase":

                UseCheat();

                for (int i = 0; i < donate_items.Length; i++)
                {
                    string key_name = donate_items[i].gameObject.name;

                    Main.DELETE_KeyPlayerPrefs(key_name);
                }

                Main.DELETE_KeyPlayerPrefs("dis_adv");
                Main.DELETE_KeyPlayerPrefs("amf");
                Main.DELETE_KeyPlayerPrefs("first_donate_and_attempts");

                for (int i = 1; i < 5; i++)
                {
                    Main.DELETE_KeyPlayerPrefs("promoPack" + i);
                }

                CheckDonateItems();

                break;

            case "cheat_delete_all_prefs":

                UseCheat();

                ResetProfile(false, false);
                
                break;

            case "cheat_disable_adv":

            UseCheat();

            is_adv_show_interstitial = false;

            break;

            case "cheat_chartboost":

            ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);

            break;

            case "cheat_unity_ads":

            if (UnityEngine.Advertisements.Advertisement.isInitialized && UnityEngine.Advertisements.Advertisement.IsReady(MyAdvertising.unity_default_zone))
            {
                UnityEngine.Advertisements.Advertisement.Show(MyAdvertising.unity_default_zone);
                Main.DebugLog("ADV: SHOW UnityADS!");
            }

            break;

            case "cheat_rewarded_unity_ads":

            if (UnityEngine.Advertisements.Advertisement.isInitialized && UnityEngine.Advertisements.Advertisement.IsReady(MyAdvertising.unity_reward_zone))
            {
                UnityEngine.Advertisements.Advertisement.Show(MyAdvertising.unity_reward_zone);
                Main.DebugLog("SHOW UnityADS!");
            }

            break;

            case "cheat_rewarded_chartboost":

            if (ChartboostSDK.Chartboost.isInitialized() && ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.Default))
            {
                ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.Default);
                Main.DebugLog("SHOW Charstboost!!!");
            }

            break;

            case "cheat_rewarded":

            adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.None);

            break;

            // Deletes reward timing keys directly through PlayerPrefs and, unlike the other debug
            // cases, does not call UseCheat.
            case "cheat_reset_rewarded":

            PlayerPrefs.DeleteKey("reward_time");
            PlayerPrefs.DeleteKey("donate_reward_time");

            PlayerPrefs.DeleteKey("revive_reward");
            PlayerPrefs.DeleteKey("upgrade_reward");
            PlayerPrefs.DeleteKey("fuel_reward");

            break;

            case "cheat_unity_iap_promo_1":

                adv_contoller.ShowPromo(1, true);

            break;

            case "cheat_unity_iap_promo_2":

                adv_contoller.ShowPromo(2, true);

            break;

            case "cheat_unity_iap_promo_3":

                adv_contoller.ShowPromo(3, true);

            break;

            case "cheat_unity_iap_promo_4":

                adv_contoller.ShowPromo(4, true);

            break;

            // Schedules a local notification 30 seconds from now with translated text.
            case "cheat_test_notification":

                MyNotifications.PushLocalStart(DateTime.Now.AddSeconds(30), Translate.I.DoTranslate("NOTIF_1"), "3days", 1);

            break;

            case "cheat_rate_me": w_rate_me.Show();break;

            case "fuel_low_cancel":
            case "hp_info_cancel":
                w_garage.Show();
                break;

            case "hp_info_button": w_hp_info.Show();break;

            case "google_play_toggle": GooglePlayServiceToggle(true); break;
            case "google_play_achievements":

                // Both platform UI buttons do nothing unless the local user is authenticated.
                if (Social.localUser.authenticated)
                {
                    Social.ShowAchievementsUI();
                }

                break;
            case "google_play_rating":

                if (Social.localUser.authenticated)
                {
                    Social.ShowLeaderboardUI();
                }

                break;

            case "save_local":

                ConfirmSaves(false);

                break;

            case "save_server":

                ConfirmSaves(true);

                break;

            case "saves_confirm_ok":

                // Applies the save choice held in is_selected_server_save.
                SETSaves(is_selected_server_save);

                break;

            case "saves_confirm_cancel":

                GoToBackWindow();

                break;

            case "unlock_ok":

                // The full-game flag is a static, so it is shared across every Menu instance.
                Menu.is_unlock_full_game = true;

                w_map.Show();

                break;

            case "unlock_cancel":

                w_map.Show();

                break;

            case "bonus_1000_close":

                GoToBackWindow();

                break;

            case "go_to_google_play":

                Application.OpenURL("https://play.google.com/store/apps/details?id=GAME_PACKAGE_ID");

                break;

                case "go_to_appstore":

                Application.OpenURL("https://itunes.apple.com/app/idGAME_APP_ID");

                break;

                case "starter_pack_button":

                // Purchasing is initialised before the pack window opens. The starter pack takes
                // precedence over special pack 2, and if neither flag is set nothing is shown.
                Purchaser.I.InitializePurchasing();

                if (is_starter_pack)
                {
                    w_starter_pack.Show();
                }
                else if (is_special_pack_2)
                {
                    w_special_pack_2.Show();
                }

                break;

                case "halloween_pack_button":

                Purchaser.I.InitializePurchasing();

                w_halloween_pack.Show();

                break;

                // Every pack close button simply returns to the previous window.
                case "starter_pack_close":
                case "advertising_pack_close":
                case "special_pack_2_close":
                case "hero_pack_close":
                case "halloween_pack_close":
                case "halloween_advertising_pack_1_close":

                GoToBackWindow();

                break;
        }

        // Restored only after the selected action has finished running.
        isNullClick = true;
    }
}
