using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

#if UNITY_WP8 || UNITY_METRO
using JsonFx.Json;
#endif

#if UNITY_SAMSUNG_TIZEN
using System.Security.Cryptography;
#endif

#if UNITY_WINRT_METRO
using System.Security.Cryptography;
#endif

#if UNITY_WINRT && !UNITY_METRO
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
#endif

using UnityEngine.UI;
using UnityEngine.Purchasing;



public partial class Menu : MonoBehaviour
{
			
			private IEnumerator ButtonClickDelay(GameObject click_go, string butt_name)
			{
				isNullClick = false;
				
				/*
				Scaling method
				*/
				Vector3 last_scale = click_go.transform.localScale;
				float val = 0.97f;
				click_go.transform.localScale = new Vector3( last_scale.x * val, last_scale.y * val, last_scale.z );
				
				float end_time = Time.realtimeSinceStartup + 0.1f;
				while( Time.realtimeSinceStartup < end_time )
				{
						yield return 0;
				}
				
				click_go.transform.localScale = last_scale;
				
				if (last_gui != null) {
						last_gui.material.color = color_last;	
				}
 				last_gui = null;
				switch (butt_name) {
			
						case "main_play": w_map.Show (false);	
								if (!MyNotifications.is_init) { 
										MyNotifications.Init (); 
								}
								break;
			
						case "login_facebook":
								if (facebook_controller != null) {
										facebook_controller.gameObject.SetActive (true);
					
								} 
				break;
				case "facebook_friends":
			if (facebook_controller != null) {
					facebook_controller.GetFriends ();
				}
				break;
				case "facebook_exit":
			if (facebook_controller != null) {
					facebook_controller.Logout ();
				}
				break;
				
				case "replay_facebook_login":
			if (facebook_controller != null) {
					facebook_controller.GetFriends ();	
				}
				break;
				
				case "twitter_init":
			if (twitter_controller != null) {
					twitter_controller.gameObject.SetActive (true);
				}
				break;
				case "twitter_login":
			if (twitter_controller != null) {
					twitter_controller.Login ();
				}
				break;
				case "twitter_logout":
			if (twitter_controller != null) {
					twitter_controller.Logout ();
				}
				break;
				
				
				case "main_vk":
			Application.OpenURL ("https://community.example/zombie_derby");
			break;	
			case "main_facebook":
			#if UNITY_ANDROID
			Adunion4Unity.Instance.ShareFB();
			#endif
			break;
			case "main_twitter":
			Debug.Log ("+++ main_twitter");
			break;
			
			case "main_zd1": 
			Debug.Log ("+++ main_zd1");	
			break;	
			
			case "zd1_adv_play": 
#if UNITY_ANDROID
			Debug.Log("+++ zd1_adv_play");
#endif
			GoToBackWindow();
			break;
			
			case "zd1_adv_close":
			GoToBackWindow();
			break;
			case "zd2_adv_close":
			GoToBackWindow();
			break;
			
			case "main_settings": 
			ShowSettings(true);
			break;
			
			case "settings_close": GoToBackWindow();	break;
			case "restore_purchases_cancel": GoToBackWindow();	break;
			
			case "main_sound":
								// Cheat #0
								if( Main.isFPS && !Main.isLogs && 
									Translate.lang_id == 8 && 
				        			WindowGUI.current == w_settings )
								{
										sound_button_clicks++;
										if( sound_button_clicks == 7 )
										{
				              				EnableLogs();
				            			} 
								}
								ChangeSound(true); break;
			case "main_music": 
#if UNITY_ANDROID
					AdVedioCallBack.pause = false;
#endif
			
								// Cheat #0
								if( Main.isFPS && Main.isLogs && 
								    Translate.lang_id == 8 && 
				        			WindowGUI.current == w_settings )
								{
										music_button_clicks++;
										if( music_button_clicks == 7 )
										{
												music_button_clicks = 0;
												AddCoins(5000, null, null);
				            			} 
								}

											ChangeMusic(true);  break;
			
			
			case "main_info": 
			foreach(GameObject go in childs_in_info)
			{
					go.SetActive(!go.activeSelf);
			}
			break;	
			
			case "main_achievements": 
			UpdateAchievements();

			w_achiements.Show(false);								
			break;	
			case "main_achievements_big": 
			UpdateAchievements();
			w_achiements.Show(false);								
			break;	
			
			case "achiev_back": 						GoToBackWindow();	break;
			case "main_credits":  Debug.Log ("+++ main_credits");   	break;	
			
			case "about_back": 							w_main_menu.Show(false); 
								break;

			case "about_main_logo": 					about_zd_logo_clicks++;
			
			// Cheat #0
								if( Main.isFPS && !Main.isLogs )
								{
				                    EnableLogs();
								}
			
								if( about_zd_logo_clicks == 25 && w_about != null )
									{
				                   		AboutEasterEgg script = 
											w_about.gameObject.GetComponent< AboutEasterEgg >();
				                    	if( script != null )
										{
											script.enabled = true;
										}
				                    } 
			
			
			break;
 
			case "main_reset": 							w_reset_profile.Show(false);	break;
			case "reset_ok":							
								ResetProfile(true, true);	
								if( Fuel.I != null )
									Fuel.I.FuelInit();
								ResetHelpItemsStatus();
								RefreshGarage();
								w_main_menu.Show(false);	
								break;
			
			case "reset_cancel":						GoToBackWindow();	break;
			
			case "game_exit":							w_exit.Show(false);	break;
			case "exit_ok":								Application.Quit();	break;
			case "exit_cancel":							w_main_menu.Show(false);	break;
			
			case "map_go":
			ClickMapToGarage();
			CarController.is_multiplayer = false;
			CarController.is_play_with_ghost = false;
			break;	
			
			case "map_go_with_ghost":
			if( ReplayController.current_replay != null && ReplayController.current_replay.path != string.Empty )
			{
					CarController.is_multiplayer = false;
					CarController.is_play_with_ghost = true;
					ClickMapToGarage();
				}
			else
			{
					if( replay_title_textmesh != null )
					{
						replay_hint_timer = Time.realtimeSinceStartup + 1;
					}
			}			
			break;
			
			case "map_back":							GoToBackWindow();				break;
			case "panel_hide":							HideMapPanel(true);		break;

			case "checkpoint_tutorial_cancel":			GoToBackWindow();	break;
			
			case "replay_line_gui":						ReplayController.I.SelectReplay(click_go);	break;
			
			case "replay_tab_all":  if( BridgePHP.is_loading ||
										ReplayController.is_friends_coroutine_working ) 
										{ 	break; 	}
									ReplayController.I.ChangeReplayTab( false );	break;
									
			case "replay_tab_friends": if( BridgePHP.is_loading ||
										ReplayController.is_friends_coroutine_working ) 
										{ 	break; 	}
			 						   ReplayController.I.ChangeReplayTab( true );	  break;
			
			case "lvl_1":	Level lvl = click_go.transform.parent.GetComponent<Level>();
							if( lvl )
							{
								lvl.Select();
								if( Application.isEditor && Input.GetKey(KeyCode.LeftShift) )
	              				{
		                			Level.last_finished = lvl.id;
		                			lvl.SetPoints( 999 );
				                } 
							}
							break;
			
			case "butt_go":	AdVedioCallBack.garage = true;
							StartRaceGo(-1);
							break;	
			
			case "bad_car_go":	
							GoToBackWindow();
							is_go_after_attention = true;
							StartRaceGo(-1);
													
							break;
							
			case "bad_car_cancel":	
							GoToBackWindow();
						break;
			
			case "intro_1_go": ExitToGarage();
							break;
			
			case "intro_2_go": w_gameplay.Show(false);
								is_show_intro_2 = false;
				break;
			
			case "restart_with_fuel":	
				if( CarController.I != null && !CarController.is_multiplayer )
					{
							CarController.I.Restart( true );
						}
				break;	
			case "restart_without_fuel":
#if UNITY_ANDROID
				AdVedioCallBack.pause = false;
#endif
				if( CarController.I != null && !CarController.is_multiplayer )
						{
								CarController.I.Restart( false );
							}
			
				break;	
			
			case "pause_cancel":
#if UNITY_ANDROID
				AdVedioCallBack.pause = false;
#endif
				ResumePause( true );	
				break;	
			
			case "save_fuel_ok":						ResumePause( false);	
								w_gameplay.Show(false);
				break;
			
			case "butt_back":
						AdVedioCallBack.garage = true;
						w_map.Show( false ); 
	          break; 
			
			case "car_next":						CarNext();	break;
			
			case "car_prev":						CarPrev();	break;
			
			case "car_buy":
						if( !Car.CurrentAvailable() )
			  			{
			                if( GetCoins() >= Car.Current.price )
				            {
								SoundScript.PlaySound(SoundScript.Buy);
				                Car.BuyCar();
				                DecreaseCoins(Car.Current.price,"BuyCar",Main.current_car_id.ToString());
				                if( Main.current_car_id >= 1 )
								{
									Car.SetLastCarBoughtID();
									upgrade_rewarded_car_id = Main.current_car_id;
								}
							    ResetUpgradeRewardedItem(true);

								RefreshGarage();
							} else
      						{
        						NoMoneyWindow( Car.Current.price - GetCoins() );
			                } 
			            
		            }
		      break;
			case "wh": 	AdVedioCallBack.garage = false;
								PreBuyItem(butt_name); 
			break;
			case "fuel":  AdVedioCallBack.garage = false;
						PreBuyItem(butt_name); 
			break;
			case "gun":	 	AdVedioCallBack.garage = false;
							PreBuyItem(butt_name); 
			break;
			case "nit":  	AdVedioCallBack.garage = false;
							PreBuyItem(butt_name); 
			break;
			case "arm":  	AdVedioCallBack.garage = false;
							PreBuyItem(butt_name); 
			break;
			case "d_empty": if (CarController.I != null) {
					CarController.I.SetDecal (-1, true);
				}
			break;
			
			
			case "d_0":
				PreBuyItem(butt_name); 
			break;
			case "d_1":
				PreBuyItem(butt_name); 
			break;
			case "d_2":
				PreBuyItem(butt_name); 
			break;
			case "d_3":
				PreBuyItem(butt_name); 
			break;
			
			case "butt_paint_or_upgrades":
					SwitchUpgradesOrDecals( !upgrades_panel.activeSelf, true ); break;
			
			case "item_ok":
						BuyItem( false ); 	break;
			
			case "item_cancel":	
							 w_garage.Show(false); 
							 break;
			
			
			// Fly to others window from donate window!
			case "donate_button": AdVedioCallBack.garage = false;
			
			if( WindowGUI.current != w_donate )
				{
						donate_clicks = 0;
				}
        		
			// Hide button start...
			offer_wall_button.SetActive( false );
			
			DonateShow(click_go);
			
			// Cheat #1						
			if( Main.isFPS && Main.isLogs )
			{
										if(  WindowGUI.current == w_donate )
                                        {

											if( donate_clicks == 7 )
											{
				                              	donate_clicks = 0;
				              		        	w_cheats.Show( false );
											}
		                                     donate_clicks++;
			                             } else
											{
												donate_clicks = 0;
											}
			}

			break;
			
			case "donate_cancel":	
											GoToBackWindow();
											break;
			
			
			
			// Donate items...
			case "d1":  DonateStart(click_go); 	break;
			case "d2":  DonateStart(click_go); 	break;
			case "d3":  DonateStart(click_go); 	break;
			case "d4":  DonateStart(click_go); 	break;
			case "d5":  DonateStart(click_go); 	break;
			case "d6":  DonateStart(click_go); 	break;
			case "d7":  DonateStart(click_go); 	break;
			case "d8":  DonateStart(click_go); 	break;
			case "d9":  DonateStart(click_go); 	break;
			case "d10":  DonateStart(click_go); 	break;
			
			case "coins_rewarded_button":
				if( Application.isEditor )
				{
					CoinsReward();	break;
				}
				if( adv_contoller != null )
				{
				adv_contoller.ShowRewardedVideo( MyAdvertising.RewardType.Coins );
				}
				break;
			case "donate_coins_rewarded":
				if( Application.isEditor )
				{
					DonateCoinsReward();	break;
				}
				if( adv_contoller != null )
				{
					adv_contoller.ShowRewardedVideo( MyAdvertising.RewardType.DonateCoins );
				}
				break;
			
			case "rewarded_fuel":
				if( Application.isEditor )
				{
					FuelReward();	break;
				}
				if( adv_contoller != null )
					{
					adv_contoller.ShowRewardedVideo( MyAdvertising.RewardType.Fuel );
					}
				break;
			
			case "rewarded_revive":
				if( Application.isEditor )
				{
					if( CarController.I != null )
					{
						CarController.I.ReviveCar();	
					}
				} else
				if( adv_contoller != null )
				{
					adv_contoller.ShowRewardedVideo( MyAdvertising.RewardType.Revive );
				}
				if( CarController.I != null )
				{
					CarController.I.ReviveResetTimer();
				}
				break;


			case "revive_cancel":	
									ReviveCancel();
				break;
			
			case "item_ok_rewarded":
				if( Application.isEditor )
				{
					UpgradeReward();	break;
				}
				if( adv_contoller != null )
				{
				adv_contoller.ShowRewardedVideo( MyAdvertising.RewardType.Upgrade );
				}
				break;
			
									case "pause_to_garage":
										#if UNITY_ANDROID
										AdVedioCallBack.pause = false;
										AdVedioCallBack.garage = true;
										#endif
										ExitToGarage();
										break;
			
									case "complete_to_garage":
										#if UNITY_ANDROID
										AdVedioCallBack.garage = true;
										#endif
										if( Main.current_level.id == 0 && is_show_intro_1 )
										{
												w_intro_1.Show(false);
				                        } else						
										ExitToGarage();
										break;
			
			case "take_photo":	Debug.Log("+++ take_photo");  break;
			case "photo_back":	 	GoToBackWindow(); break;	
			case "take_photo_action":  											Debug.Log("+++ take_photo_action");  break;
			
			case "complete_screenshot_preview": 
									Debug.Log("+++ complete_screenshot_preview");  	break;
			
			case "complete_photo_back": if( Screenshoter.I != null ) 
							{
										Screenshoter.I.HideInComplete(); 
							}		
										break;
			
			case "screenshot_to_disk":	
				StartCoroutine( Screenshoter.I.Share( ShareType.to_disk ) ); break;
			case "screenshot_to_vk":    
				StartCoroutine( Screenshoter.I.Share( ShareType.to_vk ) ); break;
			case "screenshot_to_facebook":	
				StartCoroutine( Screenshoter.I.Share( ShareType.to_facebook ) );
				break;
			case "screenshot_to_twitter": 	Debug.Log("+++ screenshot_to_twitter");	 break;
			
			
			case "help":	
							#if UNITY_ANDROID
							AdVedioCallBack.pause = false;
							#endif
							if( is_tutorial_paused ) { break; }

								ShowHelp( 0, false ); 
								break;
			
			case "help_close": GoToBackWindow();	break;
			
			case "help_page_next": 
							if( help_page_index < help_items.Length - 1 && 
								help_items[help_page_index + 1].is_completed )
							{
									help_page_index++;
									ShowHelp( help_page_index, false );
							}
							break;
							
			case "help_page_prev": 
							if( help_page_index > 0 )
							{
									help_page_index--;
									ShowHelp( help_page_index, false );
							}
						break;
			
			case "tilt_toggle":
							TiltToggle();	break;
			
			case "notification_toggle": 						
							NotificationToggle();
				break;
			
			case "vibration_toggle":   VibrationToggle();	break;
			
			case "graphics_toggle": 
										GraphicsToggle();	break;
			
			case "fps_toggle":	FPSToggle();	break;
			
			case "facebook_toggle":  Debug.Log("+++ facebook_toggle");		break;
			
			case "twitter_toggle":  Debug.Log("+++ twitter_toggle");	 break;
			
			case "lang_selector": 	
							// Cheat #2
							if( Main.isExit && Translate.I != null )
							Translate.I.SwitchLang();
							
							break;
			
			case "restore_purchase": 	
							if( Purchaser.I != null )
							{
								Purchaser.I.RestorePurchases();	
				              }

							break;
			
			
			case "rate_me_now": 
			string uri = string.Empty;
			if( BridgePHP.sn == SN_PLATFORM.APP_STORE )
     {
         uri = "itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID";
      } else
      if( BridgePHP.sn == SN_PLATFORM.AMAZON )
     {
         uri = "http://www.amazon.com/gp/mas/dl/android?p=YOUR_AMAZON_PACKAGE_ID";
      } else
      if( BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY )
     {
         uri = "market://details?id=YOUR_PACKAGE_ID";
      } else
      if( BridgePHP.sn == SN_PLATFORM.WINDOWS )
     {
         uri = "ms-windows-store://review/?ProductId=YOUR_WINDOWS_PRODUCT_ID";
      } else
      if( BridgePHP.sn == SN_PLATFORM.TIZEN )
     {
         uri = "tizenstore://ProductDetail/YOUR_PACKAGE_ID";
      }
      Application.OpenURL( uri );
			counter_rate_me = -1;
			Main.SET_SecurePlayersPrefs("rm", counter_rate_me);
			
			GoToBackWindow();
			
			break;
			 
			
			
			case "rate_me_later":  GoToBackWindow();	break;
			case "rate_me_never":
								counter_rate_me = -1;
								Main.SET_SecurePlayersPrefs("rm", counter_rate_me);
			
									GoToBackWindow();	break;
			
			
			case "main_rating":  Debug.Log("+++ main_rating");  
			break;
			
			case "rating_back":  GoToBackWindow(); 
			break;
			
			case "rating_tab": 
							if( RatingController.I != null )
							{
								TabItem tab_click = 
									click_go.transform.parent.GetComponent< TabItem >();
                        		if( tab_click != null )
								{
									RatingController.I.ChangeTab( tab_click.id );
				                }
				            }
							break;
			
			case "rating_filter_world": 
									if( RatingController.I != null)
									{
										RatingController.I.ChangeSegment((int)RatingSegment.world);	
			                        }
								break;
			
			case "rating_filter_local": if( RatingController.I != null && 
							   BridgePHP.player.country_id != 0 )
							{
								RatingController.I.ChangeSegment((int)RatingSegment.country);	
			                 }
				break;
			
			case "no_money_ok":  	w_donate.Show(false);   
			break;
			
			case "no_money_cancel":
									GoToBackWindow();
									break;
			
			case "notif_ok":
							NotificationToggle( true, 1 );
							w_main_menu.Show( false );
							break;
			
			case "notif_cancel": 
							NotificationToggle( true, 0 );
							w_main_menu.Show( false );
							break;
			
			
			case "cheat_cancel":
									GoToBackWindow();
									break;
			
			case "cheat_all_lvl": 	UseCheat();
									foreach( Level level in levels )
                        			{
					                    if( level.id >= 0 && level.id <= 8 )
                     					{
					                      level.SetPoints(999);
							        	}
					                }
									RefreshGarage();
									break;
			
			case "cheat_unlock_car": 	UseCheat();
										Main.SET_SecurePlayersPrefs("c"+Main.current_car_id,1);

										RefreshGarage();
										break;
			
			case "cheat_remove_car": 	UseCheat();
										Main.DELETE_KeyPlayerPrefs("c"+Main.current_car_id);
										// Remove upgrades for car...
										foreach( ShopItem item in shop_items )
										{
											  Main.DELETE_KeyPlayerPrefs("c"+Main.current_car_id+item.buy_button.name);
										}
										Car.SetHP(100, -1);
			
										RefreshGarage();
										break;
			
			case "cheat_1000_coins": 	UseCheat();
										AddCoins(1000, null, null);
										Menu.is_magnet_pumpkins = true;
			
										RefreshGarage();
										break;
										
			case "cheat_0_coins": 		UseCheat();
										Main.DELETE_KeyPlayerPrefs("co");
										
										RefreshGarage();
										break;
			
			
			case "cheat_increase_fuel": UseCheat();
				if( Fuel.I != null )
				{
					Fuel.I.IncreaseFuel(99);	
                }
										RefreshGarage();
										break;
			
			case "cheat_decrease_fuel": UseCheat();
				if( Fuel.I != null )
				{
                 Fuel.I.DecreaseGlobalFuel();
                    Fuel.I.SetGlobalFuel(0);
                    Fuel.I.UpdateFuelValueGUI();
                }
			
										RefreshGarage();
										break;
			
			
			case "cheat_delete_in_app_purchase":   
				
				UseCheat();
			
				for(int donate_dex = 0; donate_dex < donate_items.Length; donate_dex++)
				{
					Main.DELETE_KeyPlayerPrefs( donate_items[donate_dex].gameObject.name );
				}
				
				Main.DELETE_KeyPlayerPrefs("dis_adv");
				Main.DELETE_KeyPlayerPrefs("amf");
				
				for( int dex = 1; dex < 5; dex++ ) // Promo items...
				{
						Main.DELETE_KeyPlayerPrefs("promoPack"+dex);
				}
				
				Main.DELETE_KeyPlayerPrefs("first_donate_and_attempts");
				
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
								ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
								break;
			
			case "cheat_unity_ads":
				if (UnityEngine.Advertisements.Advertisement.isInitialized) {
					if (UnityEngine.Advertisements.Advertisement.IsReady(MyAdvertising.unity_default_zone) ) 
					{
					UnityEngine.Advertisements.Advertisement.Show (MyAdvertising.unity_default_zone);
					
					Main.DebugLog("ADV: SHOW UnityADS!");						
						}
					}
				
				break;
				
			
			case "cheat_rewarded_unity_ads":
				if (UnityEngine.Advertisements.Advertisement.isInitialized) {
									if (UnityEngine.Advertisements.Advertisement.IsReady(MyAdvertising.unity_reward_zone)) 
									{
										UnityEngine.Advertisements.Advertisement.Show (MyAdvertising.unity_reward_zone);
										
										Main.DebugLog("SHOW UnityADS!");		
									}
				
				}
				
			break;
			
			
			case "cheat_rewarded_chartboost":
								if( ChartboostSDK.Chartboost.isInitialized() && ChartboostSDK.Chartboost.hasRewardedVideo( ChartboostSDK.CBLocation.Default ) )
								{
									ChartboostSDK.Chartboost.showRewardedVideo (ChartboostSDK.CBLocation.Default);

								Main.DebugLog("SHOW Charstboost!!!");
								}
								break;
			
			case "cheat_rewarded": 		adv_contoller.ShowRewardedVideo( MyAdvertising.RewardType.None ); 
										break;
			case "cheat_reset_rewarded": PlayerPrefs.DeleteKey("reward_time");
										PlayerPrefs.DeleteKey("donate_reward_time");
										PlayerPrefs.DeleteKey("revive_reward");
										PlayerPrefs.DeleteKey("upgrade_reward");
										PlayerPrefs.DeleteKey("fuel_reward");
			break;
			
			case "cheat_unity_iap_promo_1": 	adv_contoller.ShowPromo( 1, true );	break;
			case "cheat_unity_iap_promo_2": 	adv_contoller.ShowPromo( 2, true );	break;
			case "cheat_unity_iap_promo_3": 	adv_contoller.ShowPromo( 3, true );	break;
			case "cheat_unity_iap_promo_4": 	adv_contoller.ShowPromo( 4, true );	break;
			
			case "cheat_test_notification":	
							MyNotifications.PushLocalStart( DateTime.Now.AddSeconds(30), Translate.I.DoTranslate("NOTIF_1"),"3days", 1 ); break;
			
			case "cheat_rate_me":	w_rate_me.Show(false); break;
			
			case "fuel_low_cancel": 
				w_garage.Show( false ); 
				break;
			
			case "hp_info_cancel": 
				w_garage.Show( false ); 
				break;
			
			case "hp_info_button": 
            	AdVedioCallBack.garage = false;
            	w_hp_info.Show( false ); 
				break;
			
			case "google_play_toggle":	Debug.Log("+++ google_play_toggle");	
				break;
			
			case "google_play_achievements":	Debug.Log("+++ google_play_achievements");	
				break;
			
			case "google_play_rating":	
								if( Social.localUser.authenticated )
								{
									Social.ShowLeaderboardUI();
								}
								break;

			case "save_local":
										ConfirmSaves( false );
										break;

			case "save_server":
										ConfirmSaves( true );
										break;

			case "saves_confirm_ok":
										SETSaves( is_selected_server_save );
										break;

			case "saves_confirm_cancel":
										GoToBackWindow();
										break;
			case "unlock_ok":			is_unlock_full_game = true;
                						w_map.Show(false);	
								break;

			case "unlock_cancel":		
										w_map.Show(false);	
								break;
			

			case "bonus_1000_close":	
				GoToBackWindow();
				break;
			case "go_to_google_play":	
				Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID");
				break;
			
			case "go_to_appstore":	
				Application.OpenURL("https://itunes.apple.com/app/idYOUR_APP_STORE_ID");
				break;

			// Action from special_pack_2!!!
			case "starter_pack_button":
				if( Purchaser.I != null )
				{
					Purchaser.I.InitializePurchasing();	
				}

				if( is_starter_pack )
				{
					w_starter_pack.Show( false );
				} else
				if( is_special_pack_2 )
				{
				  	w_special_pack_2.Show( false );
				}
				break;

			case "halloween_pack_button":
				if( Purchaser.I != null )
				{
					Purchaser.I.InitializePurchasing();	
                }
				
				w_halloween_pack.Show( false );
				break;

			case "starter_pack_close":
				GoToBackWindow();
				break;

			case "special_pack_2_close":
				GoToBackWindow();
				break;

			case "halloween_pack_close":
				GoToBackWindow();	
				break;

			default:	
									
						break;
		}

		isNullClick = true;
		
			}
}
