using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using JsonFx.Json;
using System.Linq;
#if UNITY_5_3 || UNITY_5_4 || UNITY_5_5 || UNITY_5_6 || UNITY_5_7 || UNITY_5_8 || UNITY_5_9 || UNITY_2017 || UNITY_2018 || UNITY_2019
using UnityEngine.SceneManagement;
#endif

/// <summary>
/// for all buttons
/// </summary>
public partial class Menu : MonoBehaviour  {

	GameObject click_go;
	string butt_name;

	IEnumerator Click () {
		isNullClick = false;

		//animate "click" effect
		Vector3 old_scale = click_go.transform.localScale;
		click_go.transform.localScale = new Vector3( old_scale.x*0.97f, old_scale.y*0.97f, old_scale.z);

		float timer_end=Time.realtimeSinceStartup+0.1f;
		while (Time.realtimeSinceStartup < timer_end) {    yield return null; }
		click_go.transform.localScale = old_scale;

		if (last_gui != null) {
			  last_gui.material.color=color_last;
		}
		last_gui = null;

		switch (butt_name) {
			case "main_play": 
				w_map.Show();
                if (!MyNotifications.is_init) {
                    MyNotifications.Init();
                }
                break;
			case "login_facebook":
				if(facebook_controller!=null){	facebook_controller.gameObject.SetActive(true); 	}	break;
			case "facebook_friends":
				if(facebook_controller!=null){	facebook_controller.GetFriends(); 	}		break;
			case "facebook_exit":
				if(facebook_controller!=null){	facebook_controller.Logout(); 	}			break;
			case "replay_facebook_login":
				if(facebook_controller!=null){	facebook_controller.GetFriends(); 	}		break;
			case "twitter_init":
				if(twitter_controller!=null){	twitter_controller.gameObject.SetActive(true); 	}	break;
			case "twitter_login":
				if(twitter_controller!=null){	twitter_controller.Login(); 	}			break;
			case "twitter_logout":
				if(twitter_controller!=null){	twitter_controller.Logout(); 	}			break;

			case "main_vk":	Application.OpenURL("https://vk.com/zombie_derby"); 	break;
			case "main_facebook":
                Adunion4Unity.Instance.ShareFB();

                break;
			case "main_twitter":
                print("+++ main_twitter");
                break;

            case "main_zd1": print("+++ main_zd1"); break;
            case "zd1_adv_play": print("+++ zd1_adv_play");
                GoToBackWindow();
                break;

			case "zd1_adv_close":
			case "zd2_adv_close":	
				GoToBackWindow();	break;


			case "main_settings":	ShowSettings(true);		break;
			case "settings_close":
			case "restore_purchases_cancel":	GoToBackWindow();							break;

			case "main_sound":	
				if (Main.isFPS && !Main.isLogs && Translate.lang_id==8 && WindowGUI.current == w_settings)	{	sound_button_clicks++;
					if (sound_button_clicks == 7) {	EnableLogs();		}	}

				ChangeSound(true);	
				break;
			case "main_music":	  

				AdVedioCallBack.pause = false;

				if (Main.isFPS && Main.isLogs && Translate.lang_id==8 && WindowGUI.current == w_settings)	{	music_button_clicks++;
					if (music_button_clicks == 7) {	music_button_clicks = 0; AddCoins(5000, null, null);  }	}

				ChangeMusic(true);	
				break;
			case "main_info":		foreach (GameObject go in childs_in_info) { go.SetActive(!go.activeSelf); }	break;
			case "main_achievements": case "main_achievements_big":
				UpdateAchievements();
                w_achiements.Show();
				break;
			case "achiev_back":		GoToBackWindow();	break;
			case "main_credits":	print("+++ main_credits");	break;
			case "about_back":		w_main_menu.Show();	break;
			case "about_main_logo":
				about_zd_logo_clicks++;	
				
				if (Main.isFPS && !Main.isLogs)	EnableLogs();

				if (about_zd_logo_clicks == 25 && w_about != null) {	 
					AboutEasterEgg easter_egg = w_about.gameObject.GetComponent<AboutEasterEgg>();  if (easter_egg != null) {	easter_egg.enabled=true; }
				}			
				break;

			case "main_reset":	w_reset_profile.Show();		break;
			case "reset_ok":	
				ResetProfile(true, true);	
				if (Fuel.I != null) { Fuel.I.FuelInit(); }
				ResetHelpItemsStatus();
                RefreshGarage();

                w_main_menu.Show();
                break;
			case "reset_cancel":
				GoToBackWindow();	break;

			case "game_exit":	w_exit.Show();		break;
			case "exit_ok":		Application.Quit();	break;
			case "exit_cancel":	w_main_menu.Show();	break;

			//Map butt
			case "map_go":	
				ClickMapToGarage();
				CarController.is_multiplayer = CarController.is_play_with_ghost = false; 									
				break;

			case "map_go_with_ghost":
				if(ReplayController.current_replay!=null && ReplayController.current_replay.path!=string.Empty){	
					CarController.is_multiplayer = false;
					CarController.is_play_with_ghost = true; 	
					ClickMapToGarage();	
				}else{	if (replay_title_textmesh != null)	replay_hint_timer=Time.realtimeSinceStartup+1;  }
				break;

			case "map_back":
				GoToBackWindow();														break;
			case "panel_hide":			HideMapPanel(true); 															break;

			case "checkpoint_tutorial_cancel":
				GoToBackWindow();														break;

			//Replays
			case "replay_line_gui":	
				ReplayController.I.SelectReplay(click_go);		break;

			case "replay_tab_all":
				if(!BridgePHP.is_loading && !ReplayController.is_friends_coroutine_working)
						ReplayController.I.ChangeReplayTab(false);				break;
			case "replay_tab_friends":	 
				if(!BridgePHP.is_loading && !ReplayController.is_friends_coroutine_working)
						ReplayController.I.ChangeReplayTab(true);				break;

			//Panel
			case "lvl_1":
				Level current_level=click_go.transform.parent.GetComponent<Level>();
				if(current_level){	current_level.Select();		
					//Debug hack!
					if(Application.isEditor && Input.GetKey(KeyCode.LeftShift)){	Level.last_finished=current_level.id; current_level.SetPoints(999); 	}
				}		
				break;

			case "butt_go":	
				AdVedioCallBack.garage = true;
				StartRaceGo(); break;
			case "bad_car_go":	 
				GoToBackWindow();
				is_go_after_attention=true;
				StartRaceGo();	break;
			case "bad_car_cancel": 
				GoToBackWindow();	break;
			case "intro_1_go":	
				ExitToGarage();	break;
			case "intro_2_go":	 w_gameplay.Show(); is_show_intro_2 = false; break;
			case "restart_with_fuel":
				if(CarController.I != null && !CarController.is_multiplayer)	CarController.I.Restart(is_use_fuel:true);				break;
			case "restart_without_fuel":	
                AdVedioCallBack.pause = false;
                if (CarController.I != null && !CarController.is_multiplayer)	CarController.I.Restart(is_use_fuel:false);				break;
			case "pause_cancel":			
                AdVedioCallBack.pause = false;
                ResumePause(true);  break;
			case "save_fuel_ok":
                ResumePause(false);
                w_gameplay.Show(); break;

			//Garage buttons
			case "butt_back":	
				AdVedioCallBack.garage = true;
				w_map.Show();
				break;
			case "car_next":			CarNext();											break;
			case "car_prev":			CarPrev();											break;
			case "car_buy":
				if(Car.CurrentAvailable()){	break;  }	//upgrade of selected car
		
				if(GetCoins() >= Car.Current.price) {
					SoundScript.PlaySound(SoundScript.Buy);
					Car.BuyCar();
					DecreaseCoins(Car.Current.price, "BuyCar", Main.current_car_id.ToString());
					if(Main.current_car_id>=1){	Car.SetLastCarBoughtID();	upgrade_rewarded_car_id=Main.current_car_id;	}
					ResetUpgradeRewardedItem(true);
					RefreshGarage();
				}else{
					NoMoneyWindow(Car.Current.price-GetCoins() );
				}break;

			//Upgrade buttons
			case "wh":	
			case "fuel":
			case "gun":
			case "nit":
			case "arm":
				AdVedioCallBack.garage = false;
				PreBuyItem(butt_name);
				break;

			//Birthday Decals buttons
			case "d_empty":		
				if (CarController.I != null) {	CarController.I.SetDecal(-1, true);	}					break;
			case "d_0":
			case "d_1":
			case "d_2":
			case "d_3":						
				PreBuyItem(butt_name );		break;
				
			case "butt_paint_or_upgrades":
				SwitchUpgradesOrDecals(!upgrades_panel.activeSelf, true);
				break;
				
			//Upgrade buy
			case "item_ok":
				BuyItem(false);												break;
			case "item_cancel":		
				w_garage.Show();										break;
			
			//Donate buy
			case "donate_button":	
                AdVedioCallBack.garage = false;

				if (WindowGUI.current != w_donate) {	donate_clicks = 0;	}

				offer_wall_button.SetActive(false);

                DonateShow(click_go);		

				if(Main.isFPS && Main.isLogs){
					if (WindowGUI.current == w_donate) {
						if(donate_clicks==7){	donate_clicks=0;	w_cheats.Show();	}
						donate_clicks++;
					}else{	donate_clicks = 0; 	}
				}break;

			//Donate start
			case "donate_cancel":
				GoToBackWindow();	break;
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
				DonateStart(click_go);	break;

			//Donate coins
			case "coins_rewarded_button":		
				if (UnityEngine.Application.isEditor)
					CoinsReward();
				else if(this.adv_contoller){
					this.adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.Coins);
				}
				break;
			case "donate_coins_rewarded":
				if (UnityEngine.Application.isEditor)
					DonateCoinsReward();
				else if(this.adv_contoller){
					this.adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.DonateCoins);
				}
				break;

