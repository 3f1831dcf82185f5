/*
 * Gives a pressed GUI element brief shrink feedback, then runs the menu action tied to the
 * button's name. The element shrinks for a tenth of a second of real time and is then restored.
 * The colour of the previously highlighted GUI is reset, and one switch case runs for the name;
 * names with no case do nothing. Windows open through Show(false) on window objects or close
 * through GoToBackWindow. Rewarded actions grant their reward at once in the editor and request a
 * rewarded video elsewhere. isNullClick is false from the start of the coroutine until the chosen
 * case has finished.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

public partial class Menu : MonoBehaviour
{
	/// <summary>
	/// Runs as a coroutine. click_go is read before anything else, so it must be a live object, and
	/// for some cases its parent must carry a Level or TabItem component.
	/// </summary>
	private IEnumerator ShowClickAnimation(GameObject click_go, string butt_name)
	{
		// Cleared at the start and set again at the end, so for the whole animation and action,
		// isNullClick shows that a click is being handled.
		this.isNullClick = false;
		// Keeps the exact original scale so the restore puts it back as it was. Dividing by 0.97
		// afterwards could drift after many clicks.
		Vector3 local_scale = click_go.transform.localScale;
		// Only x and y shrink by 3%, so a scale of (1, 1, 1) becomes (0.97, 0.97, 1) for the
		// duration.
		click_go.transform.localScale = new Vector3(click_go.transform.localScale.x * 0.97f, click_go.transform.localScale.y * 0.97f, click_go.transform.localScale.z);
		// realtimeSinceStartup is not affected by Time.timeScale, so the animation still ends when
		// game time is scaled to zero.
		float timer_anim = Time.realtimeSinceStartup + 0.1f;
		while (Time.realtimeSinceStartup < timer_anim)
		{
			// Yielding 0 waits one frame per loop until the 0.1 second deadline passes.
			yield return 0;
		}
		click_go.transform.localScale = local_scale;
		// The Unity object check treats a destroyed GUI as false, so only a live one gets its
		// saved colour back.
		if (this.last_gui)
		{
			this.last_gui.material.color = this.color_last;
		}
		// Cleared so the saved colour is applied only once per highlight.
		this.last_gui = null;
		switch (butt_name)
		{
			case "main_play":
				this.w_map.Show(false);
				// The static is_init guard makes sure notifications are set up only once, on the
				// first play press that finds them uninitialised.
				if (!MyNotifications.is_init)
				{
					MyNotifications.Init();
				}
				break;
			case "login_facebook":
				if (this.facebook_controller != null)
				{
					this.facebook_controller.gameObject.SetActive(true);
				}
				break;
			case "facebook_friends":
				if (this.facebook_controller != null)
				{
					this.facebook_controller.GetFriends();
				}
				break;
			case "facebook_exit":
				if (this.facebook_controller != null)
				{
					this.facebook_controller.Logout();
				}
				break;
			case "replay_facebook_login":
				if (this.facebook_controller != null)
				{
					this.facebook_controller.GetFriends();
				}
				break;
			case "twitter_init":
				if (this.twitter_controller != null)
				{
					this.twitter_controller.gameObject.SetActive(true);
				}
				break;
			case "twitter_login":
				if (this.twitter_controller != null)
				{
					this.twitter_controller.Login();
				}
				break;
			case "twitter_logout":
				if (this.twitter_controller != null)
				{
					this.twitter_controller.Logout();
				}
				break;
			case "main_vk":
				Application.OpenURL("https://vk.com/example_community");
				break;
			case "main_facebook":
				Adunion4Unity.Instance.ShareFB();
				break;
			case "main_twitter":
				Debug.Log("+++ main_twitter");
				break;
			case "main_zd1":
				Debug.Log("+++ main_zd1");
				break;
			case "zd1_adv_play":
				Debug.Log("+++ zd1_adv_play");
				this.GoToBackWindow();
				break;
			case "zd1_adv_close":
			case "zd2_adv_close":
				this.GoToBackWindow();
				break;
			case "main_settings":
				this.ShowSettings(true);
				break;
			case "settings_close":
			case "restore_purchases_cancel":
				this.GoToBackWindow();
				break;
			case "main_sound":
				// Sound presses are counted only while all these flags hold and the settings
				// window is current. The count is never reset in this method, so EnableLogs runs
				// only when it reaches exactly 7.
				if (Main.isFPS && !Main.isLogs && Translate.lang_id == 8 && WindowGUI.current == this.w_settings)
				{
					this.sound_button_clicks++;
					if (this.sound_button_clicks == 7)
					{
						this.EnableLogs();
					}
				}
				// The sound change happens on every press, whether or not the counter ran.
				this.ChangeSound(true);
				break;
			case "main_music":
				AdVedioCallBack.pause = false;
				// Unlike the sound case, this counter needs Main.isLogs to be true. It resets on
				// reaching 7, so every seventh qualifying press adds 5000 coins: presses one to
				// six raise it to 6, and the seventh hits 7, returns it to 0 and adds the coins.
				if (Main.isFPS && Main.isLogs && Translate.lang_id == 8 && WindowGUI.current == this.w_settings)
				{
					this.music_button_clicks++;
					if (this.music_button_clicks == 7)
					{
						this.music_button_clicks = 0;
						this.AddCoins(5000, null, null);
					}
				}
				this.ChangeMusic(true);
				break;
			case "main_info":
				// Flips each child's active state, so one press shows the info children and the
				// next press hides them.
				foreach (GameObject child in this.childs_in_info)
				{
					child.SetActive(!child.activeSelf);
				}
				break;
			case "main_achievements":
			case "main_achievements_big":
				this.UpdateAchievements();
				this.w_achiements.Show(false);
				break;
			case "achiev_back":
				this.GoToBackWindow();
				break;
			case "main_credits":
				Debug.Log("+++ main_credits");
				break;
			case "about_back":
				this.w_main_menu.Show(false);
				break;
			case "about_main_logo":
				// Every press is counted, and logs may be enabled on any press. The easter egg
				// component is enabled only on exactly the 25th press, and later presses pass 25
				// without enabling it again.
				this.about_zd_logo_clicks++;
				if (Main.isFPS && !Main.isLogs)
				{
					this.EnableLogs();
				}
				if (this.about_zd_logo_clicks == 25 && this.w_about != null)
				{
					AboutEasterEgg easter_egg = this.w_about.gameObject.GetComponent<AboutEasterEgg>();
					if (easter_egg != null)
					{
						easter_egg.enabled = true;
					}
				}
				break;
			case "main_reset":
				this.w_reset_profile.Show(false);
				break;
			case "reset_ok":
				// The profile is reset first, then fuel and help items are reinitialised, and the
				// garage is refreshed after that so it shows the cleared data before returning to
				// the main menu.
				this.ResetProfile(true, true);
				if (Fuel.I != null)
				{
					Fuel.I.FuelInit();
				}
				this.ResetHelpItemsStatus();
				this.RefreshGarage();
				this.w_main_menu.Show(false);
				break;
			case "reset_cancel":
				this.GoToBackWindow();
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
			case "map_go":
				this.ClickMapToGarage();
				// Here the race-mode flags are set after ClickMapToGarage, whereas the ghost case
				// below sets them before calling it.
				CarController.is_multiplayer = false;
				CarController.is_play_with_ghost = false;
				break;
			case "map_go_with_ghost":
				// A ghost race needs a current replay with a non-empty path. Without one, and when
				// the title text exists, replay_hint_timer is set one second ahead in real time
				// instead of starting the race.
				if (ReplayController.current_replay != null && ReplayController.current_replay.path != string.Empty)
				{
					CarController.is_multiplayer = false;
					CarController.is_play_with_ghost = true;
					this.ClickMapToGarage();
				}
				else if (this.replay_title_textmesh != null)
				{
					this.replay_hint_timer = Time.realtimeSinceStartup + 1f;
				}
				break;
			case "map_back":
				this.GoToBackWindow();
				break;
			case "panel_hide":
				this.HideMapPanel(true);
				break;
			case "checkpoint_tutorial_cancel":
				this.GoToBackWindow();
				break;
			case "replay_line_gui":
				ReplayController.I.SelectReplay(click_go);
				break;
			case "replay_tab_all":
				// Tab switching is ignored while a server load or the friends coroutine is
				// running, so both tabs wait for those to finish.
				if (BridgePHP.is_loading || ReplayController.is_friends_coroutine_working)
				{
					break;
				}
				ReplayController.I.ChangeReplayTab(false);
				break;
			case "replay_tab_friends":
				if (BridgePHP.is_loading || ReplayController.is_friends_coroutine_working)
				{
					break;
				}
				ReplayController.I.ChangeReplayTab(true);
				break;
			case "lvl_1":
			{
				// The Level component sits on the button's parent. In the editor, holding Left
				// Shift also marks that level as last finished with 999 points.
				Level level = click_go.transform.parent.GetComponent<Level>();
				if (level)
				{
					level.Select();
					if (Application.isEditor && Input.GetKey(KeyCode.LeftShift))
					{
						Level.last_finished = level.id;
						level.SetPoints(999);
					}
				}
				break;
			}
			case "butt_go":
				AdVedioCallBack.garage = true;
				this.StartRaceGo(-1);
				break;
			case "bad_car_go":
				this.GoToBackWindow();
				// The flag is set after the back navigation and before StartRaceGo, so the race
				// start sees it.
				this.is_go_after_attention = true;
				this.StartRaceGo(-1);
				break;
			case "bad_car_cancel":
				this.GoToBackWindow();
				break;
			case "intro_1_go":
				this.ExitToGarage();
				break;
			case "intro_2_go":
				this.w_gameplay.Show(false);
				Menu.is_show_intro_2 = false;
				break;
			case "restart_with_fuel":
				if (CarController.I != null && !CarController.is_multiplayer)
				{
					CarController.I.Restart(true);
				}
				break;
			case "restart_without_fuel":
				AdVedioCallBack.pause = false;
				if (CarController.I != null && !CarController.is_multiplayer)
				{
					CarController.I.Restart(false);
				}
				break;
			case "pause_cancel":
				AdVedioCallBack.pause = false;
				this.ResumePause(true);
				break;
			case "save_fuel_ok":
				this.ResumePause(false);
				this.w_gameplay.Show(false);
				break;
			case "butt_back":
				AdVedioCallBack.garage = true;
				this.w_map.Show(false);
				break;
			case "car_next":
				this.CarNext();
				break;
			case "car_prev":
				this.CarPrev();
				break;
			case "car_buy":
				// When Car.CurrentAvailable(-1) is true, the buy press does nothing.
				if (Car.CurrentAvailable(-1))
				{
					break;
				}
				// If the player can't afford the car, the shortfall is shown instead. For example,
				// a price of 3000 with 2000 coins opens NoMoneyWindow(1000).
				if (Menu.GetCoins() >= Car.Current.price)
				{
					SoundScript.PlaySound(SoundScript.Buy);
					Car.BuyCar(-1);
					// The coins charged are read from Car.Current again after BuyCar, with the
					// current car id as the detail.
					this.DecreaseCoins(Car.Current.price, "BuyCar", Main.current_car_id.ToString(), false);
					// Only car ids of 1 and above are recorded as the last car bought and as the
					// rewarded-upgrade car; id 0 is not.
					if (1 <= Main.current_car_id)
					{
						Car.SetLastCarBoughtID();
						this.upgrade_rewarded_car_id = Main.current_car_id;
					}
					this.ResetUpgradeRewardedItem(true);
					this.RefreshGarage();
					break;
				}
				this.NoMoneyWindow(Car.Current.price - Menu.GetCoins());
				break;
			case "wh":
			case "fuel":
			case "gun":
			case "nit":
			case "arm":
				AdVedioCallBack.garage = false;
				this.PreBuyItem(butt_name);
				break;
			case "d_empty":
				if (CarController.I != null)
				{
					CarController.I.SetDecal(-1, true);
				}
				break;
			case "d_0":
			case "d_1":
			case "d_2":
			case "d_3":
				this.PreBuyItem(butt_name);
				break;
			case "butt_paint_or_upgrades":
				// Passes the opposite of the upgrades panel's current active state, so each press
				// switches between upgrades and decals.
				this.SwitchUpgradesOrDecals(!this.upgrades_panel.activeSelf, true);
				break;
			case "item_ok":
				this.BuyItem(false);
				break;
			case "item_cancel":
				this.w_garage.Show(false);
				break;
			case "donate_button":
				AdVedioCallBack.garage = false;
				// The counter restarts whenever the donate button is pressed from any other
				// window.
				if (WindowGUI.current != this.w_donate)
				{
					this.donate_clicks = 0;
				}
				this.offer_wall_button.SetActive(false);
				this.DonateShow(click_go);
				if (Main.isFPS && Main.isLogs)
				{
					if (WindowGUI.current == this.w_donate)
					{
						// The check comes before the increment. Starting from 0, it takes eight
						// presses while the donate window is current to open the cheats window,
						// and the counter then continues from 1.
						if (this.donate_clicks == 7)
						{
							this.donate_clicks = 0;
							this.w_cheats.Show(false);
						}
						this.donate_clicks++;
					}
					else
					{
						this.donate_clicks = 0;
					}
				}
				break;
			case "donate_cancel":
				this.GoToBackWindow();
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
				// All ten donate item buttons go through DonateStart with the pressed object,
				// which identifies the item.
				this.DonateStart(click_go);
				break;
			case "coins_rewarded_button":
				// In the editor the reward is granted directly. On devices a rewarded video of the
				// matching RewardType is requested, and nothing happens if there is no advertising
				// controller. The same pattern repeats for the other rewarded buttons below.
				if (Application.isEditor)
				{
					this.CoinsReward();
					break;
				}
				if (this.adv_contoller != null)
				{
					this.adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.Coins);
				}
				break;
			case "donate_coins_rewarded":
				if (Application.isEditor)
				{
					this.DonateCoinsReward();
					break;
				}
				if (this.adv_contoller != null)
				{
					this.adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.DonateCoins);
				}
				break;
			case "rewarded_fuel":
				if (Application.isEditor)
				{
					this.FuelReward();
					break;
				}
				if (this.adv_contoller != null)
				{
					this.adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.Fuel);
				}
				break;
			case "rewarded_revive":
				if (Application.isEditor)
				{
					if (CarController.I != null)
					{
						CarController.I.ReviveCar();
					}
				}
				else if (this.adv_contoller != null)
				{
					this.adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.Revive);
				}
				// Whichever branch ran above, the revive timer is reset whenever a car controller
				// exists.
				if (CarController.I != null)
				{
					CarController.I.ReviveResetTimer();
				}
				break;
			case "revive_cancel":
				this.ReviveCancel();
				break;
			case "item_ok_rewarded":
				if (Application.isEditor)
				{
					this.UpgradeReward();
					break;
				}
				if (this.adv_contoller != null)
				{
					this.adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.Upgrade);
				}
				break;
			case "pause_to_garage":
				AdVedioCallBack.pause = false;
				AdVedioCallBack.garage = true;
				this.ExitToGarage();
				break;
			case "complete_to_garage":
				AdVedioCallBack.garage = true;
				// On level 0 with the first intro still pending, the intro window is shown
				// instead. Its own button, intro_1_go, then exits to the garage.
				if (Main.current_level.id == 0 && Menu.is_show_intro_1)
				{
					this.w_intro_1.Show(false);
					break;
				}
				this.ExitToGarage();
				break;
			case "take_photo":
				Debug.Log("+++ take_photo");
				break;
			case "photo_back":
				this.GoToBackWindow();
				break;
			case "take_photo_action":
				Debug.Log("+++ take_photo_action");
				break;
			case "complete_screenshot_preview":
				Debug.Log("+++ complete_screenshot_preview");
				break;
			case "complete_photo_back":
				if (Screenshoter.I != null)
				{
					Screenshoter.I.HideInComplete();
				}
				break;
			case "screenshot_to_disk":
				// Share returns an enumerator, so it is run as a coroutine owned by this menu.
				this.StartCoroutine(Screenshoter.I.Share(ShareType.to_disk));
				break;
			case "screenshot_to_vk":
				this.StartCoroutine(Screenshoter.I.Share(ShareType.to_vk));
				break;
			case "screenshot_to_facebook":
				this.StartCoroutine(Screenshoter.I.Share(ShareType.to_facebook));
				break;
			case "screenshot_to_twitter":
				Debug.Log("+++ screenshot_to_twitter");
				break;
			case "help":
				AdVedioCallBack.pause = false;
				// Help does not open while the tutorial pause is active.
				if (Menu.is_tutorial_paused)
				{
					break;
				}
				this.ShowHelp(0, false);
				break;
			case "help_close":
				this.GoToBackWindow();
				break;
			case "help_page_next":
				// Short-circuit order keeps the index check ahead of the array read. With 4 help
				// items and the index at 3, nothing happens. At index 1, the page moves to 2 only
				// if item 2 is completed.
				if (Menu.help_page_index >= this.help_items.Length - 1 || !this.help_items[Menu.help_page_index + 1].is_completed)
				{
					break;
				}
				Menu.help_page_index++;
				this.ShowHelp(Menu.help_page_index, false);
				break;
			case "help_page_prev":
				// The previous-page button stops at the first page.
				if (Menu.help_page_index <= 0)
				{
					break;
				}
				Menu.help_page_index--;
				this.ShowHelp(Menu.help_page_index, false);
				break;
			case "tilt_toggle":
				this.TiltToggle(true);
				break;
			case "notification_toggle":
				this.NotificationToggle(true, -1);
				break;
			case "vibration_toggle":
				this.VibrationToggle(true);
				break;
			case "graphics_toggle":
				this.GraphicsToggle(true);
				break;
			case "fps_toggle":
				this.FPSToggle(true);
				break;
			case "facebook_toggle":
				Debug.Log("+++ facebook_toggle");
				break;
			case "twitter_toggle":
				this.TwitterToggle(true);
				break;
			case "lang_selector":
				if (Translate.I != null)
				{
					Translate.I.SwitchLang();
				}
				break;
			case "restore_purchase":
				if (Purchaser.I != null)
				{
					Purchaser.I.RestorePurchases();
				}
				break;
			case "rate_me_now":
			{
				// The store address is chosen by platform. If no platform matches, the empty
				// string is passed to OpenURL.
				string url = string.Empty;
				if (BridgePHP.sn == SN_PLATFORM.APP_STORE)
				{
					url = "itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID";
				}
				else if (BridgePHP.sn == SN_PLATFORM.AMAZON)
				{
					url = "http://www.amazon.com/gp/mas/dl/android?p=com.talrinix.game.amazon.zombiederby2";
				}
				else if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY)
				{
					url = "market://details?id=com.talrinix.game.zombiederby2";
				}
				else if (BridgePHP.sn == SN_PLATFORM.WINDOWS)
				{
					url = "ms-windows-store://review/?ProductId=YOUR_PRODUCT_ID";
				}
				else if (BridgePHP.sn == SN_PLATFORM.TIZEN)
				{
					url = "tizenstore://ProductDetail/com.talrinix.game.zombiederby2";
				}
				Application.OpenURL(url);
				// Both "now" and "never" store -1 under "rm", and "later" leaves the counter
				// unchanged.
				Menu.counter_rate_me = -1;
				Main.SET_SecurePlayersPrefs("rm", Menu.counter_rate_me);
				this.GoToBackWindow();
				break;
			}
			case "rate_me_later":
				this.GoToBackWindow();
				break;
			case "rate_me_never":
				Menu.counter_rate_me = -1;
				Main.SET_SecurePlayersPrefs("rm", Menu.counter_rate_me);
				this.GoToBackWindow();
				break;
			case "main_rating":
				this.w_rating.Show(false);
				break;
			case "rating_back":
				this.GoToBackWindow();
				break;
			case "rating_tab":
			{
				if (RatingController.I == null)
				{
					break;
				}
				// The tab id comes from a TabItem on the button's parent. Nothing changes if that
				// component is absent.
				TabItem tab = click_go.transform.parent.GetComponent<TabItem>();
				if (tab != null)
				{
					RatingController.I.ChangeTab(tab.id);
				}
				break;
			}
			case "rating_filter_world":
				if (RatingController.I != null)
				{
					RatingController.I.ChangeSegment((int)RatingSegment.world);
				}
				break;
			case "rating_filter_local":
				// The country filter is skipped when the player's country_id is 0.
				if (RatingController.I == null || BridgePHP.player.country_id == 0)
				{
					break;
				}
				RatingController.I.ChangeSegment((int)RatingSegment.country);
				break;
			case "no_money_ok":
				this.w_donate.Show(false);
				break;
			case "no_money_cancel":
				this.GoToBackWindow();
				break;
			case "notif_ok":
				// The prompt passes an explicit 1 or 0 to NotificationToggle, whereas the settings
				// toggle passes -1.
				this.NotificationToggle(true, 1);
				this.w_main_menu.Show(false);
				break;
			case "notif_cancel":
				this.NotificationToggle(true, 0);
				this.w_main_menu.Show(false);
				break;
			case "cheat_cancel":
				this.GoToBackWindow();
				break;
			case "cheat_all_lvl":
				this.UseCheat();
				foreach (Level lvl in this.levels)
				{
					// Only levels with ids 0 to 8, both included, get 999 points.
					if (lvl.id >= 0 && lvl.id <= 8)
					{
						lvl.SetPoints(999);
					}
				}
				this.RefreshGarage();
				break;
			case "cheat_unlock_car":
				this.UseCheat();
				// The ownership key is "c" followed by the current car id, so car 3 uses "c3".
				Main.SET_SecurePlayersPrefs("c" + Main.current_car_id, 1);
				this.RefreshGarage();
				break;
			case "cheat_remove_car":
				this.UseCheat();
				Main.DELETE_KeyPlayerPrefs("c" + Main.current_car_id);
				foreach (ShopItem shopItem in this.shop_items)
				{
					// Each shop item's key for this car is "c" plus the car id plus the name of
					// the item's buy button. These keys are removed along with the car key, and
					// the HP is then set to 100.
					Main.DELETE_KeyPlayerPrefs("c" + Main.current_car_id + shopItem.buy_button.name);
				}
				Car.SetHP(100, -1);
				this.RefreshGarage();
				break;
			case "cheat_1000_coins":
				this.UseCheat();
				this.AddCoins(1000, null, null);
				Menu.is_magnet_pumpkins = true;
				this.RefreshGarage();
				break;
			case "cheat_0_coins":
				this.UseCheat();
				Main.DELETE_KeyPlayerPrefs("co");
				this.RefreshGarage();
				break;
			case "cheat_increase_fuel":
				this.UseCheat();
				if (Fuel.I != null)
				{
					Fuel.I.IncreaseFuel(99);
				}
				this.RefreshGarage();
				break;
			case "cheat_decrease_fuel":
				this.UseCheat();
				if (Fuel.I != null)
				{
					// Global fuel is decreased, then set to zero, and then the fuel GUI is
					// updated.
					Fuel.I.DecreaseGlobalFuel();
					Fuel.I.SetGlobalFuel(0);
					Fuel.I.UpdateFuelValueGUI(-1);
				}
				this.RefreshGarage();
				break;
			case "cheat_delete_in_app_purchase":
				this.UseCheat();
				for (int j = 0; j < this.donate_items.Length; j++)
				{
					Main.DELETE_KeyPlayerPrefs(this.donate_items[j].gameObject.name);
				}
				Main.DELETE_KeyPlayerPrefs("dis_adv");
				Main.DELETE_KeyPlayerPrefs("amf");
				Main.DELETE_KeyPlayerPrefs("first_donate_and_attempts");
				// The loop runs for i from 1 to 4, removing promoPack1 to promoPack4.
				for (int i = 1; i < 5; i++)
				{
					Main.DELETE_KeyPlayerPrefs("promoPack" + i);
				}
				this.CheckDonateItems();
				break;
			case "cheat_delete_all_prefs":
				this.UseCheat();
				this.ResetProfile(false, false);
				break;
			case "cheat_disable_adv":
				this.UseCheat();
				Menu.is_adv_show_interstitial = false;
				break;
			case "cheat_chartboost":
				ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
				break;
			case "cheat_unity_ads":
				// The ad is shown only when the service is initialised and the zone reports ready;
				// otherwise the press does nothing.
				if (!Advertisement.isInitialized || !Advertisement.IsReady(MyAdvertising.unity_default_zone))
				{
					break;
				}
				Advertisement.Show(MyAdvertising.unity_default_zone);
				Main.DebugLog("ADV: SHOW UnityADS!");
				break;
			case "cheat_rewarded_unity_ads":
				if (!Advertisement.isInitialized || !Advertisement.IsReady(MyAdvertising.unity_reward_zone))
				{
					break;
				}
				Advertisement.Show(MyAdvertising.unity_reward_zone);
				Main.DebugLog("SHOW UnityADS!");
				break;
			case "cheat_rewarded_chartboost":
				if (!ChartboostSDK.Chartboost.isInitialized() || !ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.Default))
				{
					break;
				}
				ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.Default);
				Main.DebugLog("SHOW Charstboost!!!");
				break;
			case "cheat_rewarded":
				this.adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.None);
				break;
			case "cheat_reset_rewarded":
				// These reward keys are removed directly through PlayerPrefs rather than Main's
				// helper.
				PlayerPrefs.DeleteKey("reward_time");
				PlayerPrefs.DeleteKey("donate_reward_time");
				PlayerPrefs.DeleteKey("revive_reward");
				PlayerPrefs.DeleteKey("upgrade_reward");
				PlayerPrefs.DeleteKey("fuel_reward");
				break;
			case "cheat_unity_iap_promo_1":
				this.adv_contoller.ShowPromo(1, true);
				break;
			case "cheat_unity_iap_promo_2":
				this.adv_contoller.ShowPromo(2, true);
				break;
			case "cheat_unity_iap_promo_3":
				this.adv_contoller.ShowPromo(3, true);
				break;
			case "cheat_unity_iap_promo_4":
				this.adv_contoller.ShowPromo(4, true);
				break;
			case "cheat_test_notification":
			{
				// Schedules a local test notification 30 seconds from now, with the translated
				// NOTIF_1 text.
				MyNotifications.PushLocalStart(DateTime.Now.AddSeconds(30.0), Translate.I.DoTranslate("NOTIF_1"), "3days", 1);
				break;
			}
			case "cheat_rate_me":
				this.w_rate_me.Show(false);
				break;
			case "fuel_low_cancel":
			case "hp_info_cancel":
				this.w_garage.Show(false);
				break;
			case "hp_info_button":
				AdVedioCallBack.garage = false;
				this.w_hp_info.Show(false);
				break;
			case "google_play_toggle":
				Debug.Log("+++ google_play_toggle");
				break;
			case "google_play_achievements":
				Debug.Log("+++ google_play_achievements");
				break;
			case "google_play_rating":
				// The leaderboard UI opens only for an authenticated local user.
				if (!Social.localUser.authenticated)
				{
					break;
				}
				Social.ShowLeaderboardUI();
				break;
			case "save_local":
				this.ConfirmSaves(false);
				break;
			case "save_server":
				this.ConfirmSaves(true);
				break;
			case "saves_confirm_ok":
				// Applies whichever save source is_selected_server_save holds when confirmed.
				this.SETSaves(this.is_selected_server_save);
				break;
			case "saves_confirm_cancel":
				this.GoToBackWindow();
				break;
			case "unlock_ok":
				Menu.is_unlock_full_game = true;
				this.w_map.Show(false);
				break;
			case "unlock_cancel":
				this.w_map.Show(false);
				break;
			case "bonus_1000_close":
				this.GoToBackWindow();
				break;
			case "go_to_google_play":
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.talrinix.game.zombiederby2");
				break;
			case "go_to_appstore":
				Application.OpenURL("https://itunes.apple.com/app/idYOUR_APP_STORE_ID");
				break;
			case "starter_pack_button":
				// Purchasing is initialised before any pack window opens. The starter pack takes
				// priority over special pack 2, and if neither flag is set, only the
				// initialisation happens.
				Purchaser.I.InitializePurchasing();
				if (Menu.is_starter_pack)
				{
					this.w_starter_pack.Show(false);
					break;
				}
				if (Menu.is_special_pack_2)
				{
					this.w_special_pack_2.Show(false);
				}
				break;
			case "halloween_pack_button":
				Purchaser.I.InitializePurchasing();
				this.w_halloween_pack.Show(false);
				break;
			case "starter_pack_close":
			case "special_pack_2_close":
			case "halloween_pack_close":
				this.GoToBackWindow();
				break;
		}
		// Every break in the switch leads here, so isNullClick is set again once the chosen action
		// has run.
		this.isNullClick = true;
		yield break;
	}
}
