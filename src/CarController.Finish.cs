/*
 * Runs the end-of-race sequence as a Unity coroutine on the CarController partial class. It halts
 * the car's inputs, works out the coin reward, best points, distance, car HP, achievements,
 * store-offer flags and analytics, then sends results through BridgePHP. A won race then plays a
 * cutscene chosen by the Finish component on finish_collider, steering accel through timed waits.
 * After a further delay it fades audio, takes a screenshot and fills the results window on Menu.I.
 * The stored progress (coins, points, distance, HP, achievements) is written before the first
 * yield, and the whole reward and window path is skipped when Menu.I or Main.current_level is
 * null.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class CarController : MonoBehaviour
{
	public IEnumerator Finish()
	{
		// race_time stays 0 unless the race is finished, which later makes the time label show "-
		// - -".
		race_time = 0;
		int time_diff_ghost = 0;
		int final_distance = 0;
		int old_race_time = 0;
		int finish_distance = 0;
		int distance_old_race = 0;
		int distance_per_hp = 0;
		int old_points = 0;
		int final_coins = 0;

		bool is_new_race_track = false;
		bool is_new_race_time = false;
		
		// HP is read once, before any SetHP below, so the coin formula and the results window both
		// use the HP the car had during this race.
		int player_track_hp = Car.GetHP();
		
		// old_points is the level's stored best before this race; 0 means nothing was stored yet,
		// and several branches below treat that as a first clear.
		old_points = Main.current_level == null ? 0 : Main.current_level.GetCurrentPoints();
		
		bool new_car_reward_complete = false;

		// finish_time is captured only on a win; race_time is derived from it and start_time
		// further down.
		if (is_finished)
			finish_time = Time.time;

		is_gameover = true;

		// Zeroing accel and steer halts the car's inputs; the finish cases below set accel again
		// to drive the cutscene.
		accel = 0;
		steer = 0;
		
		Main.DebugLog("Finished. Dist: " + car_real_distance + ", Fuel: " + fuel + " (" + ((fuel / max_fuel) * 100f) + "%)");
		
		//Рассчитываем количество монет, которое получит игрок
		if (Menu.I != null && Main.current_level != null)
		{
			// True when the current car id equals the level id minus one, e.g. car 2 on level 3;
			// this flag gates distance saving, HP wear, task values and the record stamp.
			new_car_reward_complete = Main.current_car_id == Main.current_level.id-1; 
			
			// Coins scale points by HP percent: 250 points at 80 HP gives RoundToInt(200.0) = 200,
			// which the doubler then makes 400.
			final_coins = Mathf.RoundToInt(points * (player_track_hp / 100f));

			final_coins *= Menu.is_coins_doubler ? 2 : 1;
			
			Debug.Log ("+++ final_coins:"+final_coins);

			if (WindowGUI.current == Menu.I.w_help)
				TutorialTaskCancel ();

            #region ИЗМЕНЕНИЕ_ОТ_19.10_С_УПРОЩЕНИЕМ_МОНЕТ_ЗА_ИГРУ

            //ИЗМЕНЕНИЕ 11.10 При первой победе на первом уровне давать игроку монеток, чтобы хватило на покупку первой машины
            if ((Main.current_level.id == 0) && (is_finished) && (old_points == 0) && (final_coins < Main.I.cars[0].price))
            {
                // On the first win of level 0 the reward is raised to at least the price of
                // cars[0], e.g. 120 coins against a price of 500 becomes 500.
                final_coins = Main.I.cars[0].price;
            }
            #endregion ИЗМЕНЕНИЕ_ОТ_19.10_С_УПРОЩЕНИЕМ_МОНЕТ_ЗА_ИГРУ
            // Coins are credited here at once, before any cutscene or window delay.
            Menu.I.AddCoins(final_coins, "Reward", "Level_"+Main.current_level.id);
			
			// Survive levels store a higher score even without a finish; other levels store points
			// only on a win, and in both cases only above the old best.
			if ((is_finished || Main.current_level.is_survive) && points > old_points)
				Main.current_level.SetPoints(points);
			
			if (Main.current_level.is_halloween)
			{
				if (pumpkins_kill > Main.current_level.GetPumpkins())
					Main.current_level.SetPumpkins(pumpkins_kill);
				
				// The Halloween attempt counter is global rather than per level; the pack popup is
				// flagged only on attempts 5, 15 and 30.
				int halloween_attempts = Level.GetTotalHalloweenAttemps() + 1;
				Level.SetTotalHalloweenAttemps(halloween_attempts);
				
				if (!Menu.is_magnet_pumpkins && BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY)
				{
					if (halloween_attempts == 5 || halloween_attempts == 15 || halloween_attempts == 30)
						Menu.is_halloween_pack_show_popup = true;
				}
			}
			
			if (Main.current_level.id == 0)
				Menu.is_show_intro_1 = is_finished && old_points == 0;
			
			
			// Non-survive levels with level_length 0 skip distance tracking, leaving
			// final_distance at 0.
			if (level_length != 0 || Main.current_level.is_survive) // для series-уровней без точности
			{
				final_distance = Mathf.RoundToInt(car_real_distance);

				// A win counts as the full length, so rounding of car_real_distance cannot leave a
				// finished run short of 100%.
				if (is_finished && level_length != 0)
					final_distance = level_length;


				// для survive-типа учитываем и запоминаем дистанцию
				if (Main.current_level.is_survive || new_car_reward_complete)
				{
					// finish_distance starts as the stored best and takes final_distance only when
					// that beats it, so it holds the best distance that is later reported for
					// survive levels.
					distance_old_race = finish_distance = Main.current_level.GetDistance();

					if (final_distance > distance_old_race)
					{
						Main.current_level.SetDistance(final_distance);
						finish_distance = final_distance;
					}
				}
				
				// distance_old_race is 0 here when no stored distance was loaded or the stored one
				// is 0.
				if (Main.current_level.is_random_lvl && distance_old_race == 0)
					Main.current_level.CheckRandomLvlNotificatons();

			}

			// Mathf.Lerp clamps t to 0..1: with middle_hp 60, half the level gives 80, the full
			// length gives 60, and level_length 0 forces t = 0 and 100.
			distance_per_hp = (int)Mathf.Lerp (100f, Car.middle_hp, level_length != 0 ? (float)final_distance / (float)level_length : 0f);
			
			if (new_car_reward_complete || Main.current_car_id == Main.I.cars.Length-1)  //если новая машина или последняя
			{
				//обновляем здоровье машины
				if (distance_per_hp < player_track_hp || (is_finished && Car.min_hp < player_track_hp))
				{
					// A win sets min_hp and a loss sets distance_per_hp; e.g. a car at 100 HP that
					// covers half a level with middle_hp 60 drops to 80.
					Car.SetHP(is_finished ? Car.min_hp : distance_per_hp);	
				}
			}

			// These per-run counters are saved on every end, win or loss.
			Achievement.SaveCount((int)AchivType.ZOMBIES_KILL, zombies_kill);
			Achievement.SaveCount((int)AchivType.BIRDS_KILL, birds_kill);
			Achievement.SaveCount((int)AchivType.FLIPS, total_flips);

			if (is_gameover_with_crush)
				Achievement.SaveCount((int)AchivType.CRASH_CAR, 1);

			if (is_finished && Main.current_level.is_random_lvl)
				Achievement.SaveCount((int)AchivType.RANDOM_RACES, 1);

			if (old_points == 0)
			{
				// && binds tighter than ||, so attempts count for levels up to 8 played with the
				// matching car, or any extreme or Halloween level, and only while the level has no
				// stored points.
				if (Main.current_level.id <= 8 && new_car_reward_complete || Main.current_level.is_extreme || Main.current_level.is_halloween)
				{
					int attempts = Main.current_level.GetAttempts() + 1;
					Main.current_level.SetAttempts(attempts);

					// Offer flags are set only on the three listed store platforms, and the
					// PlayerPrefs key checks stop them when that key exists.
					if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.APP_STORE || BridgePHP.sn == SN_PLATFORM.AMAZON)
					{
						if (Main.current_level.id == 1)
						{
							if (!is_finished && !Main.HAS_KeyPlayersPrefs("d6"))
							{
								// From the third failed attempt on level 1 the starter pack is
								// enabled, with the popup only on attempts 3 and 7; a win or an
								// existing key turns the pack off.
								if (attempts >= 3)
									Menu.is_starter_pack = true;

								if (attempts == 3 || attempts == 7)
									Menu.is_starter_pack_show_popup = true;
							}
							else
								Menu.is_starter_pack = false;
						}
						else if (Main.current_level.id == 2 && BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY)
						{
							// On level 2 a win shows one promo, while the second failed attempt
							// without the key shows the other.
							if (is_finished)
								Menu.is_promo_pack3_show = true;
							else if (!is_finished && attempts == 2 && !Main.HAS_KeyPlayersPrefs("d6"))
								Menu.is_promo_pack4_show = true;
						}
						else if (Main.current_level.id == 3)
						{
							if (!is_finished && !Main.HAS_KeyPlayersPrefs("d7"))
							{
								// Level 3 follows the level-1 pattern from the second failed
								// attempt, with popups on attempts 2 and 7.
								if (attempts >= 2)
									Menu.is_special_pack_2 = true;

								if (attempts == 2 || attempts == 7)
									Menu.is_special_pack_2_show_popup = true;
							}
							else
								Menu.is_special_pack_2 = false;
						}
					}

					// A first clear refunds 30% of the maximum fuel, e.g. RoundToInt(10 * 0.3) =
					// 3.
					if (is_finished && Fuel.I != null)
						Fuel.I.IncreaseFuel(Mathf.RoundToInt(Fuel.fuel_max * 0.3f));
				}
			}

			if (is_finished)
			{
				Menu.is_load_map = true;

				if (old_points == 0)
					Level.last_finished = Main.current_level.id;

				// Task values are recorded only for levels with exactly three tasks played with
				// the matching car.
				if (Main.current_level.tasks.Length == 3 && new_car_reward_complete)
				{
					Level.SetTaskValue(TaskType.ZombiesKill, zombies_kill);
					Level.SetTaskValue(TaskType.BirdsKill, birds_kill);
					Level.SetTaskValue(TaskType.Flips, total_flips);
				}

				// race_time is in hundredths of a second: a 75.43 s run gives 7543.
				race_time = Mathf.RoundToInt((finish_time - start_time) * 100f);

	            #region PLAY_WITH_GHOST

	            //запиыфваем призрака и параметры уровня
				if (ReplayController.I != null)
				{
					old_race_time = Main.current_level.GetRaceTime();
					Main.DebugLog("Race time: "+race_time+", old_race_time: "+old_race_time);

					if (Main.current_level.is_playable_with_ghost && is_record_path)
					{
						// Ghost paths are kept only for runs over 60 s, i.e. race_time above 6000,
						// and only when faster than the stored time or when none is stored (0).
						if (race_time/100f > 60f) // Do not write very short levels.
						{
							if (race_time < old_race_time || old_race_time == 0)
							{
								is_new_race_track = true;
				
								Main.current_level.SetRaceTime(race_time);
								Main.current_level.SetReplayPointsTEMP(points);
								Main.current_level.SetReplayPathTEMP(ReplayController.I.GenerateJsonPath());

								is_new_race_time = true;
							}
						}
						else
						{
							Main.DebugLogError("Very short level - not write ghost.");
						}

						//обработка победил ли или проиграл в gui-режиме гонки с призрком
						if (is_play_with_ghost && ReplayController.current_replay != null)
						{
							Main.DebugLog("current_replay.time: "+ReplayController.current_replay.time);
                            // A negative difference means the player beat the ghost: 7543 against
                            // 7600 gives -57, a win.
                            time_diff_ghost = race_time - ReplayController.current_replay.time;

                            Main.DebugLog("Win: " + (race_time < ReplayController.current_replay.time));
                            
							if ( time_diff_ghost < 0)
								Achievement.SaveCount((int)AchivType.WIN_GHOST, 1);

							Achievement.SaveCount(14, 1);
						}
	                }
				}
				#endregion PLAY_WITH_GHOST


				//обрабатываем счетчик для показа попапа рейтинга
				if (Menu.counter_rate_me != -1)
				{
					// A counter_rate_me of -1 disables the rate prompt; a first clear of a ghost
					// level resets it to 10, any other win adds 2.
					if (old_points == 0 && Main.current_level.is_playable_with_ghost)
					{
						Menu.counter_rate_me = 10;
					}
					else
					{
						Menu.counter_rate_me += 2;	
					}
					
					Menu.is_already_show_rate_me = false;
				}
				
				// The ghost result goes to analytics only when a replay controller exists and a
				// ghost race was played on a ghost-capable level.
				if (ReplayController.I && is_play_with_ghost && Main.current_level.is_playable_with_ghost)
					Main.AnalyticsLevel(LevelStatus.Complete, points, true, time_diff_ghost < 0 ? "win" : "loss");
				else
					Main.AnalyticsLevel(LevelStatus.Complete, points, false);
				
				if (old_points == 0 && (Main.current_level.id <= 8 && new_car_reward_complete || Main.current_level.is_extreme || Main.current_level.is_halloween))
					Main.AnalyticsLevelCompleteAttempts();
			}
			else
			{
				// On a loss progress is clamped to 0..100, e.g. 450 of 1000 m gives 45, and
				// level_length 0 gives 0.
				var distance_Percentage = Mathf.Clamp(level_length != 0 ? (float)final_distance / (float)level_length * 100 : 0f, 0f, 100f);
				
				if (ReplayController.I && is_play_with_ghost && Main.current_level.is_playable_with_ghost)
					Main.AnalyticsLevel(LevelStatus.Fail, points, true, "loss", (int)distance_Percentage);
				else
					Main.AnalyticsLevel(LevelStatus.Fail, points, false, string.Empty, (int)distance_Percentage);
			}

			//отсылка результатов на сервер
			if (BridgePHP.I != null)
			{
				if (is_finished && is_new_race_track)
				{
					// A new ghost record waits 0.3 s and then sends points and race_time; other
					// ends send at once, survive levels adding final_distance.
					yield return new WaitForSeconds(0.3f);

					BridgePHP.I.StartUser(WWW_MODE.SAVE_RESULTS, new object[] { Main.current_level, points, race_time });
				}
				else
				{
					if (Main.current_level.is_survive)
						BridgePHP.I.StartUser(WWW_MODE.SAVE_RESULTS, new object[] { Main.current_level, final_distance });
					else
						BridgePHP.I.StartUser(WWW_MODE.SAVE_RESULTS, new object[] { Main.current_level });
				}
				
				if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.APP_STORE) {
					// Survive levels report the best distance; every other level passes 0.
					BridgePHP.I.ReportScoreAll( Main.current_level.is_survive ? finish_distance : 0);
				}
			}
		}
		
		//
		//отображаем конечную сцену - результаты гонки
		//
		

		if (is_finished) //если это выйгрышное завершение уровня - 
		{
			
			// The Finish component on the crossed collider picks the cutscene; without one the
			// code goes straight to the results delay.
			Finish finish_obj = finish_collider.GetComponent<Finish>();

			if (finish_obj)
			{
				// Each case drives the car with accel through timed waits; cases that do not reset
				// accel leave it at their last value.
				switch(finish_obj.type)
				{
					case FinishType.tunnel:
						accel = 1.5f;
						yield return new WaitForSeconds(1f);
						
						CreateScreenShot();
						accel = 0;
						
						break;
						
					case FinishType.bunker_standart:
					
						SoundScript.PlaySound(SoundScript.Beep);
						accel = -1f;
						yield return new WaitForSeconds(0.8f);
					
						accel = 1.3f;
						finish_obj.OpenDoors();
					
						CreateScreenShot();
					
						yield return new WaitForSeconds(2f);
					
						accel = -1f;
						finish_obj.CloseDoors();
					
						break;

					case FinishType.forest_camp:
						
						accel = 1.1f;
						yield return new WaitForSeconds(1f);
						
						CreateScreenShot();
						
						break;
						
	
					case FinishType.air_balloon:
						
						// Slower arrivals get more throttle: at speed 40 accel is 1.25, at 70 it
						// is 0.9.
						if (CurrentSpeed < 30f)
							accel = 1.4f;
						else if (CurrentSpeed < 50f)
							accel = 1.25f;
						else if (CurrentSpeed < 65f)
							accel = 1f;
						else
							accel = 0.9f;
						
						yield return new WaitForSeconds(3f);

						// One more second is given if the car still moves faster than 5 after the
						// first three.
						if (CurrentSpeed > 5f)
						{
							yield return new WaitForSeconds(1f);
						}
						
						accel = 0f;

						if (finish_obj.obj_for_activate)
						{
							AirBalloon balloon = finish_obj.obj_for_activate.GetComponent<AirBalloon>();
							
							if (balloon)
							{
								balloon.enabled = true;
								balloon.Activate();
							}
						}
						else Main.DebugLogError("Not find air_balloon.");
						
						break;
						
						
					case FinishType.plane_an_72:
						
						accel = 0.5f;

						yield return new WaitForSeconds(4f);

						break;
						
					case FinishType.tank:
						
						accel = 1.1f;
						
						yield return new WaitForSeconds(1.5f);
						
						finish_obj.TankFire();
						CreateScreenShot();
						
						break;
						
					case FinishType.barge:
						
						accel = 1f;
						
						yield return new WaitForSeconds(1.5f);
						
						accel = 0f;
						
						if (finish_obj.obj_for_activate)
						{
							Barge barge = finish_obj.obj_for_activate.GetComponent<Barge>();
							if (barge) barge.enabled = true;
							
							SoundScript.PlaySound(SoundScript.ForestShip);
						}
						
						yield return new WaitForSeconds(1f);
						
						break;

					case FinishType.mi6:
						
						accel = 1f;
						
						yield return new WaitForSeconds(CurrentSpeed < 20 ? 3f : 1.5f);
						
						accel = 0f;
						
						if (finish_obj.obj_for_activate)
						{
							Helicopter heli = finish_obj.obj_for_activate.GetComponent<Helicopter>();
							if (heli) heli.enabled = true;
						}
						
						yield return new WaitForSeconds(1f);
						
						break;
						
					case FinishType.space_rocket:
						
						// The rocket case fades race audio in 1 s, hides the camera when the
						// rocket object is set, hides the gameplay window and holds 1.2 + 1 + 12.4
						// = 14.6 s in total.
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
						
						accel = 0f;
						
						if (finish_obj.obj_for_activate)
						{
							camtrans.gameObject.SetActive(false);
							
							SpaceRocket rocket = finish_obj.obj_for_activate.GetComponent<SpaceRocket>();
							if (rocket) rocket.enabled = true;
						}
						
						
						if (Menu.I != null)
							Menu.I.w_gameplay.Hide();
						
						yield return new WaitForSeconds(12.4f);
						
						break;

					case FinishType.tutorial:
						
						if (CurrentSpeed < 40)
							accel = 1.05f;
						else
							accel = 0.5f;

						if (finish_obj.obj_for_activate != null)
							water_splash = finish_obj.obj_for_activate;

						yield return new WaitForSeconds(1f);
						
						accel = 0f;
						
						break;

					case FinishType.forest_water:
						
						accel = 1.01f;
						Main.DebugLog(CurrentSpeed+" = "+accel);
						var forest_wait_time = 0f;

						// Faster arrivals wait less before stopping: speed 60 waits 0.7 s, speed
						// 40 waits 1 s, slower waits 2 s.
						if (CurrentSpeed > 50)
							forest_wait_time = 0.7f;
						else if (CurrentSpeed > 35)
							forest_wait_time = 1f;
						else
							forest_wait_time = 2f;

						yield return new WaitForSeconds(forest_wait_time);

						accel = 0f;
						break;
				}
			}
			
			finish_obj = null;
			
		}
		
		// A win waits 1.2 s and then 1.5 s; a loss skips the first wait and then waits 0 s if a
		// revive is available, otherwise 2 s.
		float wait_before_results = is_finished ? 1.2f : 0f;
		float wait_before_show_window = is_finished ? 1.5f : is_revive_available ? 0f : 2f;

		if (wait_before_results > 0)
			yield return new WaitForSeconds(wait_before_results);
		
		
		if (myaudio.isPlaying)
			StartCoroutine(Main.I.FadeAudio(myaudio, 1f, Fade.Out));
		
		if (SoundScript.RaceMusic.isPlaying)
			StartCoroutine(Main.I.FadeAudio(SoundScript.RaceMusic, 2f, Fade.Out));

		CreateScreenShot();
		yield return new WaitForSeconds(wait_before_show_window);
		ClearHints();
		// The flag is set after the wait even when Menu.I or the level is null and no window is
		// filled.
		is_show_results_window = true;

		//окно, когда закончилась игра
		if (Menu.I != null && Main.current_level != null)
		{
			if (Fuel.I != null)
				Fuel.I.enabled = true;
			
			// Restart is hidden after a level-0 win, when global fuel is 0 or below, or after a
			// random-level win.
			if ((is_finished && Main.current_level.id == 0) || Fuel.GetGlobalFuel() <= 0 || (Main.current_level.is_random_lvl && is_finished))
				Menu.I.restart_button.SetActive(false);
			else
				Menu.I.restart_button.SetActive(true);
			
			if (is_finished && is_play_with_ghost)
			{
				SetDeltaTimeLabel(time_diff_ghost);
				Menu.I.complete_title_label.text = time_diff_ghost < 0 ? Translate.I.DoTranslate("WIN") : Translate.I.DoTranslate("LOSS");
				if (ReplayController.current_replay != null)
				{
					Menu.I.play_with_ghost_block.SetActive(true);
					string players_names = BridgePHP.player.name+" <color=#EEBAB4FF>vs</color> \n"+ReplayController.current_replay.name;
					Menu.I.ghost_players_nicknames.text = players_names;
				}
				else
					Menu.I.play_with_ghost_block.SetActive(false);
			}
			else
			{
				Menu.I.complete_delta_time_label.gameObject.SetActive(false);
				Menu.I.complete_title_label.text = Translate.I.DoTranslate("RESULTS");
				Menu.I.play_with_ghost_block.SetActive(false);
			}
			
			
			// Survive levels show an empty bar; 450 of 1000 m scales the bar to 0.45 of
			// complete_distance_progress_scale.
			var distance_progress = level_length != 0 ? (float)final_distance / (float)(level_length) : 0f;
			if (Main.current_level.is_survive)
				distance_progress = 0f;
			
			var progress_scale = Menu.I.complete_distance_progress.localScale;
			progress_scale.x = Menu.complete_distance_progress_scale * distance_progress;
			Menu.I.complete_distance_progress.localScale = progress_scale;
			
			
			// The last-run marker shows only when a non-zero stored distance below the full length
			// was loaded on a non-survive level; 300 of 1000 places it 30% of the way from start
			// to end position.
			if (distance_old_race != 0 && distance_old_race != level_length && !Main.current_level.is_survive)
				{
				var last_distance_percentage = ((float)distance_old_race / (float)(level_length));
				var last_distance_local_pos = Menu.I.complete_distance_last_progress.localPosition;
				
				last_distance_local_pos.x = Mathf.Lerp(Menu.complete_distance_last_progress_start_pos, Menu.complete_distance_last_progress_end_pos, last_distance_percentage);                                
				Menu.I.complete_distance_last_progress.localPosition = last_distance_local_pos;


				Menu.I.complete_distance_last_progress.gameObject.SetActive(true);
			}
			else
				{
				Menu.I.complete_distance_last_progress.gameObject.SetActive(false);
			}
			

			

			// The HP block stays hidden while its text and color are set and is re-enabled after
			// ShowHP starts at the end.
			Menu.I.complete_hp_block.gameObject.SetActive(false);
			Menu.I.complete_hp_value.text = player_track_hp + "%";
			// HP tints from red at 0 to shop_item_green at 100; 50 HP gives the midpoint.
			var hp_color = Color.Lerp(Color.red, Menu.I.shop_item_green, player_track_hp/100f);
			Menu.I.complete_hp_value.color = hp_color;
			
			float distance_percent;
			distance_percent = Mathf.Clamp(distance_progress * 100, 0f, 100f);
			
			Menu.I.complete_points_label.text = points.ToString();
			// The coins label starts at 0; final_coins is handed to CountStatsAndStopVideo at the
			// end.
			Menu.I.complete_coins_label.text = "0";
			Menu.I.complete_coins_doubler_icon.SetActive(Menu.is_coins_doubler);
			Menu.I.complete_distance_label.text = level_length != 0 ? string.Format ("{0:0.00} %", distance_percent) : "- - -";
			Menu.I.complete_kill_zombies_label.text = zombies_kill + (Main.current_level.is_survive ? string.Empty : "/"+count_all_zombie_on_level);
			// race_time 7543 shows as 1:15.43: 75.43 s gives (int)75 / 60 = 1 minute and 75.43 %
			// 60 = 15.43 seconds.
			Menu.I.complete_time_label.text = race_time == 0 ? "- - -" : string.Format ("{0}:{1:00.00}", (int)(race_time/100f)/60, (race_time/100f)%60f);
		
			Menu.I.coins_rewarded_label.gameObject.SetActive(false);
			if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.APP_STORE || BridgePHP.sn == SN_PLATFORM.AMAZON)
			{
				
				// The ad bonus is 20% of final_coins rounded to a multiple of 5: 400 gives 80, 40
				// gives 10; it is offered only without the doubler, off level 0, at 10 or more,
				// and when an ad reward is available.
				Menu.coins_rewarded = (int)Mathf.Round(final_coins * 0.2f / 5f) * 5;
				Debug.Log ("+++ coins_rewarded:"+Menu.coins_rewarded);
				
				if (!Menu.is_coins_doubler && Main.current_level.id != 0 && Menu.coins_rewarded >= 10 && Menu.I.adv_contoller.IsRewardAvailable())
				{
					
					Menu.I.coins_rewarded_label.gameObject.SetActive(true);
					Menu.I.CoinsRewardSetLabel();
				}
			}

			if (!is_multiplayer)
			{
				// Regular levels always get the default block; survive and Halloween levels get
				// the rating block except on PC_STEAM, PREMIUM_NO_WWW and WEBGL_PORTALS, with
				// PC_STEAM falling back to the default block.
				Menu.I.complete_default_block.SetActive((!Main.current_level.is_survive && !Main.current_level.is_halloween) || ((Main.current_level.is_halloween || Main.current_level.is_survive) && BridgePHP.sn == SN_PLATFORM.PC_STEAM));
				Menu.I.complete_surv_rating_block.SetActive((Main.current_level.is_survive || Main.current_level.is_halloween) && BridgePHP.sn != SN_PLATFORM.PREMIUM_NO_WWW && BridgePHP.sn != SN_PLATFORM.WEBGL_PORTALS && !(BridgePHP.sn == SN_PLATFORM.PC_STEAM));
				Menu.I.complete_multiplayer.SetActive(false);
			}
			if (Main.current_level.is_survive)
			{
				// BEST shows the larger of this run and the stored distance, e.g. 520 against 480
				// shows 520.
				Menu.I.complete_surv_distance_label.text = "<color=#D9421EFF>"+final_distance+" "+Translate.I.DoTranslate("METR")+".</color> <color=#A65E1DFF>("+Translate.I.DoTranslate("BEST").ToLower()+": "+(final_distance > distance_old_race ? final_distance : distance_old_race)+" "+Translate.I.DoTranslate("METR")+".)</color>";
				Menu.I.complete_surv_distance_icon_block.SetActive(true);
				Menu.I.complete_time_icon_block.SetActive(false);
				Menu.I.pumpkin_icon_block.SetActive(false);
			}
			else if (Main.current_level.is_halloween)
			{
				Menu.I.pumpkin_label.text = pumpkins_kill+"/"+Main.current_level.GetPumkinsMAX();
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
			Menu.I.mission_complete_stamp.gameObject.SetActive(is_finished && !is_multiplayer && !Main.current_level.is_halloween);
			
			//штамп на новый рекорд
			
			bool is_record = (Main.current_level.is_survive && final_distance > distance_old_race) || (is_finished && new_car_reward_complete && points > old_points && !Main.current_level.is_random_lvl) || is_new_race_time;
			// The stamp appears for a longer survive distance, a higher score with the matching
			// car on a non-random win, or a new ghost race time.
			Menu.I.new_record_stamp.gameObject.SetActive(is_record);
			
			//показ плашки рекомендованной машины
			if (!is_finished && Main.current_level.id > 0 && Main.current_level.id <= 8 && !new_car_reward_complete && Main.I.cars.Length >= Main.current_level.id)
			{
				// After a loss on levels 1 to 8 with another car, the window names cars[id - 1];
				// the length check keeps that index in range.
				Menu.I.recommended_car_block.SetActive(true);
				Menu.I.recommended_car_name.text = Main.I.cars[Main.current_level.id-1].name;
			}
			else
				Menu.I.recommended_car_block.SetActive(false);
			
			if (Menu.I.capture_video_share != null)
				Menu.I.capture_video_share.SetActive(false);
			
			Menu.I.complete_screenshot_block.SetActive(false);
			Menu.I.complete_main_block.SetActive(true);
			Menu.I.w_complete.Show(false);
			
			// An interstitial ad is requested right after the window is shown.
			Menu.I.adv_contoller.AdMobShow();
			
			if (Screenshoter.I != null)
			{
				Screenshoter.I.complete_screenshot_renderer.gameObject.SetActive(false);
				
				if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.APP_STORE)
					Screenshoter.I.ShowInCompleteSmallPreview();
			}
				
			StartCoroutine(ShowHP(Menu.I.complete_hp_block));
			Menu.I.complete_hp_block.gameObject.SetActive(true);
			
			StartCoroutine(CountStatsAndStopVideo(Menu.I.complete_coins_label, final_coins));
		}
	}
}
