/*
 * Implements the end-of-level coroutine for CarController. It freezes input, computes the coin
 * reward from points and car HP, then updates stored points, distance, pumpkins, attempts, HP,
 * achievements and offer flags, logs analytics and sends results through BridgePHP. A win then
 * plays the cutscene selected by the Finish component on finish_collider, timing accel changes
 * with WaitForSeconds. Finally it fades audio, takes a screenshot, waits and fills the results
 * window on Menu.I, starting ShowHP and CountStatsAndStopVideo. Reward and window work require
 * both Menu.I and Main.current_level to be non-null, while the cutscene and delays run regardless.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI ;

public partial class CarController : MonoBehaviour {

	// Функции Которые отрабатываються после завершения уровня

	IEnumerator GameOver()
	{
		// race_time is reset so that a lost run keeps 0 and the time label shows "- - -".
		race_time = 0;
		int time_diff_ghost = 0;
		int car_distance = 0;
		int distance_old_race = 0;
		int survival_distance = 0;
	
		bool is_new_record_for_map = false;
		bool is_new_race_time = false;
		
		// HP is captured before any SetHP call below, so the reward and the window show this run's
		// HP.
		int car_hp_count = Car.GetHP (-1);
		// current_points is the stored best from before this run; 0 marks a level not yet cleared.
		int current_points = Main.current_level != null ? Main.current_level.GetCurrentPoints () : 0;
		int reward = 0;
		
		bool play_as_special_car = false;

		if (is_finished)
			finish_time = Time.time;

		is_gameover = true;
		accel = 0;
		steer = 0;

		Main.DebugLog ("Finished. Dist: " + car_real_distance + ", Fuel: " + fuel + " (" + fuel / max_fuel * 100 + "%)");

	if (Menu.I != null && Main.current_level != null) {
		// True when the car id is one below the level id, e.g. car 4 on level 5; this gates
		// distance saving, HP wear, task values and the record stamp.
		play_as_special_car = Main.current_car_id == Main.current_level.id - 1;
		// Points are scaled by HP percent and doubled with the doubler: 300 points at 50 HP gives
		// 150, or 300 doubled.
		reward = Mathf.RoundToInt(points * (car_hp_count 

		/ 100f)) * (Menu.is_coins_doubler ? 2 : 1);

			if (WindowGUI.current == Menu.I.w_help)
				TutorialTaskCancel ();

			// A first win on level 0 guarantees at least the price of cars[0], e.g. 90 coins
			// against a price of 400 becomes 400.
			if (Main.current_level.id == 0 && is_finished && current_points == 0)
			{
				if (reward < Main.I.cars [0].price)
					reward = Main.I.cars [0].price;			
			}

			// The reward is credited here, before any cutscene or window delay.
			Menu.I.AddCoins (reward, "Reward", "Level_" + Main.current_level.id) ;

			// A survive run may save a higher score without finishing; other levels need a win,
			// and both only beat the stored points.
			if ((is_finished || Main.current_level.is_survive) && 
			    points > current_points) {
				Main.current_level.SetPoints (points);
			}

			if (Main.current_level.is_halloween)
			{
				// pumpkinz
				
				if (pumpkins_kill > Main.current_level.GetPumpkins())
				{
					Main.current_level.SetPumpkins (pumpkins_kill) ;
				}


				// The Halloween attempt total is shared across levels; the pack popup is flagged
				// only at 5, 15 and 30.
				int attemps_halloween = Level.GetTotalHalloweenAttemps() + 1;
				Level.SetTotalHalloweenAttemps(attemps_halloween);
				

				if (!Menu.is_magnet_pumpkins && BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY)
				{
					if(attemps_halloween == 5 || attemps_halloween == 15 || attemps_halloween == 30 )
					{
						Menu.is_halloween_pack_show_popup = true;
					}
				}
			}

			if (Main.current_level.id == 0)
			{
				Menu.is_show_intro_1 = is_finished && current_points == 0;		
			}

			// Distance is tracked only when the level has a length or is a survive level,
			// otherwise car_distance stays 0.
			if (level_length != 0 || Main.current_level.is_survive) {

				car_distance = Mathf.RoundToInt(car_real_distance);

				// A win counts as the full length, so rounding cannot leave a finished run below
				// 100%.
				if (is_finished && level_length != 0)
				{
					car_distance = level_length;
				}

				if (Main.current_level.is_survive || play_as_special_car)
				{
					// survival_distance ends as the larger of the stored and current distance,
					// e.g. stored 480 and current 520 saves and keeps 520.
					distance_old_race = survival_distance = Main.current_level.GetDistance();
					if (car_distance > distance_old_race)
					{
						Main.current_level.SetDistance(car_distance);
						survival_distance = car_distance;
					}
				}


				// distance_old_race is 0 here when no stored distance was loaded or the stored one
				// is 0.
				if (Main.current_level.is_random_lvl && distance_old_race == 0)
				{
					Main.current_level.CheckRandomLvlNotificatons();
				}
			}
			// Mathf.Lerp clamps t to 0..1; with middle_hp 70, a quarter of the level gives 92.5,
			// cast to 92, and level_length 0 gives 100.
			int new_car_hp = (int)Mathf.Lerp(100f, Car.middle_hp, level_length != 0 ? car_distance / (float)level_length : 0f);
			// Only the matching car or the last car takes wear: a win sets min_hp, a loss sets
			// new_car_hp, each applied only when that test shows a value below the current HP.
			if ((play_as_special_car || Main.current_car_id == Main.I.cars.Length - 1) && (new_car_hp < car_hp_count || is_finished && Car.min_hp < car_hp_count))
				Car.SetHP(is_finished ? Car.min_hp : new_car_hp, -1);

            // These counters are saved on every end, won or lost.
            Achievement.SaveCount((int)AchivType.ZOMBIES_KILL, zombies_kill);
            Achievement.SaveCount((int)AchivType.BIRDS_KILL, birds_kill);
            Achievement.SaveCount((int)AchivType.FLIPS, total_flips);

            if (is_gameover_with_crush)
                Achievement.SaveCount((int)AchivType.CRASH_CAR, 1);

			if (is_finished && Main.current_level.is_random_lvl)
				Achievement.SaveCount((int)AchivType.RANDOM_RACES, 1);

			// Attempts are counted only while the level has no stored points, for levels up to 8
			// with the matching car, or any extreme or Halloween level.
			if (current_points == 0 && 
				( (Main.current_level.id <= 8 && play_as_special_car) || Main.current_level.is_extreme || Main.current_level.is_halloween) )
			{
				int attempts_temp = Main.current_level.GetAttempts() + 1 ;
				Main.current_level.SetAttempts(attempts_temp);
				
				if(BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY ||
				   BridgePHP.sn == SN_PLATFORM.APP_STORE||
				   BridgePHP.sn == SN_PLATFORM.AMAZON)
				{
				// On level 1 the starter pack turns on from the third failed attempt, with popups
				// on attempts 3 and 7; a win or an existing key turns it off.
				if (Main.current_level.id == 1)
				{
					if(!is_finished && !Main.HAS_KeyPlayersPrefs("d6"))
					{
					    if(attempts_temp >= 3)
						{
							Menu.is_starter_pack = true;
						}
						
						if(attempts_temp == 3 || attempts_temp == 7 )
						{
							Menu.is_starter_pack_show_popup = true;
						}
					}
					else
					{
						Menu.is_starter_pack = false;
					}
				}
				else if (Main.current_level.id == 2 && BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY)
				{
						// On level 2 a win flags one promo, and a second failed attempt without
						// the key flags the other.
						if(is_finished) {
							Menu.is_promo_pack3_show = true;
						}
						else if(!is_finished &&  attempts_temp == 2 && !Main.HAS_KeyPlayersPrefs("d6"))
						{
							Menu.is_promo_pack4_show = true;
						}
				}
				else if (Main.current_level.id == 3)
				{
						// Level 3 enables its pack from the second failed attempt and shows the
						// popup on attempts 2 and 7.
						if(!is_finished && !Main.HAS_KeyPlayersPrefs("d7"))
						{
						    if(attempts_temp >= 2)
							{
								Menu.is_special_pack_2 = true;
							}
							
						    if(attempts_temp == 2 || attempts_temp == 7 )
							{
								Menu.is_special_pack_2_show_popup = true;
							}
						}
						else
						{
							Menu.is_special_pack_2 = false;
						}
				}
				}
				
				// A first clear adds 30% of the maximum fuel, e.g. RoundToInt(20 * 0.3) = 6.
				if (is_finished && Fuel.I != null)
					Fuel.I.IncreaseFuel(Mathf.RoundToInt(Fuel.fuel_max  * 0.3f));
			}

		if (is_finished)
			{
				Menu.is_load_map = true;
			
				if(current_points == 0 )
						Level.last_finished = Main.current_level.id;
			
				// Task values are written only for three-task levels played with the matching car.
				if(Main.current_level.tasks.Length == 3 && play_as_special_car) 
				{
					Level.SetTaskValue( TaskType.ZombiesKill, zombies_kill, -1 );
					Level.SetTaskValue( TaskType.BirdsKill, birds_kill, -1 );
					Level.SetTaskValue( TaskType.Flips, total_flips, -1 );
				}


				// race_time counts hundredths of a second: 62.5 s gives 6250.
				race_time = Mathf.RoundToInt( (finish_time - start_time) * 100f );
				
				if(ReplayController.I != null)
				{
				  int old_race_time = Main.current_level.GetRaceTime();
					Main.DebugLog("Race time: " +  race_time + ", old_race_time: " + old_race_time);
				if(Main.current_level.is_playable_with_ghost &&  is_record_path == true)
				{
				// Runs of 60 s or less, i.e. race_time up to 6000, never store a ghost; longer
				// runs store one when faster than the old time or when none is stored.
				if(race_time / 100f > 60f)
				{				
					if(  race_time < old_race_time || old_race_time == 0  )
					{
				
					is_new_record_for_map = true;

					Main.current_level.SetRaceTime(race_time);
					Main.current_level.SetReplayPointsTEMP(points);
					Main.current_level.SetReplayPathTEMP( ReplayController.I.GenerateJsonPath() );

                    is_new_race_time = true;
					}

				}
				else
				{
					Main.DebugLogError("Very short level - not write ghost.");
				}
					if(is_play_with_ghost &&  ReplayController.current_replay != null)
					{
						Main.DebugLog("current_replay.time: " + ReplayController.current_replay.time );
						
						// A negative difference is a win over the ghost: 6250 against 6400 gives
						// -150.
						time_diff_ghost = race_time - ReplayController.current_replay.time;
						
						Main.DebugLog("Win: " + (race_time < ReplayController.current_replay.time));
						
						if(time_diff_ghost < 0)
							Achievement.SaveCount((int)AchivType.WIN_GHOST, 1);
						
								Achievement.SaveCount(14, 1);
						
					}
				}
				}
				
				// aPP rEVIEW sTART

				if(Menu.counter_rate_me != -1)
				{
				  // -1 disables the rate prompt; a first clear of a ghost level sets the counter
				  // to 10, other wins add 2.
				  if(current_points == 0 && Main.current_level.is_playable_with_ghost)
				  {
					Menu.counter_rate_me = 10;
				  }
				  else
				  {
					Menu.counter_rate_me += 2;
				  }
				  
					Menu.is_already_show_rate_me = false;
				}	
				// aPP rEVIEW fINISH
				
				
				if (ReplayController.I != null && is_play_with_ghost && Main.current_level.is_playable_with_ghost)
					Main.AnalyticsLevel(LevelStatus.Complete ,  points, true, time_diff_ghost < 0 ? "win" : "loss", 0);
				else
					Main.AnalyticsLevel(LevelStatus.Complete,  points, false, string.Empty, 0);

				if(current_points == 0 &&  
				   ((Main.current_level.id <= 8 &&  play_as_special_car) || Main.current_level.is_extreme || Main.current_level.is_halloween) )
				{
					Main.AnalyticsLevelCompleteAttempts();
				}
			}
			
			else
			{
				// A loss reports progress clamped to 0..100, e.g. 250 of 1000 m gives 25.
				float progress = Mathf.Clamp(level_length != 0 ? (car_distance / (float)level_length) * 100 : 0f, 0f, 100f);
				
				if (ReplayController.I != null && is_play_with_ghost && Main.current_level.is_playable_with_ghost)
					Main.AnalyticsLevel(LevelStatus.Fail, points, true, "loss", (int)progress);
				else
					Main.AnalyticsLevel(LevelStatus.Fail,  points, false, string.Empty, (int)progress);
			}
			
		if(BridgePHP.I != null)
		{
		if(is_finished &&  is_new_record_for_map ) 
		{
			// A new ghost record waits 0.3 s and sends points with race_time; otherwise survive
			// levels send car_distance and others send only the level.
			yield return new WaitForSeconds(0.3f);
			BridgePHP.I.StartUser(WWW_MODE.SAVE_RESULTS, new object[] {Main.current_level, points, race_time} );

		}
		else
		{
			if(Main.current_level.is_survive)
				BridgePHP.I.StartUser(WWW_MODE.SAVE_RESULTS, new object[] {Main.current_level, car_distance} );
			else
				BridgePHP.I.StartUser(WWW_MODE.SAVE_RESULTS, new object[] {Main.current_level} );
		}
		
		// Survive levels report their best distance, others report 0.
		if(BridgePHP.sn == SN_PLATFORM.APP_STORE || BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY)
			BridgePHP.I.ReportScoreAll( Main.current_level.is_survive ? survival_distance : 0);
		}
		}

			if (is_finished) 
			{
				// The Finish component on the crossed collider picks the cutscene; without one the
				// code goes straight to the results delay.
				Finish finish = finish_collider.GetComponent<Finish>();


				// Each case steers the car through timed accel changes; a case that does not zero
				// accel leaves its last value in place.
				if (finish) { switch (finish.type) 
					{
					case FinishType.tutorial :
						if (CurrentSpeed < 40) 
						{
							accel = 1.05f;
						} 
						else
						{
							accel = 0.5f;
						}

						if (finish.obj_for_activate != null)
						{
							water_splash = finish.obj_for_activate;
						}

						yield return new WaitForSeconds(1f);
						accel = 0;
						break;
						
					case FinishType.tunnel :

						accel = 1.5f;
						yield return new WaitForSeconds(1f);
						CreateScreenShot();
						accel = 0;
						break;
						
					case FinishType.bunker_standart :

						SoundScript.PlaySound(SoundScript.Beep);
						accel = -1f;
						yield return new WaitForSeconds(0.8f);
						accel = 1.3f;
						finish.OpenDoors();
						CreateScreenShot();
						yield return new WaitForSeconds(2f);
						accel = -1f;
						finish.CloseDoors();
						break;
						
					case FinishType.forest_camp :
						accel = 1.1f;
						yield return new WaitForSeconds(1f);
						CreateScreenShot();
						break;
						
					case FinishType.air_balloon :

						// Throttle drops as arrival speed rises: speed 20 gives 1.4, speed 55
						// gives 1.
						if (CurrentSpeed < 30)
						{
							accel = 1.4f;
						}
						else if (CurrentSpeed < 50)
						{
							accel = 1.25f;
						}
					    else if (CurrentSpeed < 65)
						{
							accel = 1f;
						}
						else
						{
							accel = 0.9f;
						}

						yield return new WaitForSeconds(3f);

						// One more second is given when the car is still faster than 5 after three
						// seconds.
						if (CurrentSpeed > 5)
						{
							yield return new WaitForSeconds(1f);
						}

						accel = 0;

						if (finish.obj_for_activate) 
						{
							AirBalloon airB = finish.obj_for_activate.GetComponent<AirBalloon>();
							if (airB) 
							{
								airB.enabled = true;
								airB.Activate();
							}
						} 
						else
						{
							Main.DebugLogError("Not find air_balloon.");
						}

						break;
					case FinishType.plane_an_72 :

						accel = 0.5f;
						yield return new WaitForSeconds(4f);

						break;
					case FinishType.tank :
						accel = 1.1f;
						yield return new WaitForSeconds(1.5f);

						finish.TankFire();
						CreateScreenShot();
						break;
					case FinishType.barge :

						accel = 1f;
						yield return new WaitForSeconds(1.5f);
						accel = 0;
						
						if (finish.obj_for_activate) 
						{
							Barge barge = finish.obj_for_activate.GetComponent<Barge>();
							if (barge)  barge.enabled = true;
							SoundScript.PlaySound(SoundScript.ForestShip);
						}
						
						yield return new WaitForSeconds(1f);

						break;
					case FinishType.mi6 :
						accel = 1f;



						// Slow arrivals under speed 20 get 3 s of throttle instead of 1.5 s.
						yield return new WaitForSeconds(CurrentSpeed < 20 ? 3f : 1.5f);
						accel = 0;

						
						if (finish.obj_for_activate) 
						{
							Helicopter heli = finish.obj_for_activate.GetComponent<Helicopter>();
							if (heli) heli.enabled = true;
						}
						
						yield return new WaitForSeconds(1f);
						break;
						
					case FinishType.space_rocket :


						// The rocket sequence fades audio in 1 s, hides the camera when the rocket
						// object is set, hides the gameplay window and waits 14.6 s in total.
						additional_finish_max_dist = 4.5f;

						accel = 1f;

								if (myaudio.isPlaying)
								     StartCoroutine(Main.I.FadeAudio(myaudio, 1f, Fade.Out));
								
								if (SoundScript.RaceMusic.isPlaying)
									StartCoroutine(Main.I.FadeAudio(SoundScript.RaceMusic, 1f, Fade.Out));

								SoundScript.PlaySound(SoundScript.FinalScene);


							yield return new WaitForSeconds(1.2f);
						CreateScreenShot();
						yield return new WaitForSeconds(1f);
						accel = 0;

						if (finish.obj_for_activate) 
						{
							camtrans.gameObject.SetActive(false);

							SpaceRocket rocket = finish.obj_for_activate.GetComponent<SpaceRocket>();
							if (rocket) rocket.enabled = true;
						}

						if (Menu.I != null) Menu.I.w_gameplay.Hide();

						yield return new WaitForSeconds(12.4f);
						break;


				case FinishType.forest_water :
					accel = 1.01f;
					
					Main.DebugLog( CurrentSpeed + " = " + accel);
					
					float finish_delay = 0;
					
					// Faster arrivals stop sooner: speed 45 waits 1 s, speed 30 waits 2 s.
					if (CurrentSpeed > 50)
					{
						finish_delay = 0.7f;
					}
					else if (CurrentSpeed > 35)
					{
						finish_delay = 1f;
					}
					else
					{
						finish_delay = 2f;
					}
					
					yield return new WaitForSeconds(finish_delay);
					accel = 0;
					break;
						
					case FinishType.none :
						break;
					}
				}
			}

				// A win waits 1.2 s before the screenshot, a loss does not wait.
				float advDelay = is_finished ? 1.2f : 0;

				// The window then follows after 1.5 s on a win, 0 s when a revive is available,
				// and otherwise 2 s.
				float time_to_load_complite_w = is_finished ? 1.5f : is_revive_available ? 0  : 2;

				if (advDelay > 0)
					yield return new WaitForSeconds(advDelay);

				if (myaudio.isPlaying)
						StartCoroutine(Main.I.FadeAudio(myaudio, 1f, Fade.Out));
				
				if (SoundScript.RaceMusic.isPlaying)
					StartCoroutine(Main.I.FadeAudio(SoundScript.RaceMusic, 2f, Fade.Out));

				CreateScreenShot();

				yield return new WaitForSeconds(time_to_load_complite_w);

						ClearHints();

						// This flag is set after the wait even if no window gets filled below.
						is_show_results_window = true;
				
						if (Menu.I != null && Main.current_level != null) 
						{
								if (Fuel.I != null)
								Fuel.I.enabled = true;

								// Restart is hidden after a level-0 win, with global fuel at 0 or
								// less, or after a random-level win.
								if( (is_finished && Main.current_level.id == 0) ||
							    Fuel.GetGlobalFuel() <= 0 || (Main.current_level.is_random_lvl && is_finished ) )
							{
								Menu.I.restart_button.SetActive (false);
							} 
							else 
							{
								Menu.I.restart_button.SetActive (true);
							}


								if (is_finished && is_play_with_ghost)
								{
										SetDeltaTimeLabel(time_diff_ghost);

										Menu.I.complete_title_label.text = 
											time_diff_ghost < 0 ? Translate.I.DoTranslate("WIN") : Translate.I.DoTranslate("LOSS");

										if(ReplayController.current_replay != null) 
										{
											Menu.I.play_with_ghost_block.SetActive(true);

											string ghost_info = ReplayController.current_replay.name;

											string player_name = BridgePHP.player.name;

											string vs_color = "<color=#EEBAB4FF>vs</color> \n";

											string players_nicknames = player_name + " " + vs_color + ghost_info;

											Menu.I.ghost_players_nicknames.text = players_nicknames;
									} 
									else 
									{
										Menu.I.play_with_ghost_block.SetActive(false);
									}
								}
								else
								{
								Menu.I.complete_delta_time_label.gameObject.SetActive(false);
							   Menu.I.complete_title_label.text = Translate.I.DoTranslate("RESULTS");

							   Menu.I.play_with_ghost_block.SetActive(false);
								}

								// Survive levels leave the bar empty; 250 of 1000 m scales it to
								// 0.25 of complete_distance_progress_scale.
								float distance_progress_value = level_length != 0 ? (float)car_distance / (float)level_length : 0f;


								if ( Main.current_level.is_survive) 
							 {
								distance_progress_value = 0;
							 }

							Vector3 complete_distance_progress_scale  = Menu.I.complete_distance_progress.localScale;
							complete_distance_progress_scale.x =  Menu.complete_distance_progress_scale  * distance_progress_value; 
							Menu.I.complete_distance_progress.localScale =  complete_distance_progress_scale;

							// The previous-run marker needs a loaded non-zero distance below the
							// full length on a non-survive level; 600 of 1000 sets it 60% along.
							if(distance_old_race != 0  && distance_old_race != level_length && !Main.current_level.is_survive)
							{
								float old_race_progress_value = (float)distance_old_race / (float)level_length;
								Vector3 complete_distance_last_progress_local_pos = Menu.I.complete_distance_last_progress.localPosition;

								complete_distance_last_progress_local_pos.x = Mathf.Lerp(Menu.complete_distance_last_progress_start_pos , 
								                                                         Menu.complete_distance_last_progress_end_pos,
								                                                         old_race_progress_value);

								Menu.I.complete_distance_last_progress.localPosition = complete_distance_last_progress_local_pos;
								Menu.I.complete_distance_last_progress.gameObject.SetActive(true);
							}
							else
							{
								Menu.I.complete_distance_last_progress.gameObject.SetActive(false);
							}

							// The HP block is hidden while filled and re-enabled only after ShowHP
							// starts.
							Menu.I.complete_hp_block.gameObject.SetActive(false);
							Menu.I.complete_hp_value.text = car_hp_count + "%";
							// HP tints from red at 0 to shop_item_green at 100.
							Color hp_color = Color.Lerp(Color.red, Menu.I.shop_item_green, car_hp_count / 100f);
					
							Menu.I.complete_hp_value.color = hp_color;

							float distance_km_progress = Mathf.Clamp(distance_progress_value * 100f, 0f, 100f);

							Menu.I.complete_points_label.text = points.ToString();
							// The coins label starts at 0; reward is handed to
							// CountStatsAndStopVideo at the end.
							Menu.I.complete_coins_label.text = "0";
							Menu.I.complete_coins_doubler_icon.SetActive(Menu.is_coins_doubler );
							Menu.I.complete_distance_label.text = level_length!= 0 ? string.Format("{0:0.00} %", distance_km_progress) : "- - -";
							Menu.I.complete_kill_zombies_label.text = zombies_kill.ToString()  + 
								(Main.current_level.is_survive ? string.Empty  :  ("/" +  count_all_zombie_on_level.ToString() ) ) ;

							// race_time 6250 shows as 1:02.50: (int)62.5 / 60 = 1 minute and 62.5
							// % 60 = 2.5 seconds.
							Menu.I.complete_time_label.text =  race_time == 0 ? "- - -" :
								string.Format("{0}:{1:00.00}", ((int)(race_time / 100f) / 60), (race_time / 100f) % 60);
							
							Menu.I.coins_rewarded_label.gameObject.SetActive(false);
						
						if(BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY ||
						   BridgePHP.sn == SN_PLATFORM.APP_STORE ||
						   BridgePHP.sn == SN_PLATFORM.AMAZON )
						{
							// The ad bonus is 20% of the reward rounded to a multiple of 5: 150
							// gives 30, 30 gives 5, which is below the 10 needed to offer it.
							Menu.coins_rewarded = (int)Mathf.Round((reward * 0.2f) / 5f) * 5;
							
							if(!Menu.is_coins_doubler &&
							 Main.current_level.id != 0 &&
							Menu.coins_rewarded >= 10 && 
							Menu.I.adv_contoller.IsRewardAvailable()) 
						{
							Menu.I.coins_rewarded_label.gameObject.SetActive(true);
								Menu.I.CoinsRewardSetLabel();
						}
						}

						if (is_multiplayer)
						{

						}
						else
						{
							// Regular levels always use the default block; survive and Halloween
							// levels use it only on PC_STEAM.
							Menu.I.complete_default_block.SetActive
							(
								!Main.current_level.is_survive && !Main.current_level.is_halloween ||
								 (Main.current_level.is_halloween || Main.current_level.is_survive) && BridgePHP.sn == SN_PLATFORM.PC_STEAM
							);

							// The rating block is for survive and Halloween levels on any platform
							// except the three listed.
							Menu.I.complete_surv_rating_block.SetActive
							(
								(Main.current_level.is_survive||  Main.current_level.is_halloween) && (BridgePHP.sn != SN_PLATFORM.PREMIUM_NO_WWW  ) &&
								BridgePHP.sn != SN_PLATFORM.WEBGL_PORTALS  && 

								BridgePHP.sn != SN_PLATFORM.PC_STEAM
							);

							Menu.I.complete_multiplayer.SetActive (false);
						}

							if (Main.current_level.is_survive)
							{
								// BEST shows the larger of this run and the stored distance.
								Menu.I.complete_surv_distance_label.text =
									"<color=#D9421EFF>" +
									car_distance +  " " +
									Translate.I.DoTranslate("METR") + ".</color> <color=#A65E1DFF>" +

									"(" + Translate.I.DoTranslate("BEST").ToLower() + ": " +
									(car_distance > distance_old_race ? car_distance : distance_old_race) 
									+ " " +  Translate.I.DoTranslate("METR") + ".)</color>" ;

								Menu.I.complete_surv_distance_icon_block.SetActive (true);
								Menu.I.complete_time_icon_block.SetActive (false);

								Menu.I.pumpkin_icon_block.SetActive (false);
								
							} 
						   else if (Main.current_level.is_halloween)
							{
								Menu.I.pumpkin_label.text = 
							    pumpkins_kill + "/" + Main.current_level.GetPumkinsMAX();

								Menu.I.pumpkin_icon_block.SetActive (true);


								Menu.I.complete_surv_distance_icon_block.SetActive (false);
								Menu.I.complete_time_icon_block.SetActive (false);
							}
							else
							{
								Menu.I.complete_time_icon_block.SetActive (true);
								Menu.I.complete_surv_distance_icon_block.SetActive (false);
								Menu.I.pumpkin_icon_block.SetActive (false);
							}

						Menu.I.UpdateAchievements();
						Main.current_level.UpdateParams();

						Menu.I.complete_stars_block.SetActive(is_finished && Main.current_level.tasks.Length > 1 );

						Menu.I.mission_complete_stamp.gameObject.SetActive (is_finished && !is_multiplayer && !Main.current_level.is_halloween);
						// The stamp shows for a longer survive distance, a higher score with the
						// matching car on a non-random win, or a new ghost race time.
						bool is_time_to_show_new_record_stamp =
							(Main.current_level.is_survive && car_distance > distance_old_race) ||
								(is_finished  && play_as_special_car && points > current_points && !Main.current_level.is_random_lvl) || 
								is_new_race_time;

						Menu.I.new_record_stamp.gameObject.SetActive (is_time_to_show_new_record_stamp);

						// Levels 1 to 8 lost with another car name cars[id - 1]; the length check
						// keeps that index valid.
						if(!is_finished &&
						   Main.current_level.id > 0 &&	Main.current_level.id <= 8 && 
						   !play_as_special_car && Main.I.cars.Length >= Main.current_level.id
						   )
						{
							Menu.I.recommended_car_block.SetActive (true);
							Menu.I.recommended_car_name.text = Main.I.cars [Main.current_level.id - 1].name;
						} else {
							Menu.I.recommended_car_block.SetActive (false);
						}

						if(Menu.I.capture_video_share != null)
						{
						Menu.I.capture_video_share.SetActive(false);							
						}
						
						Menu.I.complete_screenshot_block.SetActive(false);
						
						Menu.I.complete_main_block.SetActive(true);					
						// The interstitial ad is requested right after the window is shown.
						Menu.I.w_complete.Show( false );

						// Show interstitial
						Menu.I.adv_contoller.AdMobShow();

						if(Screenshoter.I != null)
						{
							Screenshoter.I.complete_screenshot_renderer.gameObject.SetActive(false);
							if(BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY||
							   BridgePHP.sn == SN_PLATFORM.APP_STORE ) {
							Screenshoter.I.ShowInCompleteSmallPreview();
							}
						}
						
						StartCoroutine( ShowHP(Menu.I.complete_hp_block) );
						Menu.I.complete_hp_block.gameObject.SetActive(true);

					
					// Stat counting starts last, after the window and HP block are active.
					StartCoroutine( CountStatsAndStopVideo( Menu.I.complete_coins_label, reward ) );
				}
	}
}
