/*
 * Builds the menu's start-up state, reacts to scene loads, and handles pause, resume and the
 * Escape key for a Unity game whose menu object stays in use across the garage and race scenes.
 * Start reads saved preferences through Main.GET_SecurePlayersPrefs, sets which UI is shown for
 * the platform in BridgePHP.sn, and then loads the garage scene, either at once or after the logo
 * coroutine. SceneLoaded treats build index 1 as the garage and any other index above 0 as a race,
 * and picks the first window to show. Pause and ResumePause share Time.timeScale, is_paused,
 * is_tutorial_paused and last_volume, so they must be called as a pair. Escape walks a fixed order
 * of checks to decide whether to pause, resume, close a window or go back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ChartboostSDK;

public partial class Menu : MonoBehaviour
{	
	void Start () {
        Adunion4Unity.Instance.PrintChild(donate_coins_rewarded.transform);
		// Escape does nothing while isNullClick is false, so it starts out true to let the back
		// key work from the first frame.
		isNullClick = true;

		Main.isTouch = true;
		Main.isJoystick = false;
		// Passing false only reads the stored sound flag and updates the cross icons; it does not
		// toggle anything.
		ChangeSound(false);
		// Logos are skipped in the editor; in both cases Init is what starts loading the garage
		// scene.
		if (is_show_logos && !Application.isEditor) {
			StartCoroutine(ShowCompanyLogos());
		} else {
			Init();
		}
		// The default quality is used only when no GFX value has been saved: HIGH on devices and
		// ULTRA in the editor.
		GFX gfx = GFX.HIGH;
		if (Application.isEditor) {
			gfx = GFX.ULTRA;
		}
		int saved_gfx_quality = Main.GET_SecurePlayersPrefs("GFX", (int)gfx);
		// On PC_STEAM the level currently set in QualitySettings takes priority over the saved
		// value.
		if (BridgePHP.sn == SN_PLATFORM.PC_STEAM) {
			saved_gfx_quality = QualitySettings.GetQualityLevel();
			if (saved_gfx_quality > (int)GFX.ULTRA) { //QualitySettings.GetQualityLevel() can return 3 for Ultra
				saved_gfx_quality = (int)gfx;
			}
		}
		// A value above ULTRA is ignored, so Main.GraphicsQuality keeps whatever it held before.
		if (saved_gfx_quality <= (int)GFX.ULTRA) {
			Main.GraphicsQuality = (GFX)saved_gfx_quality;
		}
		SetGraphicsSettings(false);
		if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.AMAZON) {
			// A default of -1 means the player has never been asked; the first garage load then
			// shows w_notifications instead of the main menu.
			MyNotifications.is_active = Main.GET_SecurePlayersPrefs("is_notifications", -1);
		} else {
			MyNotifications.is_active = 0;
		}
		if (BridgePHP.sn != SN_PLATFORM.GOOGLE_PLAY) {
			replay_tab_friends.SetActive(false);
		}
		if (SystemInfo.supportsVibration) {
			// The stored flag is inverted: 0, which is also the default, means vibration is on.
			TouchSense.is_vibro_enabled = Main.GET_SecurePlayersPrefs("is_vibro_enabled", 0) == 0 ? true : false;
		} else {
			TouchSense.is_vibro_enabled = false;
		}
		if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.AMAZON) {
			CheckForSpecialPacks();
		}
		// The about page gets the vibration block only on GOOGLE_PLAY, and its footer moves down
		// to make room for it.
		AboutTacticeEffects(BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY);
		Main.isTiltWithButtons = Main.GET_SecurePlayersPrefs("isTiltWithButtons", 0) == 1 ? true : false;
		Main.isFPS = Main.GET_SecurePlayersPrefs("isFPS", 0) == 1 ? true : false;
		Main.isLogs = Main.GET_SecurePlayersPrefs("isLogs", 0) == 1 ? true : false;
		if (fps_counter != null) {
			fps_counter.SetActive(Main.isFPS);
		}
		if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.APP_STORE || BridgePHP.sn == SN_PLATFORM.AMAZON) {
			// Setting counter_rate_me to -1 keeps the rate-me check in SceneLoaded false, because
			// that check needs a positive multiple of 10.
			counter_rate_me = -1;
			RewardsInitOnStart();
		} else if (BridgePHP.sn == SN_PLATFORM.TIZEN) {
			counter_rate_me = -1;
		}
		is_cheat_used = Main.GET_SecurePlayersPrefs("cheat", 0) == 1 ? true : false;
		// Records the screen size the layout is first fitted to, just before the camera and screen
		// posers are sized for it.
		last_screen_height = Screen.height;
		last_screen_width = Screen.width;
		ChangeScreenOrthographicSize();
		SetStartScaleForButtons();
		UpdateAchievements();
		UpdateHelpItemsStatus();
		CheckDonateItems();
		// Caches renderers and start scales once, so later code can read them without calling
		// GetComponent again.
		arrow_car_prev_ren = arrow_car_prev.GetComponent<Renderer>();
		arrow_car_next_ren = arrow_car_next.GetComponent<Renderer>();
		map_go_with_ghost_ren = map_go_with_ghost.GetComponent<Renderer>();
		car_buy_renderer = car_buy.GetComponent<Renderer>();
		replay_title_textmesh = replay_title.GetComponent<TextMesh>();
		donate_button_trans = donate_button.transform;
		coins_rewarded_button_start_scale = coins_rewarded_button.localScale;
		complete_hp_block_start_local_scale_x = complete_hp_block.localScale.x;
		// A white colour at 30% alpha, kept for drawing inactive elements.
		inactive_color = Color.white;
		inactive_color.a = 0.3f;
		LoadingCircle(false, false);
		if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.APP_STORE) {
			if (facebook_controller != null) {
				facebook_controller.gameObject.SetActive(true);
			}
			if (twitter_controller != null) {
				twitter_controller.gameObject.SetActive(true);
			}
		}
		if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.APP_STORE 
			|| BridgePHP.sn == SN_PLATFORM.AMAZON || BridgePHP.sn == SN_PLATFORM.WINDOWS || BridgePHP.sn == SN_PLATFORM.TIZEN || BridgePHP.sn == SN_PLATFORM.WEBGL_PORTALS) {
			if (adv_contoller != null) {
				adv_contoller.Init();
			}
		} else {
			if (adv_contoller != null) {
				adv_contoller.enabled = false;
			}
		}
		// These three platforms show the back arrow and the large achievements block instead of
		// main_info; other platforms hide the map buttons when a gamepad is present.
		if (BridgePHP.sn == SN_PLATFORM.PREMIUM_NO_WWW || BridgePHP.sn == SN_PLATFORM.WEBGL_PORTALS || BridgePHP.sn == SN_PLATFORM.PC_STEAM) {
			map_back.SetActive(true);
			map_right_bottom.SetActive(false);
			main_info.SetActive(false);
			main_achievements_big.SetActive(true);
		} else {
			main_info.SetActive(true);
			map_back.SetActive(!IsGamepadAvailable());
			map_right_bottom.SetActive(!IsGamepadAvailable());
			main_achievements_big.SetActive(false);
		}
	}
	
	/// <summary>
	/// Shows or hides the vibration paragraph and moves the footer and end marker by 1.4 units, so
	/// the about page keeps the same spacing either way.
	/// </summary>
	void AboutTacticeEffects (bool is_show) {
		about_vibration.SetActive(is_show);
		Vector3 trans_about_footer_pos = about_footer.localPosition;
		trans_about_footer_pos.y = is_show ? -13.4f : -12f;
		about_footer.localPosition = trans_about_footer_pos;
		Vector3 about_end_point_pos = about_end_point.localPosition;
		about_end_point_pos.y = is_show ? -16f : -14.6f;
		about_end_point.localPosition = about_end_point_pos;
	}
	
	void SetStartScaleForButtons () {
		butt_accel.SetScale();
		butt_fire.SetScale();
		butt_nitro.SetScale();
		butt_pause.SetScale();
		butt_tilt_left.SetScale();
		butt_tilt_right.SetScale();
	}
	
	/// <summary>
	/// With is_change true, flips the sound flag, saves it (0 for on, 1 for off) and starts or
	/// stops the car engine audio; the engine is not restarted in the garage. With false, it only
	/// loads the saved flag. The cross icons are updated in both cases.
	/// </summary>
	void ChangeSound(bool is_change) {
		if (is_change) {
			Main.isSound = !Main.isSound;
			if (Main.isSound) {
				Main.SET_SecurePlayersPrefs("isSound", 0); //0 - on, not 0 - off
			} else {
				Main.SET_SecurePlayersPrefs("isSound", 1); //1 - off
			}
			if (CarController.I != null && CarController.I.myaudio != null) {
				if (Main.isSound) {
					if (!is_garage) {
						CarController.I.myaudio.Play();
					}
				} else {
					CarController.I.myaudio.Stop();
				}
			}
		} else { //on load status
			Main.isSound = Main.GET_SecurePlayersPrefs("isSound", 0) == 0 ? true : false; //0 - on, not 0 - off
		}
		cross_sound.SetActive(!Main.isSound);
		pause_cross_sound.SetActive(!Main.isSound);
	}
	
	public static void LoadMusicPrefs () {
		Main.isMusic = Main.GET_SecurePlayersPrefs("isMusic", 0) == 0 ? true : false; //0 - on, not 0 - off
	}
	
	/// <summary>
	/// Mirrors ChangeSound for music: in the garage it resumes menu music, and in a race it resumes
	/// race music only when the game is not paused. Turning music off stops both tracks.
	/// </summary>
	void ChangeMusic (bool is_change) {
		if (is_change) {
			Main.isMusic = !Main.isMusic;
			if (Main.isMusic) {
				Main.SET_SecurePlayersPrefs("isMusic", 0); //0 - on, not 0 - off
			} else {
				Main.SET_SecurePlayersPrefs("isMusic", 1); //1 - off
			}
			if (Main.isMusic) {
				if (is_garage && !SoundScript.MenuMusic.isPlaying) {
					SoundScript.PlayMusic(SoundScript.MenuMusic, true);
				} else if (!is_garage && !is_paused && !SoundScript.RaceMusic.isPlaying) {
					SoundScript.PlayMusic(SoundScript.RaceMusic);
				}
			} else {
				SoundScript.MenuMusic.Stop();
				SoundScript.RaceMusic.Stop();
			}
		} else { //on load status
			LoadMusicPrefs();
		}
		cross_music.SetActive(!Main.isMusic);
		pause_cross_music.SetActive(!Main.isMusic);
	}
	
	IEnumerator ShowCompanyLogos () {
		w_logos.Show();
		// WaitForSeconds uses scaled time, so this wait would not finish while Time.timeScale is
		// 0.
		yield return new WaitForSeconds(show_logos_time);
		Init();
	}
	
	void Init () {
		Main.LoadLevel("garage");
	}

	/// <summary>
	/// The signature matches SceneManager.sceneLoaded. Build index 0 is ignored, index 1 is the
	/// garage, and any other index is a race.
	/// </summary>
	void SceneLoaded (Scene scene, LoadSceneMode mode) {
		// Input blocking is lifted first, so even the ignored index-0 load ends the loading block.
		Main.isBlockInputThenLoadingLevel = false;
		if (scene.buildIndex == 0) {
			return;
		}
		is_garage = scene.buildIndex == 1;
		Main.DebugLog("SceneLoaded: " + scene.buildIndex + " (" + scene.name + "), is_garage: " + is_garage);
		is_tutorial_paused = false;
		bool is_first_showed_window_another_than_main_menu = false;
		// Resumes a pause left over from the previous scene; with false it does not navigate to
		// any window.
		ResumePause(false); //restore on loaded
		if (scene.buildIndex == 1) {
			bool is_play_main_menu_music = true;
			if (Fuel.I != null && !Fuel.I.enabled) {
				Fuel.I.enabled = true;
			}
			// Entering the garage after the first time, with the main menu closed, means the
			// player came back from a race or the level select. Map levels, multiplayer and level
			// 0 return to the map or the main menu; other levels return to the garage shop.
			if (!is_first_load_garage && !w_main_menu.gameObject.activeSelf) { //not first window show, not main window showed - so is window select window or gameplay
				if (is_load_map || CarController.is_multiplayer || (Main.current_level != null && Main.current_level.id == 0)) {
					// With a gamepad the selected level is kept and only its click count is reset,
					// so the cursor stays on it; without one, the selection is cleared when
					// returning from the map.
					if (IsGamepadAvailable()) {
						Main.current_level_clicks = 0;
					} else {
						if (is_load_map) {
							Main.current_level = null;
						}
					}
					if (CarController.is_multiplayer) {
						Main.current_level = null;
						w_main_menu.Show(false); //simple back to main window
					} else {
						w_map.Show(false);
					}
					RefreshGarage();
				} else { 
					w_garage.Show(false);
				}
				CarController.is_play_with_ghost = CarController.is_multiplayer = false;
				w_gameplay.Hide();
				w_complete.Hide();
				// On GOOGLE_PLAY, at most one promo is shown per return, tried in order 1, 2, 3,
				// 4, and none is tried while a pack popup is waiting to open.
				if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.APP_STORE 
					|| BridgePHP.sn == SN_PLATFORM.AMAZON || BridgePHP.sn == SN_PLATFORM.WINDOWS || BridgePHP.sn == SN_PLATFORM.TIZEN || BridgePHP.sn == SN_PLATFORM.WEBGL_PORTALS) {
					bool is_promo_showed = false;
					if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY && adv_contoller != null && !is_starter_pack_show_popup && !is_special_pack_2_show_popup && !is_halloween_pack_show_popup) {
						if (is_adv_show_interstitial && Fuel.I != null && !Fuel.is_unlimit && Fuel.GetGlobalFuel() <= 0) {
							is_promo_showed = adv_contoller.ShowPromo(1, false);
						}
						// The stored counter counts returns to the garage. For example, 0 becomes
						// 1 and 1 becomes 2, and each is saved. At 2 the next value is 3, promo 2
						// is tried, and 3 is saved only if the promo was shown, so a failed
						// attempt repeats on the next return. Once 3 is saved, nothing happens
						// again.
						if (!is_adv_show_interstitial && !is_promo_showed && Main.HAS_KeyPlayersPrefs("first_donate_and_attempts")) {
							int count_attempts = Main.GET_SecurePlayersPrefs("first_donate_and_attempts", 0) + 1;
							if (count_attempts <= 3) {
								if (count_attempts == 3) {
									bool first_donate_shown = adv_contoller.ShowPromo(2, false);
									is_promo_showed = first_donate_shown;
									if (first_donate_shown) {
										Main.SET_SecurePlayersPrefs("first_donate_and_attempts", count_attempts);
									}
								} else { //1 or 2 attempt
									Main.SET_SecurePlayersPrefs("first_donate_and_attempts", count_attempts);
									Main.DebugLog("Increment first_donate_and_attempts: " + count_attempts);
								}
							}
						}
						if (is_adv_show_interstitial && !is_promo_showed && is_promo_pack3_show) {
							bool promo_shown = adv_contoller.ShowPromo(3, false);
							if (promo_shown) {
								is_promo_pack3_show = false;
								is_promo_showed = true;
							}
						}
						if (is_promo_pack4_show && !is_promo_showed) {
							bool promo_shown = adv_contoller.ShowPromo(4, false);
							if (promo_shown) {
								is_promo_pack4_show = false;
								is_promo_showed = true;
							}
						}
					}
					// A shown promo replaces the rate-me window and the ad, and the upgrades panel
					// is set up without the slide animation.
					if (is_promo_showed) {
						is_first_showed_window_another_than_main_menu = true;
						SwitchUpgradesOrDecals(true, false);
					} else {
						// The rate-me window appears at most once per session, when
						// counter_rate_me is 10, 20 and so on.
						if (!is_already_show_rate_me && counter_rate_me > 0 && counter_rate_me % 10 == 0) {
							is_already_show_rate_me = true;
							w_rate_me.Show(false);
						}
						if (adv_contoller != null && !IsNeedShowGarageTutorial()) {
							adv_contoller.ShowAdv();
						}
					}
					// Only one pack popup opens per return, in the order starter, special pack 2,
					// halloween. Purchasing is initialised before the popup and its flag is
					// cleared afterwards.
					if (is_starter_pack_show_popup) {
						Purchaser.I.InitializePurchasing();
						w_starter_pack.Show(false);
						is_starter_pack_show_popup = false;
					} else if (is_special_pack_2_show_popup) {
						Purchaser.I.InitializePurchasing();
						w_special_pack_2.Show(false);
						is_special_pack_2_show_popup = false;
					} else if (is_halloween_pack_show_popup) {
						Purchaser.I.InitializePurchasing();
						w_halloween_pack.Show(false);
						is_halloween_pack_show_popup = false;
					}
				}
			} else {
				// The first garage load decides the opening window: the notifications question if
				// it has never been answered, a login loader on the WEBGL_VK or WEBGL_KONG
				// platforms when session data is missing, a one-time 1000-coin bonus on IFREE, and
				// the main menu otherwise.
				if (is_first_load_garage) {
					// Below ULTRA quality the menu camera stops clearing the screen.
					if (Main.GraphicsQuality < GFX.ULTRA) {
						cam_menu.clearFlags = CameraClearFlags.Nothing;
					}
					ChangeMusic(false);
					if (MyNotifications.is_active == -1) {
						// Menu music is held back while the notification or login windows are
						// open.
						is_play_main_menu_music = false;
						w_notifications.Show(false);
					} else {
						if ((BridgePHP.sn == SN_PLATFORM.WEBGL_VK || BridgePHP.sn == SN_PLATFORM.WEBGL_KONG) && (string.IsNullOrEmpty(BridgePHP.sid) || string.IsNullOrEmpty(BridgePHP.auth_key))) {
							is_play_main_menu_music = false;
							w_loader_login.Show(false);
						} else if (BridgePHP.sn == SN_PLATFORM.IFREE && !Main.HAS_KeyPlayersPrefs("co") && GetCoins() == 0) {
							Main.SET_SecurePlayersPrefs("co", 1000);
							w_bonus_1000.Show(false);
							Main.DebugLog("Bonus - 1000 Coins.");
						} else {
							w_main_menu.Show(false);
						}
					}
					is_first_load_garage = false;
				}
				RespawnCar(); //respawn after a game or first show main window
			}
			if (is_play_main_menu_music && Main.isMusic && is_garage && !SoundScript.MenuMusic.isPlaying) {
				SoundScript.PlayMusic(SoundScript.MenuMusic, true);
			}
			if (!is_first_showed_window_another_than_main_menu) {
				SwitchUpgradesOrDecals(true, true);
			}
		} else {
			// For a race scene, the car is respawned and the gameplay HUD replaces the garage
			// window.
			Main.I.CheckDeadMoroz();
			RespawnCar();
			w_garage.Hide();
			w_gameplay.Show(false);
		}
	}
	
	void OnApplicationPause (bool pauseStatus) {
		// When pauseStatus is false the app has come back to the foreground: fuel is checked for
		// refresh and pending notifications are cleared if they are enabled. When it is true, any
		// haptic effect is stopped and the race is paused.
		if (!pauseStatus) { //onEnter
			if (Fuel.I != null && !Fuel.is_unlimit) {
				Fuel.I.CheckFuelForRefresh();
			}
			// Hides the completion screenshot if it was open when the app went to the background.
			if (WindowGUI.current == w_complete && Screenshoter.I != null && complete_main_block.activeSelf && Screenshoter.I.complete_screenshot_renderer.gameObject.activeSelf) {
				Screenshoter.I.complete_screenshot_renderer.gameObject.SetActive(false);
			}
			if (MyNotifications.is_active == 1) { //notifications are active
				MyNotifications.ClearAll(false);
			}
		} else { //onExit
			if (!Application.isEditor && !TouchSense.is_vibro_init_failed && TouchSense.is_vibro_enabled) {
				TouchSense.instance.stopPlayingBuiltinEffect();
			}
			OnPause();
		}
	}

	void OnApplicationFocus(bool focusStatus) {
		if (!focusStatus) {
			OnPause();
		}
	}

	/// <summary>
	/// Pauses only during a live race that is not already paused, not over, and not showing the
	/// save-fuel window. The timeScale check avoids pausing a second time over a pause that has no
	/// window.
	/// </summary>
	void OnPause() {
		if (!is_garage && !is_paused && !CarController.is_gameover && !w_save_fuel.gameObject.activeSelf && Time.timeScale > 0f) {
			Pause(true);
		}
	}
	
	/// <summary>
	/// Prefers the child window over the main one, and that window's own back_window over the
	/// global last_window. Returns false when neither exists, so callers can fall back to the exit
	/// dialog.
	/// </summary>
	public bool GoToBackWindow () {
		WindowGUI cur_w_gui = WindowGUI.current;
		if (WindowGUI.current_child != null) {
			cur_w_gui = WindowGUI.current_child;
		}
		if (cur_w_gui != null) {
			if (cur_w_gui.back_window != null || WindowGUI.last_window != null) {
				if (cur_w_gui.back_window != null) {
					cur_w_gui.back_window.Show(false);
				} else {
					WindowGUI.last_window.Show(false);
				}
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Back-key handler. It does nothing while an ad impression is visible, on the second
	/// multiplayer screen, while a level is loading, while the block background is shown, or while
	/// isNullClick is false.
	/// </summary>
	public void Escape () {
		if (Chartboost.isInitialized() && Chartboost.isImpressionVisible()) {
        	return;
        }
		if (CarController.is_multiplayer && WindowGUI.current == w_multiplayer && multiplayer_screen_2.activeSelf) {
			return;
		}
		if (Main.isBlockInputThenLoadingLevel || block_screen_bg.activeSelf || !isNullClick) {
			return;
		}
		// In a race the first matching case wins: pause, resume from the pause window, close the
		// save-fuel window, cancel revive, close the screenshot, leave the completion or intro
		// screen, and finally go back a window unless the game is over.
		if (!is_garage) { //is gameplay
			//1. pause
			if (!is_paused && !CarController.is_gameover && !w_save_fuel.gameObject.activeSelf) {
				Pause(true);
			//2.1. unpause + link to window garage
			} else if (is_paused && w_pause.gameObject.activeSelf) {
				AdVedioCallBack.pause = false;
				ResumePause(true);
			//2.2. unpause + remove save fuel check box
			} else if (w_save_fuel.gameObject.activeSelf) {
				ResumePause(false);
				w_gameplay.Show(false);
			//2.3. cancel revive window - disable revive and show gameover window simple
			} else if (w_revive.gameObject.activeSelf) {
				ReviveCancel();
			//3.1. hide screeshoter image on exit
			} else if (complete_screenshot_block.activeInHierarchy) {
				if (Screenshoter.I != null) {
					Screenshoter.I.HideInComplete();
				}
			//3.2. exit to garage on window complete (and after showing intro, only on first showing window complete after intro)
			} else if (complete_main_block.activeInHierarchy || w_intro_1.gameObject.activeInHierarchy) {
				ExitToGarage();
			//3.3. lose - so no need exit to garage by escape button
			} else if (!CarController.is_gameover) {
				GoToBackWindow();
			}
		} else { //is garage
			//1. close save screen window
			if (Time.time > butt_go_last_time_clicked && !w_saves.gameObject.activeSelf) {
				//2. main menu
				if (WindowGUI.current == w_map && Main.current_level != null && WindowGUI.current_child != w_unlock_full_game) {
					// On the map with a level selected, one press closes the level panel. With a
					// gamepad this needs at least two clicks on the level; otherwise the key goes
					// back a window, or opens the exit dialog from the main menu.
					if (!IsGamepadAvailable() || (IsGamepadAvailable() && Main.current_level_clicks >= 2)) { //simple escape from map window
						HideMapPanel(true);
					} else {
						if (!GoToBackWindow() && w_main_menu.gameObject.activeSelf) {
							w_exit.Show(false);
						}
					}
				} else { //3. exit or go to back window
					if (!GoToBackWindow() && w_main_menu.gameObject.activeSelf) {
						w_exit.Show(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Freezes the game without the pause window, shows the save-fuel window and reports the used
	/// fuel percentage to analytics.
	/// </summary>
	public void ShowSaveFuelWindow (int fuel_used_perc) {
		Pause(false);
		w_save_fuel.Show();
		Main.AnalyticsShowSaveFuelWindow(fuel_used_perc);
	}
	
	/// <summary>
	/// Does nothing once the game is over. A tutorial pause, where is_tutorial is true, pauses the
	/// nitro sounds but keeps the listener volume and race music; a normal pause mutes all audio.
	/// Both set Time.timeScale to 0.
	/// </summary>
	void Pause(bool show_window_pause, bool is_tutorial = false) {
		if (!CarController.is_gameover) {
			if (!Application.isEditor && !TouchSense.is_vibro_init_failed && TouchSense.is_vibro_enabled) {
				TouchSense.instance.stopPlayingBuiltinEffect();
			}
			if (is_tutorial) {
				SoundScript.Nitro1.Pause();
				SoundScript.Nitro2.Pause();
			}
			if (Main.isSound && CarController.I != null && CarController.I.myaudio.isPlaying) {
				CarController.I.myaudio.Pause();
			}
			// last_volume is what ResumePause restores, so it is stored before the volume is set
			// to 0.
			last_volume = AudioListener.volume;
			if (!is_tutorial) {
				AudioListener.volume = 0f;
			}
			Time.timeScale = 0;
			if (!is_tutorial && Main.isMusic && !is_garage && SoundScript.RaceMusic.isPlaying) {
				SoundScript.RaceMusic.Pause();
			}
			// If the auto tutorial's help window is open over the HUD, the pause is marked as a
			// tutorial pause so that resuming reopens the help page instead of going back a
			// window.
			if (auto_tutorial_index < help_items.Length && auto_tutorial_index >= 0 && w_gameplay.gameObject.activeSelf && w_help.gameObject.activeSelf) {
				is_tutorial_paused = true;
				w_gameplay.Hide();
			} else {
				is_tutorial_paused = false;
			}
			if (CarController.I != null) {
				CarController.I.ClearHints();
			}
			// Only a pause that shows the window sets is_paused and shows the pause window and the
			// ad banner, so the save-fuel and tutorial pauses leave is_paused false.
			if (show_window_pause) {
	            Adunion4Unity.Instance.SetPause();
	            is_paused = true;
				w_pause.Show();
				adv_contoller.AdMobShow();
			}
		}
	}
	
	/// <summary>
	/// Acts only while time is frozen, which makes a second call harmless. It restores time and
	/// volume, then restarts engine audio, and race music only after the race has started.
	/// </summary>
	public void ResumePause(bool is_go_back_screen) {
		if (Time.timeScale < 1f) {
			is_paused = false;
			Time.timeScale = 1;
			AudioListener.volume = last_volume;
			if (Main.isSound && CarController.I != null && !CarController.I.myaudio.isPlaying) {
				CarController.I.myaudio.Play();
			}		
			if (Main.isMusic && !is_garage && !SoundScript.RaceMusic.isPlaying && CarController.is_started) {
				SoundScript.PlayMusic(SoundScript.RaceMusic, false);
			}
			// With is_go_back_screen true, a tutorial pause reopens the current auto tutorial
			// page; otherwise the banner is hidden and the previous window is restored.
			if (is_go_back_screen && !is_garage) {
				if (is_tutorial_paused) {
					is_tutorial_paused = false;
					is_paused = false;
					w_gameplay.Show(false);
					ShowHelp(auto_tutorial_index, true);
				} else {
					adv_contoller.AdMobHide();
					GoToBackWindow();
				}
			}
		}
	}
	
	/// <summary>
	/// Toggles full screen; when the result reads windowed, it requests full screen at the
	/// display's current resolution.
	/// </summary>
	void FullScreen () {
		Screen.fullScreen = !Screen.fullScreen;
		if (!Screen.fullScreen) {
			Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
		}
	}

	/// <summary>
	/// Re-applies every screen poser and scaler, then records the screen size the layout now
	/// matches.
	/// </summary>
	void ChangePosers () {
		foreach (ScreenPoser scrPoser in screen_posers_list) {
			if (scrPoser != null && scrPoser.gameObject != null) {
				scrPoser.updatePosition();
			}
		}
		foreach (ScreenScaler scrSc in screen_scalers_list) {
			scrSc.updateScale();
		}
		last_screen_height = Screen.height;
		last_screen_width = Screen.width;
	}
	
	/// <summary>
	/// Picks the menu camera size, garage field of view and race camera distances from
	/// Main.aspect_ratio bands. For example, 1.333 falls in the second band (size 6.2, FOV 60), 1.6
	/// in the fourth, 1.78 in the fifth, and anything from 1.8 up in the last.
	/// </summary>
	void ChangeScreenOrthographicSize () {
		Main.UpdateAspectRatio ();
		if (Main.aspect_ratio <= 1.26f) {
			cam_menu.orthographicSize = 6.4f;
			CameraGarage.field_of_view = 63;
			CarController.min_dist = 7f;
			CarController.max_dist = 13f;
			CarController.camera_z_pos = 1f;
		} else if (Main.aspect_ratio <= 1.34f) {
			cam_menu.orthographicSize = 6.2f;
			CameraGarage.field_of_view = 60;
			CarController.min_dist = 7f;
			CarController.max_dist = 12.5f;
			CarController.camera_z_pos = 0.8f;
		} else if (Main.aspect_ratio <= 1.51f) {
			cam_menu.orthographicSize = 6f;
			CameraGarage.field_of_view = 58;
			CarController.min_dist = 5f;
			CarController.max_dist = 11f;
			CarController.camera_z_pos = 0.4f;
		} else if (Main.aspect_ratio < 1.61f) {
			cam_menu.orthographicSize = 5.3f;
			CameraGarage.field_of_view = 59;
			CarController.min_dist = 5f;
			CarController.max_dist = 10.5f;
			CarController.camera_z_pos = 0.3f;
		} else if (Main.aspect_ratio < 1.8f) {
			cam_menu.orthographicSize = 5f;
			CameraGarage.field_of_view = 55;
			CarController.min_dist = 5f;
			CarController.max_dist = 10.5f;
			CarController.camera_z_pos = 0f;
		} else {
			cam_menu.orthographicSize = 4.8f;
			CameraGarage.field_of_view = 55;
			CarController.min_dist = 4.5f;
			CarController.max_dist = 10f;
			CarController.camera_z_pos = -0.7f;
		}
		// Posers and map borders depend on the new orthographic size, so they are updated after it
		// is set.
		ChangePosers();
		MapController.GetCameraBorder();
	}

	/// <summary>
	/// True only when the first car (id 0) is available, none of its non-decal items has a level
	/// above 0, and at least one of them is affordable. Finding any upgraded item sets the
	/// completed flag, so later calls return false at once.
	/// </summary>
	public bool IsNeedShowGarageTutorial () { //only for first car in garage
		if (is_garage_tutorial_already_completed) {
			Main.DebugLog("is_garage_tutorial_already_completed");
			return false;
		}
		bool is_finish = true;
		bool is_show_tutorial_hint = false;
		if (Car.CurrentAvailable() && Main.current_car_id == 0) {
			foreach (ShopItem item in shop_items) {
				if (!item.is_decal) {
					int curr_lvl = item.CurrentLvl();
					if (curr_lvl > 0) {
						is_finish = false;
						is_garage_tutorial_already_completed = true;
						break;
					} else {
						if (GetCoins() >= item.PriceFinal(curr_lvl)) {
							is_show_tutorial_hint = true;
						}
					}
				}
			}
		}
		return is_finish && is_show_tutorial_hint;
	}
	
	/// <summary>
	/// Marks every affordable level-0 non-decal item, shows the upgrades panel with its slide,
	/// blocks the garage background and opens the tutorial window.
	/// </summary>
	public void ShowGarageTutorial () {
		foreach (ShopItem item in shop_items) {
			if (!item.is_decal) {
				int curr_lvl = item.CurrentLvl();
				if (curr_lvl == 0 && GetCoins() >= item.PriceFinal(curr_lvl)) {
					item.SetActiveByPosition(true);
				}
			}
		}
		SwitchUpgradesOrDecals(true, true);
		GarageBlockBG(true);
		w_garage_tutorial.Show(true);
	}

	public void GarageBlockBG (bool is_active) {
		garage_block_bg.SetActive(is_active);
	}
}
