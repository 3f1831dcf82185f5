/*
 * Runs the car's per-frame effects, HUD, camera and weapon fire. Update keeps the HUD in step with
 * the car, drains fuel, fades nitro sound and particles, toggles dust and smoke, and pays out
 * flips; LateUpdate then moves the follow camera. The init methods pre-create pools of effect
 * instances, and the Show methods reuse the first idle one, so nothing is shown when the whole
 * pool is busy. The Fire and CameraShake coroutines span several frames: Fire holds firePressed
 * for its whole length, and CameraShake sets isShake, which makes LateUpdate leave the camera
 * alone.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public partial class CarController : MonoBehaviour {
  
  /// <summary>
  /// In the garage only the suspension is updated among the gameplay steps, but the dust, fuel-burn
  /// and vibration code after the big branch runs in both modes.
  /// </summary>
  void Update() {

    if (instance_expl_big != null) {
      // Keeps the big explosion instance pinned to the car every frame.
      instance_expl_big.position = mytrans.position;
    }

    if (Main.instance_projector != null) {
      UpdateProjector();
    }

    if (!is_destroyed_wheels && armor_rotate != null) {
      armor_rotate.Rotate(armor_rotate_axis, Time.deltaTime * 150.0f);
    }

    // Speed is read once so the needle, label, pitch and dust thresholds all use the same value
    // this frame.
    float speed_actual = CurrentSpeed;

    if (Menu.is_garage == true) {
      UpdateSuspensionGarage ();
    } else {

      // Need for open area
      if (car_real_distance < mytrans.position.z && is_gameover == false) {
        // Keeps the furthest z ever reached, frozen after game over; it feeds both the progress
        // bar and the survival distance label.
        car_real_distance = mytrans.position.z;
      }

      Controls ();
      Tutorial ();
      ReplayRecord ();

      if (Menu.I != null) {
        if (Menu.I.w_revive.gameObject.activeSelf == true) {
          // Whole seconds left, truncated: revive_timer 12.7 at Time.time 10.0 gives 2. Once it
          // reaches zero, the label is cleared, the revive is cancelled and revive_timer is
          // zeroed; values at or below -5 fall through untouched.
          int revive_need_timer = (int)(revive_timer - Time.time);
          if (revive_need_timer > 0) {
            Menu.I.revive_timer.text = revive_need_timer.ToString ();
          } else if (revive_need_timer > -5) {
            Menu.I.revive_timer.text = string .Empty;
            Menu.I.ReviveCancel ();
            revive_timer = 0.0f;
          }
        }
  
        if (finish_collider != null) {
          // Progress fraction clamped to 0..1, e.g. 250 of 1000 gives 0.25, which moves the car
          // marker a quarter along the bar and scales the line to a quarter.
          float percent = Mathf.Clamp(car_real_distance / level_length, 0.0f, 1.0f);
          Menu.I.progress_dist_car.localPosition = new Vector3(Menu.I.progress_dist_start_pos + (percent * Menu.I.progress_dist_length), Menu.I.progress_dist_car.localPosition.y, Menu.I.progress_dist_car.localPosition.z);
          Menu.I.progress_dist_line.localScale = new Vector3(percent * Menu.I.progress_dist_scale, Menu.I.progress_dist_line.localScale.y, Menu.I.progress_dist_line.localScale.z);
        }

        if (is_show_surv_distance == true) {
          Menu.I.coins_label_gameplay.tm.text = Mathf.RoundToInt(car_real_distance).ToString();
        }

        if(Menu.I.speed_arrow != null)
        {
          // The needle sweeps from -angle at zero speed to +angle at max_speed, and faster speeds
          // stay pinned by the clamp; with an angle of 120, half speed gives a shift of 120 and a
          // rotation of 0.
          float speedCoef = speed_actual / max_speed;
          float angleShiftCoef = Mathf.Clamp(speedCoef * Menu.I.speed_arrow_angle * 2, 0, Menu.I.speed_arrow_angle * 2);
          Menu.I.speed_arrow.localRotation = Quaternion.Euler(0,0,-Menu.I.speed_arrow_angle + angleShiftCoef);
        }

        Menu.I.speed_label.text = ((int)speed_actual).ToString ();

        if (Menu.I.fuel_bar != null && max_fuel > 0.0f) {
          Vector3 new_fuel = Menu.I.fuel_bar.localScale; 
          // The bar width is proportional to the remaining fuel fraction; the max_fuel > 0 guard
          // avoids dividing by zero.
          new_fuel.x = (Menu.I.fuel_nitro_max_scale * (fuel / max_fuel));
          Menu.I.fuel_bar.localScale = new_fuel;
        }

        if (is_nitro == true && Menu.I.nitro_bar != null) {
          Vector3 new_nitro = Menu.I.nitro_bar.localScale; 
          new_nitro.x = (Menu.I.fuel_nitro_max_scale * (nitro / max_nitro));
          Menu.I.nitro_bar.localScale = new_nitro;
        }

        if (is_low_fuel) {
          // PingPong of time*1.2 swings 0→1→0 about every 1.67 s, pulsing the icon between white
          // and bright red.
          Menu.I.fuel_icon.material.color = Color.Lerp(Color.white,Menu.I.color_red_bright_text,Mathf.PingPong(low_fuel_timer*1.2f,1.0f));
          low_fuel_timer += Time.deltaTime;
        }

      }

      // Runs every frame until is_gameover is true: with fuel and nitro both empty and the car
      // under 10, the finish sequence is started.
      if (is_gameover == false && fuel == 0.0f && nitro == 0.0f && speed_actual < 10.0f) {
        StartCoroutine (Finish ());
      }

      // The is_low_fuel flag makes this fire once; it swaps in the animated material whose colour
      // the pulse above drives.
      if (fuel < fuel_low_value && is_low_fuel == false) {
        is_low_fuel = true;
        low_fuel_timer = 0.0f;
        ShowHint (Translate.I.DoTranslate ("FUEL_IS_OUT"), HintType.big, false);
        Main.I.gameplay_gui_anim.color = Color.white;
        Menu.I.fuel_icon.material = Main.I.gameplay_gui_anim;
      }

      // An accel below 1.02 ends the nitro effect; the release time is stored so the fade below
      // can measure from it.
      if (is_nitro_effect == true && accel < 1.02f) {
        nitro_last_time_use = Time.time;
        nitro_vibro_timer = 0.0f;
        is_nitro_effect_fade_off = true;
        is_nitro_effect = false;
      }

      if (is_nitro_effect_fade_off == true && nitro_last_time_use != 0.0f && accel < 1.02f) {

        // The fade runs 2.5 times faster than real time, so it ends after 0.4 s; at 0.2 s the
        // timer is 0.5 and the sound is at half volume.
        float timer = (Time.time - nitro_last_time_use) * 2.5f;

        // The is_nitro_vibro_already_off flag keeps the stop-vibration call to one per release.
        if (!Application.isEditor && !TouchSense.is_vibro_init_failed && TouchSense.is_vibro_enabled && (is_nitro_vibro_already_off == false)) {
          is_nitro_vibro_already_off = true;
          TouchSense.instance.stopPlayingBuiltinEffect ();
        }

        // While the fade runs, volume and particle colour are lerped toward silence and clear;
        // cars with a propeller use the second nitro sound and skip the particle fade.
        if (timer <= 1.0f && is_destroyed_wheels == false) {

          if (nitro_propeller != null) {
            SoundScript.Nitro2.volume = Mathf.Lerp (SoundScript.Nitro2Volume, 0.0f, timer);
          } else {
            SoundScript.Nitro1.volume = Mathf.Lerp (SoundScript.Nitro1Volume, 0.0f, timer);
          }

          if (nitro_propeller == null) {
            foreach (ParticleSystem ps in nitro_effects_new) {
              if (ps != null) {
                ps.startColor = Color.Lerp (Color.white, Color.clear, timer);
              }
            }
          }

        } else {
          // When the fade ends, or the wheels are destroyed, emission and sound are cut outright
          // and the fade flag is cleared.
          foreach (ParticleSystem ps in nitro_effects_new) {
            if (ps != null) {
              ParticleSystem.EmissionModule emi = ps.emission;
              emi.enabled = false;
            }
          }
          if (nitro_propeller != null) {
            SoundScript.Nitro2.Pause ();
          } else {
            SoundScript.Nitro1.Pause ();
          }
          is_nitro_effect_fade_off = false;
        }
      }

      if (nitro_propeller_speed > 5.0f && nitro_propeller) {
        // Each frame the propeller speed is lerped toward zero by deltaTime*3, so it decays
        // roughly exponentially; it stops turning once it drops to 5 or below.
        nitro_propeller_speed = Mathf.Lerp (nitro_propeller_speed, 0.0f, Time.deltaTime * 3.0f);
        nitro_propeller.Rotate (-Vector3.up * nitro_propeller_speed * Time.deltaTime);
      }

      if (Main.isSound == true) {
        // InverseLerp clamps to 0..1, so engine pitch runs 0.5 to 1.0 and nitro pitch 0.8 to 1.2
        // over 0..max_speed.
        myaudio.pitch = 0.5f + (Mathf.InverseLerp (0, max_speed, speed_actual)) * 0.5f;
        float pitchNitro = 0.8f + (Mathf.InverseLerp (0, max_speed, speed_actual)) * 0.4f;
        if (nitro_propeller != null) {
          SoundScript.Nitro2.pitch = pitchNitro;
        } else {
          SoundScript.Nitro1.pitch = pitchNitro;
        }
      }

      FlipsDetect();
      SlowDetect ();
      PumpkinsMagnet ();

    }

    // Any nonzero accel counts, including negative values.
    bool is_accel = (accel != 0);

    if (instance_dust_front != null) {
      // Dust needs more speed when coasting (15) than when accelerating (8) and is drawn larger
      // under throttle. Front dust follows wheels[0] and back dust follows wheels[2], so the array
      // needs at least three entries.
      if ((is_accel == true && speed_actual > 8.0f) || (is_accel == false && speed_actual > 15.0f)) {
        if (!is_destroyed_wheels && wheels [0].need_dust && !is_finished) {
          if (is_accel == true) {
            instance_dust_front.startSize = 2.5f;
          } else {
            instance_dust_front.startSize = 2.0f;
          }
          instance_dust_front_emission.enabled = true;
        } else {
          instance_dust_front_emission.enabled = false;
        }
      } else {
        instance_dust_front_emission.enabled = false;
      }
    }

    if (!is_destroyed_wheels && wheels [2].need_dust) {

      // On a crash game over the velocity is zeroed a single time, and only once the back wheel
      // reports ground dust.
      if (is_gameover_with_crush && is_gameover_with_crush_add_force == false) {
        rig.velocity = Vector3.zero;
        is_gameover_with_crush_add_force = true;
      }

      if (instance_dust_back != null) {
        if ((is_accel == true && speed_actual > 8.0f) || (is_accel == false && speed_actual > 15.0f)) {
          if (!is_finished) {
            if (is_accel == true) {
              instance_dust_back.startSize = 2.5f;
            } else {
              instance_dust_back.startSize = 2.0f;
            }
            instance_dust_back_emission.enabled = true;
          } else {
            instance_dust_back_emission.enabled = false;
          }
        } else {
          instance_dust_back_emission.enabled = false;
        }
      }

      // Flips gathered in flips_temp are paid out only when the back wheel is grounded again. Two
      // flips give one AddCoins call, one total_flips increment and the hint "FLIP (x2)".
      if (flips_temp > 0) {
        AddCoins (cost_flip, false);
        total_flips++;
        ShowHint (Translate.I.DoTranslate ("FLIP") + ((flips_temp > 1) ? " (x" + flips_temp + ")" : string .Empty), HintType.big, false);
        SoundScript.PlayVoice (SoundScript.FlipVoice);
        flips_temp = 0;
      } else if (angle_forward < 29){
        flip_step = FlipType.None;
      }

    } else if (instance_dust_back != null) {
      instance_dust_back_emission.enabled = false;
    }

    // Fuel burns only under ordinary throttle (0 < accel < 1.02), not under nitro or reverse. For
    // example, fuel_decrease 2 over 0.5 s uses one unit; the clamp keeps fuel in 0..max_fuel.
    if (!is_destroyed_wheels && (accel > 0.0f && accel < 1.02f)) {
      if (smoke_new != null) {
        smoke_new_emission.enabled = true;
      }
      fuel -= fuel_decrease * Time.deltaTime;
      fuel = Mathf.Clamp (fuel, 0.0f, max_fuel);

    } else if (smoke_new != null) {
      smoke_new_emission.enabled = false;
    }

    // VibroExplosion schedules next_vibro_time; is_vibro_started makes the delayed vibration fire
    // once per schedule.
    if (next_vibro_time > 0.0f && Time.time > next_vibro_time && is_vibro_started == false) {
      is_vibro_started = true;
      VibroExplosionStart ();
    }

  }

  void CarDamage(int damage) {
  }

  /// <summary>
  /// Runs after Update so the camera follows the car's final position this frame; it yields to
  /// CameraShake while isShake is set.
  /// </summary>
  void LateUpdate(){

    if (camtrans != null && isShake == false) {

      float _additional = accel > 1.0f ? 1 : 0;
      // Target distance is speed/3 clamped to min_dist..max_dist, plus one under nitro; with min 6
      // and max 9, speed 30 gives 10, clamped to 9 (10 with nitro).
      float distance_target = Mathf.Clamp(CurrentSpeed / 3.0f, min_dist, max_dist + _additional);

      if (is_finished) {
        // After the finish the camera pulls out past the normal maximum by one plus
        // additional_finish_max_dist.
        distance_target = (max_dist+1.0f) + additional_finish_max_dist;
      }

      // Dividing deltaTime by 1.5 makes the distance ease in gradually rather than jump.
      distance = Mathf.Lerp (distance, distance_target, (Time.deltaTime / 1.5f));

      if (is_finished == false) {
        // Side-on view: x is the distance itself, height rises by a quarter of it, and z sits
        // max_dist/distance plus camera_z_pos behind the car, so a closer camera also falls
        // further back.
        Vector3 point = new Vector3 (distance, mytrans.position.y + (distance / 4), mytrans.position.z - (max_dist / distance) - camera_z_pos);
        camtrans.position = point;
      } else {
        Vector3 point = camtrans.position;
        point.x = distance;

        // Scene index 2 also eases the height toward 1, and scene index 10 uses a z offset of 17;
        // the camera then glides toward the level end.
        if (SceneManager.GetActiveScene().buildIndex == 2) {
          point.y = Mathf.Lerp(point.y, 1.0f, (Time.deltaTime / 2.0f));
        }
        else if (SceneManager.GetActiveScene().buildIndex == 10) {
          additional_lenght_z = 17.0f;
        }

        point.z = Mathf.Lerp (point.z, level_length + additional_lenght_z, (Time.deltaTime / 2.0f));
        camtrans.position = point;
      }
    }
          
  }

  void Impulse(float force, float force_with_armor) {
    // Forces above 1 are ignored entirely, whichever argument carries them.
    if (force > 1.0f || force_with_armor > 1.0f) return;
    float _force = is_armor ? force_with_armor * impulse_decrease : force * impulse_decrease;
    // Removes a fraction of the forward velocity: at a forward speed of 20, with _force 0.2, the
    // car loses 4 along forward and keeps its other components.
    rig.velocity -= Vector3.Dot(mytrans.forward, rig.velocity) * mytrans.forward * _force;
    if (force > 0.1f) {
      // Only stronger hits (above 0.1) also kick the visual body spring.
      ImpulsePseudoBody(1.5f * impulse_decrease);
    }
  }

  void ImpulsePseudoBody(float multiplier) {

    // Rate-limited by shootShakeDelay. The push runs along the car's right axis with an optional
    // random forward component, and it is applied negated to the spring.
    if (shootShakeImpulse > 0f && Time.time - lastShootShakeT > shootShakeDelay) {
      Vector3 impulse = mytrans.right;
      if (shootShakeVariability > 0f) {
        impulse += mytrans.forward * GetRand() * shootShakeVariability;
      }
      visShakeSpring.AddImpulse(-impulse * shootShakeImpulse * multiplier);
      lastShootShakeT = Time.time;
    }

  }

  void WeaponBulletInit() {
    // Cannons on graphics above low get two trail instances, the second cloned from the first, and
    // one ground-impact effect. Fire uses them for shots 3 and 2 and for misses.
    if (weapon_type == Weapon.Cannon && Main.GraphicsQuality > GFX.LOW) {
      GameObject bullet_1_go = Instantiate (Main.I.bullet_trail);
      bullet_1 = bullet_1_go.GetComponent<objDestructorTrail> ();
      GameObject bullet_2_go = Instantiate (bullet_1_go);
      bullet_2 = bullet_2_go.GetComponent<objDestructorTrail> ();

      GameObject bullet_imp_ground_go = Instantiate (Main.I.bullet_impact_ground);
      bullet_impact_ground = bullet_imp_ground_go.GetComponent<WFX_AutoDestructShuriken> ();
    }

    if (gun_effect != null) {
      // Fire reads this cached transform for its line-of-sight check and muzzle position.
      gun_effect_trans = gun_effect.transform;
    } else {
      Main.DebugLogError("Gun error!");
    }

  }

  /// <summary>
  /// Pools six small blood effects and one big one; ShowBlood only activates an instance that is
  /// currently inactive.
  /// </summary>
  void BloodInit() {
    if (Main.I != null) {
      int count = 6;
      blood_small_instances = new SpriteSheetAnimation[count];
      for (int i = 0; i < count; i++) {
        GameObject blood_instance = Instantiate(Main.I.blood_small);
        blood_small_instances[i] = blood_instance.GetComponent<SpriteSheetAnimation>();
      }

      GameObject blood_big_instance_go = Instantiate(Main.I.blood_big);
      blood_big_instance = blood_big_instance_go.GetComponent<SpriteSheetAnimation>();
    }
  }

  void ShowBlood(bool is_small, DamageType type, Vector3 pos) {
    // Hits use a 90° rotation and are moved to x = 1, while other damage types keep their position
    // and face 110°.
    Quaternion rotate_blood = Quaternion.Euler(0.0f, (type == DamageType.Hit) ? 90.0f : 110.0f, 0.0f);

    if (type == DamageType.Hit) {
      pos = new Vector3(1.0f, pos.y, pos.z);
    }

    if (is_small) {
      // The first inactive small instance is used; if all six are active, no blood is shown.
      foreach (SpriteSheetAnimation instance in blood_small_instances) {
        if (!instance.gameObject.activeSelf) {
          instance.trans.position = pos;
          instance.trans.rotation = rotate_blood;
          instance.gameObject.SetActive(true);
          break;
        }
      }
    } else {
      if (!blood_big_instance.gameObject.activeSelf) {
        blood_big_instance.trans.position = pos;
        blood_big_instance.trans.rotation = rotate_blood;
        blood_big_instance.gameObject.SetActive(true);
      }
    }

  }

  void ExplosionsInit() {
    // All explosion instances are parked at z -30 until shown: one fast small, one fast big, two
    // small plus and three big plus.
    GameObject instance = Instantiate(Main.I.expl_very_small_fast, new Vector3(0.0f, 0.0f, -30.0f), Quaternion.Euler(0.0f, -50.0f, 0.0f));
    instance_expl_fast_small = instance.GetComponent<WFX_AutoDestructShuriken>();

    GameObject instance_big = Instantiate(Main.I.expl_very_big_fast, new Vector3(0.0f, 0.0f, -30.0f), Quaternion.Euler(0.0f, -50.0f, 0.0f));
    instance_expl_fast_big = instance_big.GetComponent<WFX_AutoDestructShuriken>();

    int count_s = 2;
    instance_expl_plus_small = new WFX_AutoDestructShuriken[count_s];
    for (int i = 0; i < count_s; i++) {
      GameObject instance_s = Instantiate(Main.I.expl_plus_small, new Vector3(0.0f, 0.0f, -30.0f), Quaternion.Euler(0.0f, -50.0f, 0.0f));
      instance_expl_plus_small[i] = instance_s.GetComponent<WFX_AutoDestructShuriken>();
    }

    int count_b = 3;
    instance_expl_plus_big = new WFX_AutoDestructShuriken[count_b];
    for (int i = 0; i < count_b; i++) {
      GameObject instance_b = Instantiate(Main.I.expl_plus_big, new Vector3(0.0f, 0.0f, -30.0f), Quaternion.Euler(0.0f, -50.0f, 0.0f));
      instance_expl_plus_big[i] = instance_b.GetComponent<WFX_AutoDestructShuriken>();
    }
  }

  public void ShowExplosion(ObjectPullType type, Vector3 pos, Quaternion rot) {
    switch(type) {
    case ObjectPullType.Expl_Fast_Small:
      // The single fast instances are replayed even while playing, and the fast big one keeps its
      // rotation and ignores rot.
      if (instance_expl_fast_small != null) {
        instance_expl_fast_small.trans.position = pos;
        instance_expl_fast_small.trans.rotation = rot;
        instance_expl_fast_small.PlayParticle();
      }
      break;
    case ObjectPullType.Expl_Fast_Big:
      if (instance_expl_fast_big != null) {
        instance_expl_fast_big.transform.position = pos;
        instance_expl_fast_big.PlayParticle();
      }
      break;
    case ObjectPullType.Expl_Plus_Small:
      // Pooled plus explosions use the first idle entry and are silently skipped when all are
      // busy.
      foreach (WFX_AutoDestructShuriken _ps in instance_expl_plus_small) {
        if (_ps != null && !_ps.gameObject.activeSelf) {
          _ps.trans.position = pos;
          _ps.trans.rotation = rot;
          _ps.PlayParticle();
          break;
        }
      }
      break;
    case ObjectPullType.Expl_Plus_Big:
      foreach (WFX_AutoDestructShuriken _ps in instance_expl_plus_big) {
        if (_ps != null && !_ps.gameObject.activeSelf) {
          _ps.trans.position = pos;
          _ps.trans.rotation = rot;
          _ps.PlayParticle();
          break;
        }
      }
      break;
    }
  }

  void ZombiePartsInit() {
    if (Main.I != null) {
      // One template instance per part type, indexed by ZombieTypeParts as an int;
      // SpawnZombieParts clones these templates.
      zombies_parts_instances = new GameObject[Main.I.zombie_parts_array.Length];
      for (int i = 0; i < zombies_parts_instances.Length; i++) {
        zombies_parts_instances[i] = Instantiate(Main.I.zombie_parts_array[i]);
      }
    }
  }

  void SpawnZombieParts(ZombiePartsAccessor zpa, bool is_explosion_to_camera = false) {
    // The index check guards against part types beyond the template array.
    if (zpa != null && zombies_parts_instances.Length > 0 && (int)zpa.parts_type < zombies_parts_instances.Length) {
      Vector3 spawn_pos = Vector3.zero;
      Quaternion spawn_rot = new Quaternion();
      switch (zpa.parts_type) {
      case ZombieTypeParts.zombie_crawl_parts:
      case ZombieTypeParts.zombie_run_parts:
        // Crawl and run parts spawn at their pivot, tank parts slightly raised and forward, and
        // all others at the zombie's position turned 180°.
        spawn_pos = zpa.parts_spawn_pivot.position;
        spawn_rot = zpa.parts_spawn_pivot.rotation;
        break;
      case ZombieTypeParts.zombie_tank_parts:
        spawn_pos = zpa.zombie.ztr.position + new Vector3(0.0f, 0.11f, 0.2f);
        spawn_rot = Quaternion.Euler(0.0f, 180.0f, 0.0f);
        break;
      default:
        spawn_pos = zpa.zombie.ztr.position;
        spawn_rot = Quaternion.Euler(0.0f, 180.0f, 0.0f);
        break;
      }

      GameObject parts = Instantiate(zombies_parts_instances[(int)zpa.parts_type], spawn_pos, spawn_rot);
      
      // Parts flung toward the camera are flagged, and tank parts also get the boss explosion
      // flag.
      if (is_explosion_to_camera) {

        ZombieParts parts_script = parts.GetComponent<ZombieParts>();

        if (zpa.parts_type == ZombieTypeParts.zombie_tank_parts) {
          parts_script.isExplosionBoss = true;
        }

        parts_script.isExplosionToCamera = true;

      }
        
      parts.SetActive(true);
    }
  }

  void PumpkinCrushInit() {
    if (Main.I != null) {
      pumpkin_crush_instance = Instantiate(Main.I.pumpkin_crush);
    }
  }

  // DAMAGE HINTS
  void DamageHintsInit() {
    if (Main.I != null) {
      // Five damage hint objects are stored on Menu.I for ShowDamage to reuse.
      Menu.I.hints_damage_instance = new objDestructorHints[5];
      for (int i = 0; i < Menu.I.hints_damage_instance.Length; i++) {
        Menu.I.hints_damage_instance[i] = Instantiate(Main.I.hp_damage_prefab);
      }
    }
  }
  public void ShowDamage(string value_damage, float scale_damage) {
    for (int i = 0; i < Menu.I.hints_damage_instance.Length; i++) {
      objDestructorHints hints = Menu.I.hints_damage_instance[i];
      if (!hints.gameObject.activeSelf) {
        hints.tm.text = value_damage;
        hints.scale_damage = scale_damage;
        // Hint speed scales with the car's speed fraction, without a clamp: half speed gives 3.5,
        // and speeds past max_speed exceed 6.
        hints.speed_damage = Mathf.Lerp(1.0f,6.0f,CurrentSpeed/max_speed);
        // A random downward drift of 0.15 to 0.35 keeps successive hints from overlapping exactly.
        hints.vector_damage = new Vector3(0.0f, -UnityEngine.Random.Range(0.15f, 0.35f), 1.0f);
        hints.Animate();
        break;
      }
    }
  }

  /// <summary>
  /// A coroutine: count is the number of cannon shots, and firePressed stays true until every
  /// weapon-specific step has finished.
  /// </summary>
  IEnumerator Fire(int count) {

    firePressed = true;

    StartingRace(); // Because after race starting you might be use weapon without press any accel button

    GunAmmo--;

    Transform target = null;
    Dictionary<Transform, RaycastHit> targets = new Dictionary<Transform, RaycastHit>();
    bool is_hit_successful = false;
    hit_point = Vector3.zero;
    Vector3 fire_point = Vector3.zero;

    // Seven parallel rays, 20 units each: origins step from 5.5 to -0.5 along forward and from -2
    // to 2 upward. Distinct non-ground colliders are gathered, and the loop stops at three.
    for (int i = -3; i < 4; i++) {

      fire_point = mytrans.position;
      fire_point += mytrans.forward * (2.5f - i);
      fire_point += mytrans.up * (i / 1.5f);

      RaycastHit hit;
      if (Physics.Raycast(fire_point, mytrans.forward, out hit, 20.0f, Main.I.fire_layers)) {
        Transform _trans = hit.collider.gameObject.transform;
        if (!targets.ContainsKey(_trans) && hit.collider.gameObject.layer != (int)PhysicsLayer.Ground) {
          targets.Add(_trans, hit);
        }

        if (targets.Count > 2)
          break;
      }

    }

    // The nearest candidate by squared distance wins; on a tie the one met first is kept.
    foreach (KeyValuePair<Transform, RaycastHit> candidate in targets) {
      if (target == null) {
        target = candidate.Key;
      } else {
        float dist_1 = (target.position - mytrans.position).sqrMagnitude;
        float dist_2 = (candidate.Key.position - mytrans.position).sqrMagnitude;
        if (dist_1 > dist_2) {
          target = candidate.Key;
        }
      }
    }

    if (target != null) {
      string tag = target.gameObject.tag;
      hit_point = target.position;
      if (tag == "zombie") {
        if (target.name.Contains("zombie_crawl")) {
          hit_point += Vector3.up * 0.3f;
        } else if (!target.name.Contains("HumanPelvis")) {
          // Closer zombies are aimed higher: at distance 0 the lift is 1.3, and from 10 onward it
          // is 0.7.
          hit_point += Vector3.up * Mathf.Lerp(0.7f, 1.3f, 1.0f - (target.position - mytrans.position).sqrMagnitude / 100.0f);
        }
      } else if (tag == "bus") {
        hit_point -= Vector3.forward * 0.5f;
      } else if (tag == "bat") {
        hit_point += Vector3.up * 1.0f;
      }

      // Check blocks
      if (gun_effect_trans != null) {
        fire_point = gun_effect_trans.position;
        RaycastHit hit_check_ground;
        // Ground geometry between the muzzle and the aim point blocks the shot, in which case no
        // kill is dispatched and is_hit_successful stays false.
        if (Physics.Raycast(fire_point, hit_point - fire_point, out hit_check_ground, (hit_point - fire_point).magnitude, 1 << (int)PhysicsLayer.Ground) == false) {
          is_hit_successful = true;
          if (tag == "zombie") {
            KillZombie(DamageType.Fire, target.gameObject);
          }
          else if (tag == "barrel") {
            KillBarrel(DamageType.Fire, target.gameObject, target);
          }
          else if (tag == "barrel_throw") {
            KillBarrel(DamageType.Fire, target.gameObject, target);
          }
          else if (tag == "barrel_big") {
            KillBarrel(DamageType.Fire, target.gameObject, target);
          }
          else if (tag == "ice_crystal") {
            KillIceCrystal(DamageType.Fire, target.gameObject);
          }
          else if (tag == "snow_man") {
            KillSnowMan(DamageType.Fire, target.gameObject);
          }
          else if (tag == "barrel_with_corpses") {
            KillBarrel(DamageType.Fire, target.gameObject, target);
          }
          else if (tag == "tramplin_barrel") {
            KillTramplinBarrel(DamageType.Fire, target.gameObject, target);
          }
          else if (tag == "bus") {

          }
          else if (tag == "bat") {
            KillBat(DamageType.Fire, target.gameObject, target);
          }
        }
      }

    } else {
      target = null;
      is_hit_successful = false;
      fire_point = gun_effect_trans.position;
      RaycastHit hit;
      // With no target, a ground ray sets the hit point so beams and the impact effect land on
      // terrain.
      if (Physics.Raycast(fire_point, mytrans.forward, out hit, 20.0f, 1 << (int)PhysicsLayer.Ground)) {
        target = hit.collider.gameObject.transform;
        targets.Add(target, hit);
        hit_point = hit.point;
        if (weapon_type == Weapon.Cannon && bullet_impact_ground != null) {
          bullet_impact_ground.transform.position = hit_point;
          bullet_impact_ground.PlayParticle();
        }
      }

    }

    ImpulsePseudoBody(1.0f);

    if (weapon_type == Weapon.Cannon) {

      SoundScript.PlaySound(SoundScript.Gun);

      // The muzzle point is pushed ahead by speed/70 so the effect keeps pace with the moving car.
      Vector3 _fire_point = gun_effect_trans.position + (mytrans.forward * (CurrentSpeed/70));

      // A blocked or missed shot travels straight forward instead of toward the hit point.
      fire_direction = is_hit_successful ? (hit_point - _fire_point).normalized : mytrans.forward;

      while (count > 0) {

        if (gun_effect != null) {
          gun_effect.Emit(5);
        }

        // Only shots numbered 3 and 2 draw trails, so the last shot, or a volley longer than
        // three, has none for those extra shots.
        if (Main.GraphicsQuality > GFX.LOW && count > 1) {
          if (count == 3) {
            bullet_1.transform.position = _fire_point;
            bullet_1.PlayTrail();
          } else if (count == 2) {
            bullet_2.transform.position = _fire_point;
            bullet_2.PlayTrail();
          }
        }

        bool is_vibro_start = false;

        // The pause uses real time, so the 0.1 s gap between shots does not depend on timeScale;
        // the vibration fires in the last 60 ms before shot 2 is counted down.
        float pauseEndTime = Time.realtimeSinceStartup + 0.100f;
        while (Time.realtimeSinceStartup < pauseEndTime) {
          if (count == 2 && is_vibro_start == false && Time.realtimeSinceStartup > (pauseEndTime - 0.06f)) {
            is_vibro_start = true;
            if (!Application.isEditor && !is_nitro_effect && TouchSense.is_vibro_init_failed == false && TouchSense.is_vibro_enabled == true) {
              TouchSense.instance.playBuiltinEffect(22);
            }
          }
          yield return null;
        }

        count--;
      }
    } else if (weapon_type == Weapon.Fire) {

      SoundScript.PlaySound(SoundScript.GunFire);

      fire_laser.hit_point = hit_point;
      fire_laser.lineRenderer.enabled = true;
      fire_laser.Raycast();
      fire_laser.gameObject.SetActive(true);

      // Beam weapons stay visible for 0.3 s in total, with the vibration at the midpoint; the
      // lightning weapon splits this 0.15/0.15 and the fire weapon 0.18/0.12.
      yield return new WaitForSeconds(0.18f);

      if (!Application.isEditor && !is_nitro_effect && TouchSense.is_vibro_init_failed == false && TouchSense.is_vibro_enabled == true) {
        TouchSense.instance.playBuiltinEffect(43);
      }

      yield return new WaitForSeconds(0.12f);

      fire_laser.gameObject.SetActive(false);

    } else if (weapon_type == Weapon.Electro) {

      SoundScript.PlaySound(SoundScript.GunElectro);

      electro.hit_point = hit_point;
      electro.lineRenderer.enabled = true;
      electro.Raycast();
      electro.gameObject.SetActive(true);

      yield return new WaitForSeconds(0.15f);

      if (!Application.isEditor && !is_nitro_effect && TouchSense.is_vibro_init_failed == false && TouchSense.is_vibro_enabled == true) {
        TouchSense.instance.playBuiltinEffect(31);
      }

      yield return new WaitForSeconds(0.15f);

      electro.gameObject.SetActive(false);
    }

    firePressed = false;
  }

  /// <summary>
  /// Schedules the vibration for vibro_delay later, and Update triggers it; nothing is scheduled in
  /// the editor, during nitro or when vibration is unavailable.
  /// </summary>
  public void VibroExplosion() {
    if (Application.isEditor || is_nitro_effect || TouchSense.is_vibro_init_failed == true || TouchSense.is_vibro_enabled == false) {
      return;
    }
    is_vibro_started = false;
    next_vibro_time = Time.time + vibro_delay;
  }

  void VibroExplosionStart() {
    if (!Application.isEditor) {
      TouchSense.instance.playBuiltinEffect(80);
    }
  }

  public static void VibroStop() {
  }

  IEnumerator CameraShake() {

    // The isShake check prevents overlapping shakes, and no shake starts after game over.
    if (isShake || is_gameover) {
      yield break;
    }

    isShake = true;

    float last_max_delta = Time.maximumDeltaTime;
    // maximumDeltaTime is capped at 0.02 during the shake and restored afterwards.
    Time.maximumDeltaTime = 0.02f;

    float hitTime = Time.time;
    int shakeCounter = 3;
    float shakeDistance = 0.6f;

    while (shakeCounter > 0) {

      // At 55 rad/s each sine cycle lasts about 0.114 s; amplitude halves every cycle (0.6, 0.3,
      // 0.15) over three cycles, offsetting only z.
      float timer = (Time.time - hitTime) * 55.0f;
      float shake = Mathf.Sin(timer) * shakeDistance;

      // Uses the same framing formula as LateUpdate, so the camera returns smoothly once isShake
      // is cleared.
      Vector3 newPos = new Vector3(distance, mytrans.position.y + (distance / 4), mytrans.position.z - (max_dist / distance) - camera_z_pos + shake);
      camtrans.position = newPos;

      if (timer > Mathf.PI * 2) {
        hitTime = Time.time;
        shakeDistance *= 0.5f;
        shakeCounter--;
      }

      yield return null;
    }

    Time.maximumDeltaTime = last_max_delta;

    isShake = false;
  }

}
