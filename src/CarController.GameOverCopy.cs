/*
 * Ends a race as a Unity coroutine, first settling its outcome and then playing the finish scene
 * and showing the results window. The outcome step computes the coin reward and updates the
 * level's stored points, pumpkins, distance and race time, along with car HP, achievements,
 * promo-pack flags, analytics and the server save. It then plays an animation chosen by the finish
 * object's type, moving the car by setting accel between yields. After that it fades the audio,
 * takes a screenshot and fills the results window. is_finished picks most branches, and locals set
 * in the first half (final_coins, car_distance, distance_old_race, delta_time, race_time) are
 * reused to fill the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class CarController : MonoBehaviour 
{
	IEnumerator gameover ()
	{
		// Reset so an unfinished run keeps 0, which the time label at 665 shows as "- - -".
		race_time = 0;

		int delta_time = 0;
		int car_distance = 0;
		int distance_old_race = 0;
		int survival_distance = 0;
		bool is_save_ghost = false;
		bool is_new_race_time = false;
		int HPValue = Car.GetHP();
		// Read before SetPoints at 56 can raise it, so every later curr_coins == 0 check sees the
		// points stored before this race and treats zero as a first completion.
		int curr_coins = (Main.current_level != null) ? Main.current_level.GetCurrentPoints() : 0;
		int final_coins = 0;
		bool play_as_special_car = false;

		if(is_finished)
		{
			finish_time = Time.time;
		}

		is_gameover = true;
		
		// Input is cut here; the finish cases below take over accel to drive the car through the
		// finish scene.
		accel = 0;
		steer = 0;

		Main.DebugLog("Finished. Dist: "+car_real_distance + ", Fuel: " + fuel + " ("+(fuel/max_fuel*100)+ "%)");
		
		if(Menu.I != null & Main.current_level != null)
		{
			// The special car is the one whose id is the level id minus one, e.g. level 3 pairs
			// with car 2; 723 uses the same pairing to name the recommended car.
			play_as_special_car = (Main.current_car_id == Main.current_level.id-1);
			// Coins scale with remaining HP and are doubled with the doubler, e.g. 200 points at
			// 75 HP gives 150, or 300 doubled.
			final_coins = Mathf.RoundToInt(points * (HPValue / 100f)) * ((Menu.is_coins_doubler) ? 2 : 1);
			Debug.Log("+++ final_coins:" + final_coins);
			
			if(Menu.I.w_help == WindowGUI.current)
			{
				TutorialTaskCancel();
			}
			// On the first finish of level 0, the reward is raised to at least the price of car 0.
			if(Main.current_level.id == 0 && is_finished && curr_coins == 0 && final_coins < Main.I.cars[0].price)
			{
				final_coins = Main.I.cars[0].price;
			}
			
			Menu.I.AddCoins(final_coins, "Reward", "Level_" + Main.current_level.id.ToString());

			// The stored points only go up, and only for a finished run or a survival level.
			if(is_finished || Main.current_level.is_survive)
			{
				if(points > curr_coins)
				{
					Main.current_level.SetPoints(points);
				}
			}
			if(Main.current_level.is_halloween)
			{
				if(pumpkins_kill > Main.current_level.GetPumpkins())
				{
					Main.current_level.SetPumpkins(pumpkins_kill);
				}
				
				// The Halloween attempt counter is global rather than per level; the pack popup
				// fires on attempts 5, 15 and 30 when the pumpkin magnet is not owned.
				int attempsHalloween = Level.GetTotalHalloweenAttemps() + 1;
				Level.SetTotalHalloweenAttemps(attempsHalloween);

				if( !Menu.is_magnet_pumpkins && BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY)
				{
					if(attempsHalloween == 5 || attempsHalloween == 15 || attempsHalloween == 30)
					{
						Menu.is_halloween_pack_show_popup = true;
					}
				}
			}
			
			if(Main.current_level.id == 0)
			{
				Menu.is_show_intro_1 = is_finished && curr_coins == 0;
			}
			
			if(level_length != 0 || Main.current_level.is_survive)
			{
				// Distance in whole units; a finished run on a level with a length counts as the
				// full level_length, whatever the real distance was.
				car_distance = Mathf.RoundToInt(car_real_distance);
				
				if(is_finished && level_length != 0)
				{
					car_distance = level_length;
				}
				
				if(Main.current_level.is_survive || play_as_special_car)
				{		
					// distance_old_race is only loaded here, so on other runs it stays 0; that
					// hides the last-progress marker at 637 and lets 102 treat a random level as
					// never run.
					survival_distance = distance_old_race = Main.current_level.GetDistance();
					if(car_distance > distance_old_race)
					{
						Main.current_level.SetDistance(car_distance); 
						survival_distance = car_distance;
					}
				}	
				
				if(Main.current_level.is_random_lvl && distance_old_race == 0)
				{
					Main.current_level.CheckRandomLvlNotificatons();
				}
			}
			
			// HP falls linearly from 100 toward Car.middle_hp with the share of the level driven;
			// e.g. if middle_hp were 60, covering half the level gives 80.
			int new_car_hp = (int) Mathf.Lerp(100f, Car.middle_hp, level_length != 0 ? (float) car_distance / level_length : 0f);
			// Damage applies only to the special car or the last car in the list.
			bool is_allow_damage = (play_as_special_car || (Main.current_car_id == Main.I.cars.Length - 1));
			
			if(is_allow_damage)
			{
				// HP is only ever lowered: the distance value applies when below the current HP,
				// and a finish drops it to Car.min_hp if the current HP is higher.
				if(new_car_hp < HPValue || (is_finished && Car.min_hp < HPValue))
				{
					int newHP = (is_finished) ? Car.min_hp : new_car_hp;
					Car.SetHP(newHP);
				}
			}
			
			Achievement.SaveCount((int)AchivType.ZOMBIES_KILL, zombies_kill);
			Achievement.SaveCount((int)AchivType.BIRDS_KILL, birds_kill);
			Achievement.SaveCount((int)AchivType.FLIPS, total_flips);
			if(is_gameover_with_crush)
			{
				Achievement.SaveCount((int)AchivType.CRASH_CAR, 1);
			}
			if(is_finished && Main.current_level.is_random_lvl)
			{
				Achievement.SaveCount((int)AchivType.RANDOM_RACES, 1);
			}
			
			if(curr_coins == 0)	// first complete
			{	
				// Attempts are counted only on a first completion, for levels up to 8 with the
				// special car or for extreme and Halloween levels; the platform promo logic below
				// uses this count.
				if(((Main.current_level.id <= 8 && play_as_special_car) || Main.current_level.is_extreme || Main.current_level.is_halloween))
				{
					int attempts = Main.current_level.GetAttempts () + 1;
					Main.current_level.SetAttempts(attempts);
				
					if( BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY 
						|| BridgePHP.sn == SN_PLATFORM.APP_STORE 
						|| BridgePHP.sn == SN_PLATFORM.AMAZON
						)
					{
						if(Main.current_level.id == 1)
						{
							// On a failed level 1 without key "d6", the starter pack is unlocked
							// from the 3rd attempt on, with its popup on attempts 3 and 7;
							// finishing or having the key clears the flag.
							if(!is_finished && !Main.HAS_KeyPlayersPrefs("d6"))
							{
								if(attempts >= 3)
								{
									Menu.is_starter_pack = true;
								}
								if(attempts == 3 || attempts == 7)
								{
									Menu.is_starter_pack_show_popup = true;
								}
							}
							else
							{
								Menu.is_starter_pack = false;
							}
						}
						else if(Main.current_level.id == 2 && (	BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY 
																)
								)
						{
							if(is_finished)
							{
								Menu.is_promo_pack3_show = true;
							}
							else if(!is_finished && attempts == 2 && !Main.HAS_KeyPlayersPrefs("d6"))
							{
								Menu.is_promo_pack4_show = true;
							}
						}
						else if(Main.current_level.id == 3)
						{
							// Same pattern for level 3 with key "d7": the pack is unlocked from
							// attempt 2, with its popup on attempts 2 and 7.
							if(!is_finished && !Main.HAS_KeyPlayersPrefs("d7"))
							{
								if(attempts >= 2)
								{
									Menu.is_special_pack_2 = true;
								}
								if(attempts == 2 || attempts == 7)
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
				
					if( is_finished && Fuel.I != null)
					{
						// Refund of 30% of fuel_max on the first finish of these levels, e.g. 30
						// when fuel_max is 100.
						Fuel.I.IncreaseFuel(Mathf.RoundToInt(Fuel.fuel_max * 0.3f));
					}
				}
			}
			
			if(is_finished)
			{
				Menu.is_load_map = true;

				if(curr_coins == 0)
				{
					// Only a first completion updates last_finished, so replays of older levels
					// leave it alone.
					Level.last_finished = Main.current_level.id;
				}

				if(Main.current_level.tasks.Length == 3 && play_as_special_car)
				{
					Level.SetTaskValue(TaskType.ZombiesKill, zombies_kill);
					Level.SetTaskValue(TaskType.BirdsKill, birds_kill);
					Level.SetTaskValue(TaskType.Flips, total_flips);
				}
				
				// Race time is stored in hundredths of a second, e.g. finish 75.3 s minus start
				// 10.0 s gives 6530.
				race_time = Mathf.RoundToInt((finish_time - start_time)*100);
				if(ReplayController.I != null)
				{
					int old_race_time = Main.current_level.GetRaceTime();
					Main.DebugLog("Race time: "+race_time + ", old_race_time: "+old_race_time);

					if(Main.current_level.is_playable_with_ghost && is_record_path)
					{
						// race_time / 100 is seconds, so only races over 6000 hundredths save a
						// ghost, and only when they beat the stored time or none is stored.
						if(race_time/100f > 60f)	// 60sec=1min
						{
							if(race_time < old_race_time || old_race_time == 0)
							{
								is_save_ghost = true;
								Main.current_level.SetRaceTime(race_time);
								Main.current_level.SetReplayPointsTEMP(points);
								// The path and points are saved together with the new time so the
								// replay matches the record.
								Main.current_level.SetReplayPathTEMP(ReplayController.I.GenerateJsonPath());
								is_new_race_time = true;
							}
						}
						else 
						{
							Main.DebugLogError("Very short level - not write ghost.");
						}
						if(is_play_with_ghost && ReplayController.current_replay != null)
						{					
							Main.DebugLog("current_replay.time: " + ReplayController.current_replay.time);
							// A negative delta_time means the player beat the ghost; the analytics
							// at 274 and the WIN/LOSS title at 607 reuse it.
							delta_time = race_time - ReplayController.current_replay.time;
							Main.DebugLog("Win: " + (race_time < ReplayController.current_replay.time).ToString());
							if(delta_time < 0)
							{
								Achievement.SaveCount((int)AchivType.WIN_GHOST, 1);
							}
							Achievement.SaveCount(14, 1);
						}
					}
				}
				
				// -1 turns the rate-me counter off; otherwise a first completion of a ghost level
				// sets it to 10, and any other finish adds 2.
				if(Menu.counter_rate_me != -1)
				{
					if(curr_coins == 0 && Main.current_level.is_playable_with_ghost)
					{
						Menu.counter_rate_me = 10;
					}
					else
					{
						Menu.counter_rate_me += 2;
					}
					Menu.is_already_show_rate_me = false;
				}
				
				if(ReplayController.I != null && is_play_with_ghost && Main.current_level.is_playable_with_ghost)
				{
					Main.AnalyticsLevel(
						LevelStatus.Complete,
						points,
						true,
						(delta_time<0) ? "win" : "loss",
						0
					);
				}
				else
				{
					Main.AnalyticsLevel(LevelStatus.Complete, points, false, string.Empty, 0);
				}
				if( curr_coins == 0 &&
				    ((Main.current_level.id <= 8 && play_as_special_car) || Main.current_level.is_extreme || Main.current_level.is_halloween)
				  )
				{
					Main.AnalyticsLevelCompleteAttempts();
				}
			}
			else
			{
				// Share of the level reached as a percent clamped to 0..100, e.g. 450 of 1200
				// gives 37.5; a level without a length reports 0.
				float level_distance_percents = Mathf.Clamp(level_length != 0 ? car_distance / ((float) level_length) * 100f : 0f, 0, 100f);
				
				if( ReplayController.I != null && is_play_with_ghost && Main.current_level.is_playable_with_ghost)
				{
					Main.AnalyticsLevel(LevelStatus.Fail,  points, true, "loss", (int) level_distance_percents);
				}
				else
				{
					Main.AnalyticsLevel(LevelStatus.Fail,  points, false, string.Empty, (int) level_distance_percents);
				}
			}
				
			if(BridgePHP.I != null)
			{
				// The full result with points and time is sent only when a new ghost was recorded,
				// after a 0.3 s wait; survival levels send the distance, and all other cases send
				// just the level.
				if(is_finished && is_save_ghost)
				{
					yield return new WaitForSeconds(0.3f);
					BridgePHP.I.StartUser(WWW_MODE.SAVE_RESULTS, new object[]{Main.current_level, points, race_time});
				}
				else if(Main.current_level.is_survive)
				{
					BridgePHP.I.StartUser(WWW_MODE.SAVE_RESULTS, new object[]{Main.current_level, car_distance});
				}
				else
				{
					BridgePHP.I.StartUser(WWW_MODE.SAVE_RESULTS, new object[]{Main.current_level});
				}
				
				if(BridgePHP.sn == SN_PLATFORM.APP_STORE || BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY)
				{
					// Survival levels submit their best distance, and all other levels submit 0.
					BridgePHP.I.ReportScoreAll(Main.current_level.is_survive ? survival_distance : 0);
				}
			}
		}

		if(is_finished)
		{
			// The finish animation depends on the Finish component on the collider the car hit;
			// without one the car just stops, since accel is already 0.
			Finish fin_obj = finish_collider.GetComponent<Finish>();
			
			if(fin_obj)
			{
				switch(fin_obj.type)
				{
				case FinishType.tunnel:
					accel = 1.5f;
					yield return new WaitForSeconds(1.0f);
					
					CreateScreenShot();
					accel = 0f;

					break;
					
				case FinishType.bunker_standart:
					SoundScript.PlaySound(SoundScript.Beep);
					accel = -1f;
					yield return new WaitForSeconds(0.8f);
					
					accel = 1.3f;
					fin_obj.OpenDoors();

					CreateScreenShot();
					yield return new WaitForSeconds(2.0f);
					
					accel = -1f;
					fin_obj.CloseDoors();
					break;
					
				case FinishType.forest_camp:
					accel = 1.1f;
					yield return new WaitForSeconds(1.0f);

					CreateScreenShot();
					break;
					
				case FinishType.air_balloon:
				{
					// Slower cars get more push to carry them into the balloon, e.g. 40 speed
					// falls in the under-50 bracket and gets 1.25.
					if(CurrentSpeed < 30f)
					{
						accel = 1.4f;
					}
					else if(CurrentSpeed < 50f)
					{
						accel = 1.25f;
					}
					else if(CurrentSpeed < 65f)
					{
						accel = 1f;
					}
					else
					{
						accel = 0.9f;
					}
					yield return new WaitForSeconds(3.0f);
					// One extra second if the car is still rolling faster than 5 after the first
					// wait.
					if(CurrentSpeed > 5f)
					{
						yield return new WaitForSeconds(1.0f);
					}
					accel = 0f;
					
					if(fin_obj.obj_for_activate)
					{
						var ab = fin_obj.obj_for_activate.GetComponent<AirBalloon>();
						if(ab)
						{
							ab.enabled = true;
							ab.Activate();
						}
					}
					else
					{
						Main.DebugLogError("Not find air_balloon.");
					}
					break;
				}
					
				case FinishType.plane_an_72:
					{
						accel = 0.5f;
						yield return new WaitForSeconds(4.0f);
						break;
					}
					
				case FinishType.tank:
					accel = 1.1f;
					yield return new WaitForSeconds(1.5f);
					
					fin_obj.TankFire();

					CreateScreenShot();
					
					break;
					
				case FinishType.barge:
					{
						accel = 1f;
						yield return new WaitForSeconds(1.5f);
						
						accel = 0f;
						if(fin_obj.obj_for_activate)
						{
							Barge p = fin_obj.obj_for_activate.GetComponent<Barge>();
							if(p)
							{
								p.enabled = true;
							}
							
							SoundScript.PlaySound(SoundScript.ForestShip);
						}
						
						yield return new WaitForSeconds(1.0f);
						
						break;
					}
					
				case FinishType.mi6:
					{
						accel = 1f;
						// A slow car gets 3 s to reach the helicopter, a faster one 1.5 s.
						if(CurrentSpeed < 20f)
						{
							yield return new WaitForSeconds(3.0f);
						}
						else
						{
							yield return new WaitForSeconds(1.5f);
						}
						accel = 0f;
						
						if(fin_obj.obj_for_activate)
						{
							Helicopter h = fin_obj.obj_for_activate.GetComponent<Helicopter>();
							
							if(h)
							{
								h.enabled = true;
							}
						}
						
						yield return new WaitForSeconds(1.0f);
						
						break;
					}
					
				case FinishType.space_rocket:
					{
						// Lets the car travel further past the finish line for the rocket scene.
						additional_finish_max_dist = 4.5f;
						accel = 1f;
						
						if(myaudio.isPlaying)
						{
							StartCoroutine(Main.I.FadeAudio(myaudio, 1f, Fade.Out));
						}
						
						if(SoundScript.RaceMusic.isPlaying)
						{
							StartCoroutine(Main.I.FadeAudio(SoundScript.RaceMusic, 1f, Fade.Out));
						}
						
						SoundScript.PlaySound(SoundScript.FinalScene);
						yield return new WaitForSeconds(1.2f);
						
						CreateScreenShot();
						yield return new WaitForSeconds(1.0f);
						accel = 0;
						
						if(fin_obj.obj_for_activate)
						{
							// The car camera and gameplay window are turned off so the rocket
							// sequence plays alone; the 12.4 s wait at 511 covers that sequence
							// before results.
							camtrans.gameObject.SetActive(false);
							
							SpaceRocket r = fin_obj.obj_for_activate.GetComponent<SpaceRocket>();
							
							if(r)
							{
								r.enabled = true;
							}
						}
						
						if(Menu.I != null)
						{
							Menu.I.w_gameplay.Hide();
						}
						yield return new WaitForSeconds(12.4f);
						
						break;
					}
					
				case FinishType.tutorial:
					{
						if(CurrentSpeed < 40f)
						{
							accel = 1.05f;
						}
						else
						{
							accel = 0.5f;
						}
						
						if(fin_obj.obj_for_activate != null)
						{
							// Hands the finish object to water_splash for the tutorial finish.
							water_splash = fin_obj.obj_for_activate;
						}
						
						yield return new WaitForSeconds(1.0f);
						
						accel = 0f;
						
						break;
					}
					
				case FinishType.forest_water:
					{
						accel = 1.01f;
						Main.DebugLog(CurrentSpeed + " = " + accel);
						// Faster cars reach the water sooner, so they get a shorter wait: 0.7 s
						// above 50, 1 s above 35, otherwise 2 s.
						if(CurrentSpeed > 50f)
							yield return new WaitForSeconds(0.7f);
						else if(CurrentSpeed > 35f)
							yield return new WaitForSeconds(1.0f);
						else
							yield return new WaitForSeconds(2.0f);
						
						accel = 0f;
						
						break;
					}
					
				default:
					{
						break;
					}
				}
			}
		}
		
		// A finished run waits 1.2 s before the screenshot and 1.5 s after it; a failed run takes
		// the screenshot at once and then waits 2 s, or none when a revive is available.
		float delay_before_screenshot_in_complete = (is_finished ) ? 1.2f : 0f;
		float delay = (is_finished ) ? 1.5f : ((is_revive_available ) ? 0 : 2f);

		if(delay_before_screenshot_in_complete > 0) {
			yield return new WaitForSeconds(delay_before_screenshot_in_complete);
		}
				
		if(myaudio.isPlaying)
		{
			StartCoroutine(Main.I.FadeAudio(myaudio, 1f, Fade.Out));
		}
		if(SoundScript.RaceMusic.isPlaying)
		{
			StartCoroutine(Main.I.FadeAudio(SoundScript.RaceMusic, 2f, Fade.Out));
		}
		
		CreateScreenShot ();
		yield return new WaitForSeconds(delay);

		ClearHints ();

		is_show_results_window = true;
		
		if(Menu.I != null)
		{
			if(Main.current_level != null)
			{
				if(Fuel.I != null)
				{
					Fuel.I.enabled = true;
				}

				// Restart is hidden after finishing the tutorial level 0, when global fuel is used
				// up, or after finishing a random level.
				if( (is_finished && Main.current_level.id == 0) || Fuel.GetGlobalFuel() <= 0 || (Main.current_level.is_random_lvl && is_finished) ) // hide in Random
				{
					Menu.I.restart_button.SetActive(false);
				}
				else
				{
					Menu.I.restart_button.SetActive(true);
				}

				if(is_finished && is_play_with_ghost)
				{
					// Ghost races show the time difference and WIN or LOSS by the sign of
					// delta_time; the nickname row appears only if a replay is loaded.
					SetDeltaTimeLabel(delta_time);
					Menu.I.complete_title_label.text = (delta_time<0) ? Translate.I.DoTranslate("WIN") : Translate.I.DoTranslate("LOSS");
					
					if(ReplayController.current_replay != null)
					{
						Menu.I.play_with_ghost_block.SetActive(true);
						string s = BridgePHP.player.name + " <color=#EEBAB4FF>vs</color> \n" + ReplayController.current_replay.name;
						Menu.I.ghost_players_nicknames.text = s;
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

				// Fraction of the level driven; survival levels have no fixed end, so their bar
				// stays empty.
				float progress = level_length != 0 ? (float) car_distance / level_length : 0f;
				if (Main.current_level.is_survive)
				{
					progress = 0;
				}
				
				Vector3 progress_scale = Menu.I.complete_distance_progress.localScale;
				// The bar width is the full scale times the fraction, e.g. 0.375 of
				// complete_distance_progress_scale at 450 of 1200.
				progress_scale.x = Menu.complete_distance_progress_scale * progress;
				Menu.I.complete_distance_progress.localScale = progress_scale;
				
				// The previous-best marker is shown only for a partial earlier run on a
				// non-survival level, placed by lerping between the bar's start and end positions.
				if(distance_old_race != 0 && distance_old_race != level_length && !Main.current_level.is_survive)
				{
					float progress_old = (float) distance_old_race / level_length;
							
					Vector3 pos2 = Menu.I.complete_distance_last_progress.localPosition;
					pos2.x = Mathf.Lerp(Menu.complete_distance_last_progress_start_pos, Menu.complete_distance_last_progress_end_pos, progress_old);
					
					Menu.I.complete_distance_last_progress.localPosition = pos2;
					Menu.I.complete_distance_last_progress.gameObject.SetActive(true);
				}
				else
				{
					Menu.I.complete_distance_last_progress.gameObject.SetActive(false);
				}


				// Hidden while its values are set; it is turned back on at 753 after ShowHP
				// starts.
				Menu.I.complete_hp_block.gameObject.SetActive(false);
				Menu.I.complete_hp_value.text = HPValue + "%";
				// Colour fades from red at 0 HP to the shop green at 100, e.g. 50 HP sits halfway.
				Color c = Color.Lerp(Color.red, Menu.I.shop_item_green, HPValue / 100f);
				Menu.I.complete_hp_value.color = c;

				float distance_in_complete_tex_procent = Mathf.Clamp(progress*100f, 0f, 100f);
				
				Menu.I.complete_points_label.text = points.ToString();
				// The coins label starts at "0"; final_coins is handed to CountStatsAndStopVideo
				// at 755.
				Menu.I.complete_coins_label.text = "0";
				Menu.I.complete_coins_doubler_icon.SetActive(Menu.is_coins_doubler);
				Menu.I.complete_distance_label.text = (level_length != 0) ? string.Format("{0:0.00} %", distance_in_complete_tex_procent) : "- - -";
                Menu.I.complete_kill_zombies_label.text = zombies_kill.ToString() + ((Main.current_level.is_survive) ? string.Empty : "/" + count_all_zombie_on_level );
				// Hundredths turned into minutes and seconds, e.g. 6530 becomes 65.3 s, shown as
				// "1:05.30".
				Menu.I.complete_time_label.text = (race_time == 0) ? "- - -" : string.Format("{0}:{1:00.00}", (int)(race_time / 100f) / 60, (race_time / 100f) % 60);

				Menu.I.coins_rewarded_label.gameObject.SetActive(false);
				if(	   BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY 
					|| BridgePHP.sn == SN_PLATFORM.APP_STORE 
					|| BridgePHP.sn == SN_PLATFORM.AMAZON 
				   )
				{
					Menu.coins_rewarded = final_coins;
					// The rewarded-coins offer appears only without the doubler, outside level 0,
					// for a reward of at least 10, and when an ad reward is available.
					if(	!Menu.is_coins_doubler && Main.current_level.id != 0 && Menu.coins_rewarded >= 10 
					   && ( Menu.I.adv_contoller.IsRewardAvailable() ) 
					   )
					{
						Menu.I.coins_rewarded_label.gameObject.SetActive(true);
						Menu.I.CoinsRewardSetLabel();
					}
				}

				if(!is_multiplayer)
				{
					// && binds before ||, so the default block shows for ordinary levels, or for
					// survival and Halloween levels on PC_STEAM.
					Menu.I.complete_default_block.SetActive(!Main.current_level.is_survive && !Main.current_level.is_halloween || (Main.current_level.is_halloween || Main.current_level.is_survive) && BridgePHP.sn == SN_PLATFORM.PC_STEAM);
					Menu.I.complete_surv_rating_block.SetActive((Main.current_level.is_survive || Main.current_level.is_halloween) && BridgePHP.sn != SN_PLATFORM.PREMIUM_NO_WWW && BridgePHP.sn != SN_PLATFORM.WEBGL_PORTALS && BridgePHP.sn != SN_PLATFORM.PC_STEAM);
					Menu.I.complete_multiplayer.SetActive(false);
				}

				if(Main.current_level.is_survive)
				{
					// The best distance shown is the larger of this run and the stored best read
					// at 94.
					Menu.I.complete_surv_distance_label.text = "<color=#D9421EFF>" + car_distance + " " + Translate.I.DoTranslate("METR") + ".</color> <color=#A65E1DFF>(" + Translate.I.DoTranslate("BEST").ToLower() + ": " + (car_distance > distance_old_race ? car_distance : distance_old_race) + " " + Translate.I.DoTranslate("METR") + ".)</color>";
					Menu.I.complete_surv_distance_icon_block.SetActive(true);
					Menu.I.complete_time_icon_block.SetActive(false);
					Menu.I.pumpkin_icon_block.SetActive(false);
				}
				else if(Main.current_level.is_halloween)
				{
					Menu.I.pumpkin_label.text = pumpkins_kill + "/" + Main.current_level.GetPumkinsMAX();
					Menu.I.pumpkin_icon_block.SetActive(true);
					Menu.I.complete_surv_distance_icon_block.SetActive(false);
					Menu.I.complete_time_icon_block.SetActive(false);
				}
				else
				{
					Menu.I.complete_time_icon_block.SetActive(true);
					Menu.I.complete_surv_distance_icon_block.SetActive(false);
					Menu.I.pumpkin_icon_block.SetActive(false);
				}

				Menu.I.UpdateAchievements();
				
				Main.current_level.UpdateParams();

				Menu.I.complete_stars_block.SetActive(is_finished && Main.current_level.tasks.Length > 1);
				Menu.I.mission_complete_stamp.gameObject.SetActive(is_finished && !CarController.is_multiplayer && !Main.current_level.is_halloween);
				// A record is a longer survival distance, a higher special-car score on a
				// non-random level, or the new ghost time flagged at 234.
				bool is_new_record = (Main.current_level.is_survive && car_distance > distance_old_race) || (is_finished && play_as_special_car && points > curr_coins && !Main.current_level.is_random_lvl) || is_new_race_time;
				Menu.I.new_record_stamp.gameObject.SetActive(is_new_record);

				// The Length check keeps the index id-1 inside the car array when suggesting the
				// level's special car after a failed run.
				if( !is_finished && Main.current_level.id > 0 && Main.current_level.id <= 8 && !play_as_special_car && Main.I.cars.Length >= Main.current_level.id)
				{
					Menu.I.recommended_car_block.SetActive(true);
					Menu.I.recommended_car_name.text = Main.I.cars[Main.current_level.id-1].name;
				}
				else
				{
					Menu.I.recommended_car_block.SetActive(false);
				}
				
				if(Menu.I.capture_video_share != null)
				{
					Menu.I.capture_video_share.SetActive(false);
				}
				
				Menu.I.complete_screenshot_block.SetActive(false);
				Menu.I.complete_main_block.SetActive(true);
				Menu.I.w_complete.Show();
				Menu.I.adv_contoller.AdMobShow();

				if(Screenshoter.I != null)
				{
					Screenshoter.I.complete_screenshot_renderer.gameObject.SetActive(false);
					
					if( BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY 
					   || BridgePHP.sn == SN_PLATFORM.APP_STORE
					   )
					{
						Screenshoter.I.ShowInCompleteSmallPreview();
					}
				}

				StartCoroutine(ShowHP(Menu.I.complete_hp_block));
				Menu.I.complete_hp_block.gameObject.SetActive(true);		// NGUI Translate Problem
				
				StartCoroutine(CountStatsAndStopVideo(Menu.I.complete_coins_label, final_coins));
			}
		}
	}
}