			//Rewarded: lost cases
			case "rewarded_fuel":
				if (UnityEngine.Application.isEditor)
					FuelReward();
				else if(this.adv_contoller){
					this.adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.Fuel);
				}
				break;
				
			case "rewarded_revive":
				if (UnityEngine.Application.isEditor) {
					if(CarController.I!=null) CarController.I.ReviveCar();
				}
				else if(this.adv_contoller){
					this.adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.Revive);
				}

				if(CarController.I!=null)
					CarController.I.ReviveResetTimer();
				break;
				
			case "revive_cancel":
				ReviveCancel();
				break;
				
			case "item_ok_rewarded":
				if (UnityEngine.Application.isEditor)
					UpgradeReward();
				else if(this.adv_contoller){
					this.adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.Upgrade);
				}
				break;

			//Complete and Pause buttons
			case "pause_to_garage" :				   
				AdVedioCallBack.pause = false;
				AdVedioCallBack.garage = true;

				ExitToGarage();				break;

			#region ===================== SCREENSHOTER BUTTONS =====================
			//Home or Complete screen
			case "complete_to_garage":	
				AdVedioCallBack.garage = true;

				if (Main.current_level.id == 0 && Menu.is_show_intro_1) {	
                    w_intro_1.Show();
                }else{
					ExitToGarage();
				}	
				break;

			case "take_photo":		print("+++ take_photo");			break;
			case "photo_back":		GoToBackWindow();	break;
			case "take_photo_action":	print("+++ take_photo_action");	break;

			//Screenshot preview and share
			case "complete_screenshot_preview": print("+++ complete_screenshot_preview");  break;
			case "complete_photo_back":		if(Screenshoter.I!=null){	Screenshoter.I.HideInComplete();	}	break;
			case "screenshot_to_disk":		 StartCoroutine (Screenshoter.I.Share(ShareType.to_disk));	break;
			case "screenshot_to_vk":		 StartCoroutine (Screenshoter.I.Share(ShareType.to_vk));	break;
			case "screenshot_to_facebook":	 StartCoroutine (Screenshoter.I.Share(ShareType.to_facebook));	break;
			case "screenshot_to_twitter":	 print("+++ screenshot_to_twitter");		break;
			#endregion

			//Help buttons
			case "help":			
                AdVedioCallBack.pause = false;
				if (is_tutorial_paused) {	break;	}
				ShowHelp(0, false);	break;
			case "help_close":		GoToBackWindow();	break;
				
			case "help_page_next":		
				if(help_page_index<help_items.Length-1){
					if(help_items[help_page_index+1].is_completed){
						help_page_index++;			ShowHelp(help_page_index, false);
					}
				}	break;
				
			case "help_page_prev":		
				if(help_page_index>0){	help_page_index--;		ShowHelp(help_page_index, false);	}	break;

			//Settings buttons
			case "tilt_toggle":				TiltToggle();											break;
			case "notification_toggle":		NotificationToggle();									break;
			case "vibration_toggle":		VibrationToggle();										break;
			case "graphics_toggle":			GraphicsToggle();										break;
			case "fps_toggle":				FPSToggle();											break;
			case "facebook_toggle":	print("+++ facebook_toggle");									break;
			case "twitter_toggle":	print("+++ twitter_toggle");										break;
			case "lang_selector":			if(Translate.I!=null){	Translate.I.SwitchLang();	}	break;
			case "restore_purchase":		if(Purchaser.I!=null){	Purchaser.I.RestorePurchases();	}	break;

			//Rate buttons
			case "rate_me_now":
				string url_link = String.Empty;

				if(BridgePHP.sn==SN_PLATFORM.APP_STORE){ 		url_link = "itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID";						} 
				else if(BridgePHP.sn==SN_PLATFORM.AMAZON){ 		url_link = "http://www.amazon.com/gp/mas/dl/android?p=com.talrinix.game.amazon.zombiederby2";		} 
				else if(BridgePHP.sn==SN_PLATFORM.GOOGLE_PLAY){ url_link = "market://details?id=com.talrinix.game.zombiederby2";							} 
				else if(BridgePHP.sn==SN_PLATFORM.WINDOWS){ 	url_link = "ms-windows-store://review/?ProductId=YOUR_WINDOWS_PRODUCT_ID";  								}
                else if(BridgePHP.sn==SN_PLATFORM.TIZEN){ 	    url_link = "tizenstore://ProductDetail/com.talrinix.game.zombiederby2";                        }

                UnityEngine.Application.OpenURL(url_link);
				counter_rate_me=-1;	Main.SET_SecurePlayersPrefs("rm", counter_rate_me); GoToBackWindow();		 break;

			case "rate_me_later":		GoToBackWindow();														break;

			case "rate_me_never":		counter_rate_me=-1;	Main.SET_SecurePlayersPrefs("rm", counter_rate_me); GoToBackWindow(); break;

			//Rating buttons
			case "main_rating":		print("+++ main_rating");		break;
			case "rating_back":		GoToBackWindow();					break;

			case "rating_tab":
				if(RatingController.I!=null){	TabItem tab = click_go.transform.parent.GetComponent <TabItem> (); 
					if(tab!=null){	RatingController.I.ChangeTab(tab.id);	}
				}						break;

			case "rating_filter_world":	
				if(RatingController.I!=null){	RatingController.I.ChangeSegment((int)RatingSegment.world); 	}		break;
			case "rating_filter_local":
				if(RatingController.I!=null && BridgePHP.player.country_id!=0){	RatingController.I.ChangeSegment((int)RatingSegment.country);		}	break;

			//No_money buttons
			case "no_money_ok":			w_donate.Show();					break;
			case "no_money_cancel":		GoToBackWindow();					break;

			//Back_Welcome_Notif
			case "notif_ok":			NotificationToggle(true, 1); 	w_main_menu.Show(); 	break;
			case "notif_cancel":		NotificationToggle(true, 0);	w_main_menu.Show(); 	break;

			//Cheats
			case "cheat_cancel":		GoToBackWindow();	break;
			case "cheat_all_lvl":	
				UseCheat();	
				foreach(Level lvl in levels){
					if(lvl.id>=0 && lvl.id<=8){	lvl.SetPoints(999);		}
				}			
				RefreshGarage();		break;
			case "cheat_unlock_car":{	
					UseCheat();
				Main.SET_SecurePlayersPrefs ("c" + Main.current_car_id, 1);
				RefreshGarage(); 		
			}	break;
			case "cheat_remove_car":{	
					UseCheat();
				 Main.DELETE_KeyPlayerPrefs ("c" + Main.current_car_id);
					
					foreach(ShopItem item in shop_items) { Main.DELETE_KeyPlayerPrefs("c" + Main.current_car_id+item.buy_button.name); 	}	
					
					Car.SetHP(100);
					RefreshGarage();	
			}	break;
			case "cheat_1000_coins":		
				//<<<NEED MORE COINS!
				UseCheat();	AddCoins(1000, null, null);	is_magnet_pumpkins=true;  RefreshGarage();	break;
			case "cheat_0_coins":		
				//<<<JUST BROKE!
				UseCheat();	Main.DELETE_KeyPlayerPrefs("co");  	RefreshGarage();		break;
			case "cheat_increase_fuel":	UseCheat();	if(Fuel.I!=null){ Fuel.I.IncreaseFuel(99);	}  									RefreshGarage();		break;
			case "cheat_decrease_fuel":	UseCheat();	if(Fuel.I!=null){ Fuel.I.DecreaseGlobalFuel();	Fuel.I.SetGlobalFuel(0); Fuel.I.UpdateFuelValueGUI(-1); }													RefreshGarage();		break;

			case "cheat_delete_in_app_purchase":{
				UseCheat();	
				for(int i=0; i<donate_items.Length; i++){	Main.DELETE_KeyPlayerPrefs(donate_items[i].gameObject.name); 	}
				Main.DELETE_KeyPlayerPrefs("dis_adv");
				Main.DELETE_KeyPlayerPrefs("amf");
				Main.DELETE_KeyPlayerPrefs("first_donate_and_attempts");
                for (int i = 1; i <= 4; i++) {
                    Main.DELETE_KeyPlayerPrefs("promoPack" + i);
                }

				CheckDonateItems();		break;
			}
			case "cheat_delete_all_prefs":UseCheat();	 ResetProfile(false, false);					break;

			case "cheat_disable_adv":	UseCheat();	is_adv_show_interstitial = false; 					break;

			case "cheat_chartboost":	
				ChartboostSDK.Chartboost.showInterstitial (ChartboostSDK.CBLocation.Default); 
				break;

			case "cheat_unity_ads": 
                if (UnityEngine.Advertisements.Advertisement.isInitialized && UnityEngine.Advertisements.Advertisement.IsReady(MyAdvertising.unity_default_zone)) {
                    UnityEngine.Advertisements.Advertisement.Show(MyAdvertising.unity_default_zone);
                    Main.DebugLog("ADV: SHOW UnityADS!");
                }
                break;

            case "cheat_rewarded_unity_ads":
                if (UnityEngine.Advertisements.Advertisement.isInitialized && UnityEngine.Advertisements.Advertisement.IsReady(MyAdvertising.unity_reward_zone)) {
                    UnityEngine.Advertisements.Advertisement.Show(MyAdvertising.unity_reward_zone);
                    Main.DebugLog("SHOW UnityADS!");
                }
			break;
			case "cheat_rewarded_chartboost": 
				if(ChartboostSDK.Chartboost.isInitialized() && ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.Default))
				{//Success
					ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.Default);	
					Main.DebugLog("SHOW Charstboost!!!");
				}break;

			case "cheat_rewarded":
				adv_contoller.ShowRewardedVideo(MyAdvertising.RewardType.None);
				break;
			case "cheat_reset_rewarded":
				PlayerPrefs.DeleteKey("reward_time");
				PlayerPrefs.DeleteKey("donate_reward_time");
				PlayerPrefs.DeleteKey("revive_reward");
				PlayerPrefs.DeleteKey("upgrade_reward");
				PlayerPrefs.DeleteKey("fuel_reward");
				break;


			case "cheat_unity_iap_promo_1":	adv_contoller.ShowPromo(1, true);	break;
			case "cheat_unity_iap_promo_2":	adv_contoller.ShowPromo(2, true);	break;
			case "cheat_unity_iap_promo_3":	adv_contoller.ShowPromo(3, true);	break;
			case "cheat_unity_iap_promo_4":	adv_contoller.ShowPromo(4, true);	break;

			case "cheat_test_notification":{
				DateTime dt=DateTime.Now;	dt=dt.AddSeconds(30);	MyNotifications.PushLocalStart(dt, Translate.I.DoTranslate("NOTIF_1"), "3days", 1);	}break;

			case "cheat_rate_me":	w_rate_me.Show();	break;

			//Fuel Low Msg
			case "fuel_low_cancel":	w_garage.Show();		break;
			case "hp_info_cancel":	w_garage.Show();		break;

			//Damage Info Msg
			case "hp_info_button":	AdVedioCallBack.garage=false; w_hp_info.Show();		break;

			//Google play
			case "google_play_toggle":	print("+++ google_play_toggle");										break;
			case "google_play_achievements":	print("+++ google_play_achievements");						break;
			case "google_play_rating":	

				if(Social.localUser.authenticated){
					Social.ShowLeaderboardUI();				
				}break;

			case "save_local":	ConfirmSaves(false);				break;
			case "save_server":	ConfirmSaves(true);			break;

			case "saves_confirm_ok":			
				SETSaves(is_selected_server_save);	break;
			case "saves_confirm_cancel":	GoToBackWindow();	break;

			case "unlock_ok":		is_unlock_full_game=true; 		w_map.Show();	break;
			case "unlock_cancel":	w_map.Show();								break;

			case "bonus_1000_close":	GoToBackWindow();					break;

			case "go_to_google_play":
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.talrinix.game.zombiederby2");
				break;
			case "go_to_appstore":		
				Application.OpenURL("https://itunes.apple.com/app/idYOUR_APP_STORE_ID");		
				break;

			case "starter_pack_button":
                Purchaser.I.InitializePurchasing();
                if (Menu.is_starter_pack) {
                    w_starter_pack.Show();
                } else if (Menu.is_special_pack_2) {
                    w_special_pack_2.Show();
                }
                break;

            case "halloween_pack_button":
                Purchaser.I.InitializePurchasing();
                w_halloween_pack.Show();
                break;

            case "starter_pack_close":
            case "special_pack_2_close":
            case "halloween_pack_close":
                GoToBackWindow();
                break;
        }

		isNullClick = true;
	}
	
}
