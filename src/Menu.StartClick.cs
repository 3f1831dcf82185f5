/*
Menu.cs - обработка событий внутри меню
*/

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;
using ChartboostSDK;

public partial class Menu : MonoBehaviour
{
	/// <summary>
	/// Handles every menu button press as a coroutine. It waits one frame, plays the click sound,
	/// briefly shrinks the pressed object, then dispatches on the button name. isNullClick is false
	/// for the whole run and is set back to true only after the switch finishes, so other code can
	/// tell that a click is still being handled. A name that matches no case still gets the sound
	/// and the press animation, but nothing else happens.
	/// </summary>
	public IEnumerator StartClick(string butt_name, GameObject click_go)
    {
		// Waiting one frame means none of the click handling runs in the frame that delivered the
		// press.
		yield return null;
		this.isNullClick = false;
		if (Main.isSound) {
            SoundScript.PlaySound(SoundScript.Button);
        }
		// The scale is stored before the squash so the exact original can be restored. Repeated
		// clicks therefore never shrink the object step by step.
		Vector3 init_scale = click_go.transform.localScale;


		// press
		click_go.transform.localScale = new Vector3(init_scale.x * 0.97f, init_scale.y * 0.97f, init_scale.z);
		// realtimeSinceStartup is not affected by Time.timeScale. The 0.1 second press therefore
		// still ends while the game is paused with timeScale at 0.
		float timer = Time.realtimeSinceStartup + 0.1f;
		while (Time.realtimeSinceStartup < timer) yield return 0;

		// set scale as init
		click_go.transform.localScale = init_scale;

		// last_gui_material
		if (last_gui != null) {
			// This puts back the colour saved in color_last on the previously highlighted GUI
			// element. last_gui is then cleared, so that colour is restored only once.
			last_gui.material.color = color_last;
		}
		last_gui = null;

        // The switch has no default branch. Each case does its own work, and control always comes
        // back to reset isNullClick.
        switch (butt_name) {

            // ГЛАВНОЕ МЕНЮ - StartClick
            case "main_play":
                this.w_map.Show(false);
                // Notifications are set up lazily on the first Play press. The is_init check keeps
                // later presses from setting them up again.
                if (!MyNotifications.is_init) MyNotifications.Init();
                break;

            /*  SOCIAL ONLY */
            case "login_facebook":
                // Every social action is skipped quietly when its controller reference is null.
                // Login works by activating the controller's GameObject, not by calling a login
                // method.
                if (this.facebook_controller != null) this.facebook_controller.gameObject.SetActive(true);
                break;
            case "facebook_friends":
                if (this.facebook_controller != null) this.facebook_controller.GetFriends();
                break;
            case "facebook_exit":
                if (this.facebook_controller != null) this.facebook_controller.Logout();
                break;
            case "replay_facebook_login":
                // Retrying the login only asks for the friends list again. It goes through the
                // same call as facebook_friends.
                if (this.facebook_controller != null) this.facebook_controller.GetFriends();
                break;
            case "twitter_init":
                if (this.twitter_controller != null) this.twitter_controller.gameObject.SetActive(true);
                break;
            case "twitter_login":
                if (this.twitter_controller != null) this.twitter_controller.Login();
                break;
            case "twitter_logout":
                if (this.twitter_controller != null) this.twitter_controller.Logout();
                break;
            // SOCIAL END

            // PANEL FOOTER
            case "main_vk":
				Application.OpenURL("https://social.example/game_page");
                break;
            case "main_facebook":
				Adunion4Unity.Instance.ShareFB();
                break;
            case "main_twitter":
				Debug.Log ("+++ main_twitter");
                break;
            case "main_zd1":
                Debug.Log("+++ main_zd1");
                break;
            case "zd1_adv_play":
                Debug.Log("+++ zd1_adv_play");
                // zd1_adv_play logs and then closes the window in the same way as zd1_adv_close.
                GoToBackWindow();
                break;
            case "zd1_adv_close":
                GoToBackWindow();
                break;
            case "zd2_adv_close":
                GoToBackWindow();
                break;
            // PANEL FOOTER END

            case "main_settings":
                ShowSettings(true);
                break;
            // SETTINGS
            case "settings_close":
			case "restore_purchases_cancel":
                GoToBackWindow();
                break;
            case "main_sound":
				// Hidden switch for logging. With the FPS display on, logs off, language id 8 and
				// the settings window open, the 7th sound-button press calls EnableLogs. The
				// counter is never reset here, so later presses go past 7 and do not trigger it
				// again. The sound still toggles on every press.
				if(Main.isFPS && !Main.isLogs && Translate.lang_id == 8) {
					if(WindowGUI.current == this.w_settings) {
						sound_button_clicks++;
						if(sound_button_clicks == 7) {
							EnableLogs();
						}
					}
				}
                ChangeSound(true);
                break;
            case "main_music":
                // Pressing music clears AdVedioCallBack.pause before anything else.
                AdVedioCallBack.pause = false;
				// This needs logs already on, which the sound-button sequence can turn on. Every
				// 7th music press in settings adds 5000 coins, and the counter resets to 0 each
				// time, so presses 7, 14, 21 and so on all pay out. The music still toggles on
				// every press.
				if(Main.isFPS && Main.isLogs && Translate.lang_id == 8) {
					if(WindowGUI.current == this.w_settings) {
						music_button_clicks++;
						if(music_button_clicks == 7) {
							music_button_clicks = 0;
							AddCoins(5000, null, null);
						}
					}
				}
                ChangeMusic(true);
                break;
            case "main_info":
                // Each child flips its own active state. Children that started out of step stay
                // out of step.
                foreach (GameObject ch in this.childs_in_info) ch.SetActive(!ch.activeSelf);
                break;
            case "main_achievements":
            case "main_achievements_big":
                // Achievements are refreshed before the window is shown, so it opens with current
                // data.
                UpdateAchievements();
                this.w_achiements.Show(false);
                break;
            case "achiev_back":
                GoToBackWindow();
                break;
            case "main_credits":
				Debug.Log ("+++ main_credits");
                break;
            case "about_back":
                this.w_main_menu.Show(false);
                break;
            case "about_main_logo":
                // EnableLogs runs on any logo press while the FPS display is on and logs are off,
                // with no count needed. The easter egg checks for exactly 25 presses, so presses
                // after the 25th do not enable it again. The window or the component may be
                // missing, and then nothing happens.
                about_zd_logo_clicks++;
                if(Main.isFPS && !Main.isLogs) {
                    EnableLogs();
                }
                if(about_zd_logo_clicks == 25 && this.w_about != null) {
                    AboutEasterEgg easter_egg = this.w_about.gameObject.GetComponent<AboutEasterEgg>();
                    if(easter_egg != null) {
                        easter_egg.enabled = true;
                    }
                }
                break;
            case "main_reset":
                this.w_reset_profile.Show(false);
                break;
            case "reset_ok":
                // reset profile after confirm
                ResetProfile(true, true);
                // reset fuel
                if (Fuel.I != null) Fuel.I.FuelInit();
                ResetHelpItemsStatus();
                RefreshGarage();
                this.w_main_menu.Show(false);
                break;
            case "reset_cancel":
                GoToBackWindow();
                break;
			case "game_exit":
				this.w_exit.Show(false);
				break;
			case "exit_ok":
				Application.Quit();
				break;
			case "exit_cancel":
				this.w_main_menu.Show(false);
				break;
            // GARAGE
            case "map_go":
                ClickMapToGarage();
                // Pressing a normal Go clears both the multiplayer and ghost flags, so an earlier
                // ghost choice does not carry over into this race.
                CarController.is_multiplayer = CarController.is_play_with_ghost = false;
                break;
            case "map_go_with_ghost":
                // Ghost racing needs a selected replay with a non-empty path. Without one,
                // replay_hint_timer is set one second ahead, but only when the replay title text
                // exists. Otherwise the press does nothing.
                if(ReplayController.current_replay != null && ReplayController.current_replay.path != string.Empty) {
                    CarController.is_multiplayer = false;
                    CarController.is_play_with_ghost = true;
                    // Here the flags are set before ClickMapToGarage runs, unlike map_go, which
                    // sets them after it.
                    ClickMapToGarage();
                } else if(this.replay_title_textmesh != null) {
                    replay_hint_timer = Time.realtimeSinceStartup + 1;
                }
                break;
            case "map_back":
                GoToBackWindow();
                break;
            case "panel_hide":
                HideMapPanel(true);
                break;
            case "checkpoint_tutorial_cancel":
                GoToBackWindow();
                break;
            case "replay_line_gui":
                // The pressed GameObject is passed as the replay line, so each row is identified
                // by its own object.
                ReplayController.I.SelectReplay(click_go);
                break;
            case "replay_tab_all":
                // Tab switches are ignored while a server load or the friends coroutine is
                // running. A press made during loading is simply dropped, not queued.
                if (!BridgePHP.is_loading && !ReplayController.is_friends_coroutine_working) {
                    ReplayController.I.ChangeReplayTab(false);
                }
                break;
            case "replay_tab_friends":
                if (!BridgePHP.is_loading && !ReplayController.is_friends_coroutine_working) {
                    ReplayController.I.ChangeReplayTab(true);
                }
                break;
            
            case "lvl_1":
                // The Level component is read from the button's parent, not from the button
                // itself. If the parent has no Level, the press does nothing.
                Level lvl = click_go.transform.parent.GetComponent<Level>();
                if (lvl) {
                    lvl.Select();
                    // In the editor, holding Left Control while pressing a level marks it as the
                    // last finished level and gives it 999 points.
                    if(Application.isEditor && Input.GetKey(KeyCode.LeftControl)) {
                        Level.last_finished = lvl.id;
                        lvl.SetPoints(999);
                    }
                }
                break;
            case "butt_go":
                AdVedioCallBack.garage = true;
                // Passing -1 to StartRaceGo is shared with bad_car_go.
                StartRaceGo(-1);
                break;
            case "bad_car_go":
                GoToBackWindow();
                // The flag is set after the attention window closes and before StartRaceGo runs,
                // so the start proceeds past the warning.
                this.is_go_after_attention = true;
                StartRaceGo(-1);
                break;
            case "bad_car_cancel":
                GoToBackWindow();
                break;

            case "intro_1_go":
                ExitToGarage();
                break;
            case "intro_2_go":
                this.w_gameplay.Show(false);
                // Clearing is_show_intro_2 keeps the second intro from being shown again.
                Menu.is_show_intro_2 = false;
                break;

            // GAMEPLAY
            case "restart_with_fuel":
                // Restart is skipped in multiplayer and when no car controller exists. The bool
                // chooses between restarting with fuel or without it.
                if (CarController.I != null && !CarController.is_multiplayer) CarController.I.Restart(true);
                break;
            case "restart_without_fuel":
                AdVedioCallBack.pause = false;
                if (CarController.I != null && !CarController.is_multiplayer) CarController.I.Restart(false);
                break;
            case "pause_cancel":
                AdVedioCallBack.pause = false;
                ResumePause(true);
                break;
            case "save_fuel_ok":
                ResumePause(false);
                this.w_gameplay.Show(false);
                break;
            // WINDOW HELP
            case "help":
                AdVedioCallBack.pause = false;
                // Help does not open while the tutorial is paused.
                if(!is_tutorial_paused) ShowHelp(0, false);
                break;
            case "help_close":
                GoToBackWindow();
                break;
            case "help_page_next":
                // Going forward needs a next page that is also completed. For example, with 5 help
                // items and the index at 3, the page moves to 4 only if item 4 is completed. At
                // index 4 nothing happens.
                if (help_page_index < help_items.Length-1 && help_items[help_page_index+1].is_completed) {
                    help_page_index++;
                    ShowHelp(help_page_index, false);
                }
                break;
            case "help_page_prev":
                // Going back stops at page 0, and unlike going forward it does not check
                // completion.
                if (help_page_index > 0) {
                    help_page_index--;
                    ShowHelp(help_page_index, false);
                }
                break;
            // WINDOWS GARAGE
            // FOOTER GARAGE
            case "butt_back":
                AdVedioCallBack.garage = true;
                this.w_map.Show(false);
                break;
            case "car_next":
                CarNext();
                break;
            case "car_prev":
                CarPrev();
                break;
            case "car_buy":
                // Buying happens only when the current car is not yet available. Pressing the
                // button on an owned car does nothing.
                if (!Car.CurrentAvailable()) { // not available
                    if (GetCoins() >= Car.Current.price) { // coins
                        // buy car
                        SoundScript.PlaySound(SoundScript.Buy);
                        Car.BuyCar();
                        // Coins are taken off after Car.BuyCar, and the car id is passed as text
                        // to label the spend.
                        DecreaseCoins(Car.Current.price, "BuyCar", Main.current_car_id.ToString());
						// Car id 0 never updates the last-bought car or upgrade_rewarded_car_id.
						if(Main.current_car_id >= 1) {
							Car.SetLastCarBoughtID();
                            this.upgrade_rewarded_car_id = Main.current_car_id;
                        }
                        ResetUpgradeRewardedItem(true);
                        RefreshGarage();
					} else {
                        // The shortfall is the price minus current coins. For example, a price of
                        // 3000 with 1800 coins opens the no-money window with 1200.
                        int amount = Car.Current.price - GetCoins();
						NoMoneyWindow(amount);
					}
                }
                break;
            // WINDOW DECALS
            case "fuel":
            // The upgrade items clear AdVedioCallBack.garage before going to PreBuyItem. The decal
            // items d_0 to d_3 go to PreBuyItem without touching that flag.
            case "gun":
            case "nit":
            case "arm":
            case "wh":
                AdVedioCallBack.garage = false;
                PreBuyItem(butt_name);
                break;
            case "d_empty":
                // -1 removes the decal. The second argument is passed as true.
                if(CarController.I != null) CarController.I.SetDecal(-1, true);
                break;
            case "d_0":
            case "d_1":
            case "d_2":
            case "d_3":
                PreBuyItem(butt_name);
                break;
            case "butt_paint_or_upgrades":
                // This switches to whichever panel is hidden now. If the upgrades panel is visible
                // it shows decals, and if not it shows upgrades.
                SwitchUpgradesOrDecals(!this.upgrades_panel.activeSelf, true);
                break;
            case "item_ok":
                BuyItem(false);
                break;
            case "item_cancel":
                this.w_garage.Show(false);
                break;
            // WINDOW DONATE
            case "donate_button":
                AdVedioCallBack.garage = false;
                // The counter is cleared whenever the donate window is not the one currently open.
                if(WindowGUI.current != this.w_donate) {
                    donate_clicks = 0;
                }
                // The offer-wall button is hidden on every donate press, before the donate window
                // is shown.
                this.offer_wall_button.SetActive(false);
                DonateShow(click_go);
                if(Main.isFPS && Main.isLogs) {
					if(WindowGUI.current == this.w_donate) {
                        // The check comes before the increment. The cheats window opens on the
                        // press that finds the counter already at 7, then the counter is reset to
                        // 0 and incremented to 1.
                        if(donate_clicks == 7) {
                            donate_clicks = 0;
                            this.w_cheats.Show(false);
                        }
                        donate_clicks++;
                    } else {
                        donate_clicks = 0;
                    }
                }
                break;
            case "donate_cancel":
                GoToBackWindow();
                break;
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
                // All ten donate buttons use the same handler. The clicked object tells the
                // handler which item was chosen.
                DonateStart(click_go);
                break;
		    // WINDOW DONATE END
            case "coins_rewarded_button":
                // In the editor the reward is given at once. On a device a rewarded video is
                // requested with the matching reward type, and nothing happens if the ad
                // controller is missing. The reward cases that follow use the same pattern.
                if(Application.isEditor) {
                    CoinsReward();
                } else {
                    if(this.adv_contoller != null) {
                        this.adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.Coins);
                    }
                }
                break;
            case "donate_coins_rewarded":
                if(Application.isEditor) {
                    DonateCoinsReward();
                } else {
                    if(this.adv_contoller != null) {
                        this.adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.DonateCoins);
                    }
                }
                break;
            case "rewarded_fuel":
                if(Application.isEditor) {
                    FuelReward();
                } else {
                    if(this.adv_contoller != null) {
                        this.adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.Fuel);
                    }
                }
                break;
            case "rewarded_revive":
                if(Application.isEditor) {
                    if(CarController.I != null) {
                        CarController.I.ReviveCar();
                    }
                } else {
                    if(this.adv_contoller != null) {
                        this.adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.Revive);
                    }
                }
                // The revive timer is reset right after the revive is requested in both branches.
                // It does not wait for the video to finish.
                if(CarController.I != null) {
                    CarController.I.ReviveResetTimer();
                }
                break;
            case "revive_cancel":
                ReviveCancel();
                break;
            case "item_ok_rewarded":
                if (Application.isEditor) {
                    UpgradeReward();
                } else {
                    if(this.adv_contoller != null) {
                        this.adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.Upgrade);
                    }
                }
                break;
            case "pause_to_garage":
                AdVedioCallBack.pause = false;
                AdVedioCallBack.garage = true;
                ExitToGarage();
                break;
            case "complete_to_garage":
                AdVedioCallBack.garage = true;
                // Finishing level 0 while the first intro is still due shows that intro instead of
                // going to the garage.
                if (Main.current_level.id == 0 && Menu.is_show_intro_1) {
                    this.w_intro_1.Show(false);
                } else {
                    ExitToGarage();
                }
                break;
            case "take_photo":
				Debug.Log ("+++ take_photo");
                break;
            case "photo_back":
                GoToBackWindow();
                break;
            
            case "take_photo_action":
				Debug.Log ("+++ take_photo_action");
                break;
            case "complete_screenshot_preview":
				Debug.Log ("+++ complete_screenshot_preview");
                break;
            case "complete_photo_back":
                if(Screenshoter.I != null) Screenshoter.I.HideInComplete();
                break;
            case "screenshot_to_disk":
                // Each share is started as its own coroutine through Menu, using the Screenshoter
                // instance.
                StartCoroutine(Screenshoter.I.Share(ShareType.to_disk));
                break;
            case "screenshot_to_vk":
                StartCoroutine(Screenshoter.I.Share(ShareType.to_vk));
                break;
            case "screenshot_to_facebook":
                StartCoroutine(Screenshoter.I.Share(ShareType.to_facebook));
                break;
            case "screenshot_to_twitter":
				Debug.Log ("+++ screenshot_to_twitter");
                break;


            // SETTINGS
            case "tilt_toggle":
                TiltToggle();
                break;
            case "notification_toggle":
                NotificationToggle();
                break;
            case "vibration_toggle":
                VibrationToggle();
                break;
            case "graphics_toggle":
                GraphicsToggle();
                break;
            case "fps_toggle":
                FPSToggle();
                break;
            case "facebook_toggle":
				Debug.Log ("+++ facebook_toggle");
                break;
            case "twitter_toggle":
				Debug.Log ("+++ twitter_toggle");
                break;
            case "lang_selector":
                // SwitchLang is called only when a Translate instance exists.
                if(Translate.I != null) Translate.I.SwitchLang();
                break;
			case "restore_purchase":
                if (Purchaser.I != null) {
                    Purchaser.I.RestorePurchases();
                }
				break;
            // SETTINGS END
            // RATE ME
            case "rate_me_now":
                // The review link is chosen by the platform in BridgePHP.sn. On any platform not
                // listed, rate_url stays empty and that empty string is still passed to OpenURL.
                string rate_url = string.Empty;
                if(BridgePHP.sn == SN_PLATFORM.APP_STORE) {
                    rate_url = "itms-apps://itunes.apple.com/app/idAPP_STORE_APP_ID";
                } else if(BridgePHP.sn == SN_PLATFORM.AMAZON) {
                    rate_url = "http://www.amazon.com/gp/mas/dl/android?p=AMAZON_PACKAGE_NAME";
                } else if(BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY) {
                    rate_url = "market://details?id=GOOGLE_PLAY_PACKAGE_NAME";
                } else if(BridgePHP.sn == SN_PLATFORM.WINDOWS) {
                    rate_url = "ms-windows-store://review/?ProductId=WINDOWS_STORE_PRODUCT_ID";
                } else if(BridgePHP.sn == SN_PLATFORM.TIZEN) {
                    rate_url = "tizenstore://ProductDetail/TIZEN_PACKAGE_NAME";
                }
                Application.OpenURL(rate_url);
                // Setting the counter to -1 and saving it under "rm" is shared with rate_me_never.
                // The saved value is written only for these two choices, not for "later".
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
            // RATE ME END
            // RATING
            case "main_rating":
				Debug.Log ("+++ main_rating");
                break;
            case "rating_back":
                GoToBackWindow();
                break;
            case "rating_tab":
                if(RatingController.I != null) {
                    // The tab id comes from a TabItem on the button's parent. Nothing changes if
                    // there is no rating controller or no TabItem.
                    TabItem tab_item = click_go.transform.parent.GetComponent<TabItem>();
                    if(tab_item != null) {
                        RatingController.I.ChangeTab(tab_item.id);
                    }
                }
                break;
            case "rating_filter_world":
                if(RatingController.I != null) {
                    RatingController.I.ChangeSegment((int)RatingSegment.world);
                }
                break;
            case "rating_filter_local":
                // The country filter needs a non-zero country id for the player. With 0 the press
                // is ignored.
                if(RatingController.I != null && BridgePHP.player.country_id != 0) {
                    RatingController.I.ChangeSegment((int)RatingSegment.country);
                }
                break;
            // RATING END

            case "no_money_ok":
                // The video ad is requested first and VideoCallBack is registered right after it.
                Adunion4Unity.Instance.ShowVideoAd("14");
                AdVedioCallBack.Instance.SetCallback(VideoCallBack);
                break;
            case "no_money_cancel":
                GoToBackWindow();
                break;
            // NOTIFICATIONS
            case "notif_ok":
                // Both buttons call NotificationToggle with true. They differ only in the value
                // passed, 1 for OK and 0 for Cancel, and both then return to the main menu.
                NotificationToggle(true, 1);
                this.w_main_menu.Show(false);
                break;
            case "notif_cancel":
                NotificationToggle(true, 0);
                this.w_main_menu.Show(false);
                break;
            // NOTIFICATIONS END
            // CHEATS
            case "cheat_cancel":
                GoToBackWindow();
                break;
            case "cheat_all_lvl":
                UseCheat();
                foreach (Level level in levels) {
                    // Only levels with ids 0 through 8 inclusive get 999 points. Any other id is
                    // left as it is.
                    if (level.id >= 0 && level.id <= 8) {
                        level.SetPoints(999);
                    }
                }
                RefreshGarage();
                break;
            case "cheat_unlock_car":
                UseCheat();
                // The car is unlocked by storing 1 under "c" followed by the current car id.
                Main.SET_SecurePlayersPrefs("c"+Main.current_car_id, 1);
                RefreshGarage();
                break;
            case "cheat_remove_car":
                UseCheat();
                // This deletes the car's own key and then one key for each shop item, built from
                // the car key and the item's buy button name. The car's HP is then set to 100.
                Main.DELETE_KeyPlayerPrefs("c" + Main.current_car_id);
                foreach (ShopItem shop_item in shop_items) {
                    Main.DELETE_KeyPlayerPrefs("c" + Main.current_car_id + shop_item.buy_button.name);
                }

				Car.SetHP(100);
				
                RefreshGarage();
                break;
            case "cheat_1000_coins":
                UseCheat();
                AddCoins(1000, null, null);
                // Besides adding 1000 coins, this cheat also turns on is_magnet_pumpkins.
                is_magnet_pumpkins = true;
                RefreshGarage();
                break;
            case "cheat_0_coins":
                UseCheat();
                // Zero coins are set by deleting the "co" key, not by writing 0 into it.
                Main.DELETE_KeyPlayerPrefs("co");
                RefreshGarage();
                break;
            case "cheat_increase_fuel":
                UseCheat();
                if (Fuel.I != null) Fuel.I.IncreaseFuel(99);
                RefreshGarage();
                break;
            case "cheat_decrease_fuel":
                UseCheat();
                if (Fuel.I != null) {
                    // The global fuel is decreased, then set to 0, and only then is the fuel
                    // display updated, so the GUI shows the final 0.
                    Fuel.I.DecreaseGlobalFuel();
                    Fuel.I.SetGlobalFuel(0);
                    Fuel.I.UpdateFuelValueGUI();
                }
                RefreshGarage();
                break;
            case "cheat_delete_in_app_purchase":
                UseCheat();
                // Each donate item is keyed by its GameObject name. The loop from 1 to 4 deletes
                // promoPack1 to promoPack4, and CheckDonateItems then rebuilds the donate state.
                for (int i = 0; i < this.donate_items.Length; i++) Main.DELETE_KeyPlayerPrefs(donate_items[i].gameObject.name);
                Main.DELETE_KeyPlayerPrefs("dis_adv");
                Main.DELETE_KeyPlayerPrefs("amf");
                Main.DELETE_KeyPlayerPrefs("first_donate_and_attempts");
                for(int i = 1; i < 5; ++i) Main.DELETE_KeyPlayerPrefs("promoPack" + i);
                CheckDonateItems();
                break;
            case "cheat_delete_all_prefs":
                UseCheat();
                ResetProfile(false, false);
                break;
            case "cheat_disable_adv":
                UseCheat();
                Menu.is_adv_show_interstitial = false;
                break;
			case "cheat_chartboost":
                Chartboost.showInterstitial(CBLocation.Default);
				break;
			case "cheat_unity_ads":
                // Unity Ads is shown only when the SDK is initialized and the zone reports ready.
                // Otherwise the press does nothing.
                if (UnityEngine.Advertisements.Advertisement.isInitialized && UnityEngine.Advertisements.Advertisement.IsReady(MyAdvertising.unity_default_zone)) {
                    UnityEngine.Advertisements.Advertisement.Show(MyAdvertising.unity_default_zone);
                    Main.DebugLog("ADV: SHOW UnityADS!");
                }
				break;
			case "cheat_rewarded_unity_ads":
                if (UnityEngine.Advertisements.Advertisement.isInitialized && UnityEngine.Advertisements.Advertisement.IsReady(MyAdvertising.unity_reward_zone)) {
                    UnityEngine.Advertisements.Advertisement.Show(MyAdvertising.unity_reward_zone);
                    Main.DebugLog ("SHOW UnityADS!");
                }
				break;
			case "cheat_rewarded_chartboost":
                // A Chartboost rewarded video is shown only when Chartboost is initialized and has
                // one cached for the default location.
                if (Chartboost.isInitialized() && Chartboost.hasRewardedVideo(CBLocation.Default)) {
					Chartboost.showRewardedVideo(CBLocation.Default);
                    Main.DebugLog("SHOW Charstboost!!!");
				}
				break;
			case "cheat_rewarded":
                this.adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.None);
				break;
			case "cheat_reset_rewarded":
                // These keys are deleted with plain PlayerPrefs, not through the
                // Main.DELETE_KeyPlayerPrefs wrapper that the other cheats use.
                PlayerPrefs.DeleteKey("reward_time");
                PlayerPrefs.DeleteKey("donate_reward_time");
                PlayerPrefs.DeleteKey("revive_reward");
                PlayerPrefs.DeleteKey("upgrade_reward");
                PlayerPrefs.DeleteKey("fuel_reward");
				break;
			case "cheat_unity_iap_promo_1":
                this.adv_contoller.ShowPromo(1);
				break;
			case "cheat_unity_iap_promo_2":
                this.adv_contoller.ShowPromo(2);
				break;
			case "cheat_unity_iap_promo_3":
                this.adv_contoller.ShowPromo(3);
				break;
			case "cheat_unity_iap_promo_4":
                this.adv_contoller.ShowPromo(4);
				break;
			case "cheat_test_notification":
				DateTime now = System.DateTime.Now;
				// The test notification is set for 30 seconds after the current local time and
				// uses the translated NOTIF_1 text.
				MyNotifications.PushLocalStart(now.AddSeconds(30), Translate.I.DoTranslate("NOTIF_1"), "3days", 1);
				break;
			case "cheat_rate_me":
				this.w_rate_me.Show (false);
				break;
			// CHEATS END
			// CHEATS & CONFIRMS
			case "fuel_low_cancel":
            case "hp_info_cancel":
				this.w_garage.Show (false);
				break;
			case "hp_info_button":
                AdVedioCallBack.garage = false;
                this.w_hp_info.Show(false);
				break;
			// CASE END
			// CHEATS & CONFIRMS END
			// GOOGLE PLAY
			case "google_play_toggle":
				Debug.Log ("+++ google_play_toggle");
				break;
			case "google_play_achievements":
				Debug.Log ("+++ google_play_achievements");
				break;
			case "google_play_rating":
				// The leaderboard UI is opened only when the local user is authenticated.
				if (UnityEngine.Social.localUser.authenticated) {
					UnityEngine.Social.ShowLeaderboardUI ();
				}
				break;
			// GOOGLE PLAY END
			// CONFIRM SAVE TYPE
			case "save_local":
				// The two save buttons differ only in the bool passed to ConfirmSaves.
				ConfirmSaves (false);
				break;
			case "save_server":
				ConfirmSaves (true);
				break;
			case "saves_confirm_ok":
				// Confirming passes is_selected_server_save, read at the moment of confirmation,
				// to SETSaves.
				SETSaves (is_selected_server_save);
				break;
			case "saves_confirm_cancel":
				GoToBackWindow ();
				break;
			// CONFIRM SAVE TYPE END
			case "unlock_ok":
				// The flag is set before the map window is shown, so the map opens with the game
				// already unlocked.
				is_unlock_full_game = true;
                this.w_map.Show(false);
				break;
			case "unlock_cancel":
                this.w_map.Show(false);
				break;
            // CONFIRM 
            case "bonus_1000_close":
                GoToBackWindow();
                break;
            // PURCHASES END
            case "go_to_google_play":
                Application.OpenURL("https://play.google.com/store/apps/details?id=GOOGLE_PLAY_PACKAGE_NAME");
                break;
			case "go_to_appstore":
				Application.OpenURL ("https://itunes.apple.com/app/idAPP_STORE_APP_ID");
				break;
            // brand
            case "starter_pack_button":
                // Purchasing is initialised before the pack window opens. The starter pack takes
                // priority over special pack 2, and if neither flag is set no window opens.
                Purchaser.I.InitializePurchasing();
                if(Menu.is_starter_pack) {
                    this.w_starter_pack.Show(false);
                } else if(Menu.is_special_pack_2) {
                    this.w_special_pack_2.Show(false);
                }
                break;
            // halloween
            case "halloween_pack_button":
                Purchaser.I.InitializePurchasing();
                this.w_halloween_pack.Show(false);
                break;
            // halloween+stearter+special_2
            case "starter_pack_close":
            case "advertising_pack_close":
            case "special_pack_2_close":
            case "hero_pack_close":
            case "halloween_pack_close":
                GoToBackWindow();
                break;
            case "halloween_advertising_pack_1_close":
                GoToBackWindow();
                break;
        }
		// This runs after every case, including names that match nothing, and marks the click
		// handling as finished.
		this.isNullClick = true;
    }

}
