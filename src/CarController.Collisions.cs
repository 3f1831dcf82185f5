/*
 * Handles what the car hits and how it is wrecked and revived. OnTriggerEnter, OnCollisionEnter
 * and OnCollisionStay sort contacts by tag or layer and pass them to the Kill* methods, CheckPoint
 * or Finish. DestroyWheels wrecks the car: parts fly off through ExplForce, and the body gets the
 * crashed material. It then opens either the revive window or the finish. When a revive is
 * possible, ExplForce throws copies and DestroyWheels stores the original materials; ReviveCar
 * later reverses both. HandleMotor runs each physics step, setting wheel torque and the wheels'
 * visible suspension, and KillZombie scores kills with ZombieCombo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class CarController : MonoBehaviour
{
    /// <summary>
    /// Wrecks the car once per life. Callers pass is_can_revive false for roof contact with the
    /// ground, so that kind of crash can never offer a revive.
    /// </summary>
    public void DestroyWheels(bool is_can_revive)
    {
        // && binds tighter than ||, so this returns when the wheels are already destroyed, or when
        // the car has finished on a current level whose id is above 0. A finished car on level id
        // 0, or with no current level, can still be wrecked.
        if (is_destroyed_wheels || is_finished && Main.current_level != null && Main.current_level.id > 0)
        {
            return;
        }

        // This must be decided before ExplForce and the material loop below, because both read
        // is_revive_available to keep the originals. Example: with fuel 250 no revive is offered;
        // with 251 one is, if the ad reward and the cooldown also allow it.
        if (is_can_revive && fuel > 250 && Menu.I.adv_contoller.IsRewardAvailable() && Menu.I.ReviveCooldown())
        {
            is_revive_available = true;
        }

        is_destroyed_wheels = true;
        is_gameover_with_crush = true;
        CarDamage(10000);
        // This runs after CarDamage, so any smoke state that CarDamage leaves is switched off
        // here.
        if (smoke_damage_low_hp != null)
        {
            smoke_damage_low_hp.SetActive(false);
        }

        ShowHint(Translate.I.DoTranslate("CRASH_1"), HintType.big, false, true);
        SoundScript.PlayVoice(SoundScript.Crush1Voice);
        if (Main.GraphicsQuality > GFX.LOW)
        {
            ShowHint("", HintType.blood, false, false);
        }

        StartCoroutine("CameraShake");
        VibroExplosion();

        GameObject expl = Instantiate(Main.I.expl_big, mytrans.position, Quaternion.Euler(0, -50, 0));
        if (expl.transform)
        {
            instance_expl_big = expl.transform;
        }
        SoundScript.PlaySound(SoundScript.Explosion);
        myaudio.Stop();

        // Each wheel is thrown with a force of 150 to 499 and its WheelCollider is disabled. When
        // a revive is possible, the thrown wheel is a copy and the original is only hidden, which
        // is what ReviveCar re-enables.
        for (int i = 0; i < wheels.Length; i++)
        {
            ExplForce(wheels[i].transform, 150, 500, false, true);
            wheels[i].col.enabled = false;
        }

        //перекрашиваем машину в разбитую, сохраняя материалы для реанимирования
        car_materials_for_revive.Clear();
        // Renderers on layer 10 keep their look. Every other renderer has each material slot
        // replaced with crashed_car, after its shared materials are stored when a revive is
        // possible.
        foreach (MeshRenderer mesh in gameObject.GetComponentsInChildren<MeshRenderer>())
        {
            if (mesh.gameObject.layer != 10)
            {
                Material[] mats = mesh.materials;
                if (is_revive_available)
                {
                    car_materials_for_revive.Add(mesh, mesh.sharedMaterials);
                }
                for (int j = 0; j < mats.Length; j++)
                {
                    mats[j] = Main.I.crashed_car;
                }
                mesh.materials = mats;
            }
        }

        if (is_nitro && is_nitro_destroy && nitro_go != null)
        {
            ExplForce(nitro_go.transform, 30, 60, true, false);
        }
        if (is_armor && armor_go != null)
        {
            ExplForce(armor_go.transform, 300, 400, true, false);
        }
        // armor_rotate is only thrown when it is a transform other than armor_go's, so the same
        // object is not given a second Rigidbody and force.
        if (is_armor && armor_rotate != null && armor_go.transform != armor_rotate)
        {
            ExplForce(armor_rotate, 150, 200, true, false);
        }
        if (is_gun)
        {
            if (gun_go != null)
            {
                ExplForce(gun_go.transform, 100, 200, true, false);
            }
            if (gun_go_2 != null)
            {
                ExplForce(gun_go_2.transform, 100, 200, true, false);
            }
        }

        // A revive with a ghost in play falls through to Finish. Both branches skip starting a
        // coroutine when is_gameover is already set, so a wreck during the revive window or after
        // the game is over starts nothing new.
        if (is_revive_available && !is_play_with_ghost)
        {
            if (!is_gameover)
            {
                StartCoroutine(ReviveWindow());
            }
        }
        else if (!is_gameover)
        {
            StartCoroutine(Finish());
        }
    }

    /// <summary>
    /// Stops input at once and marks the game over. After 3 seconds it gives the player 6 seconds
    /// on revive_timer and shows the revive window.
    /// </summary>
    IEnumerator ReviveWindow()
    {
        is_gameover = true;
        accel = 0;
        steer = 0;
        yield return new WaitForSeconds(3f);
        revive_timer = Time.time + 6;
        Menu.I.w_revive.Show(false);
    }

    /// <summary>
    /// Undoes DestroyWheels using the state that it and ExplForce stored: car_destroy_parts_go
    /// holds the thrown copies, and car_materials_for_revive holds the original materials.
    /// </summary>
    public void ReviveCar()
    {
        //убираем бомбы рядом с машиной
        GameObject[] bombs = GameObject.FindGameObjectsWithTag("bomb");
        // Bombs closer than 15 units are removed so the revived car does not land on one.
        for (int i = 0; i < bombs.Length; i++)
        {
            if (Vector3.Distance(bombs[i].transform.position, mytrans.position) < 15)
            {
                Destroy(bombs[i]);
            }
        }

        for (int i = 0; i < wheels.Length; i++)
        {
            wheels[i].transform.gameObject.SetActive(true);
            wheels[i].col.enabled = true;
        }

        for (int i = 0; i < car_destroy_parts_go.Count; i++)
        {
            Destroy(car_destroy_parts_go[i]);
        }

        foreach (KeyValuePair<MeshRenderer, Material[]> pair in car_materials_for_revive)
        {
            // Renderers destroyed since the wreck are skipped.
            if (pair.Key != null)
            {
                pair.Key.materials = pair.Value;
            }
        }

        if (is_nitro && is_nitro_destroy && nitro_go != null)
        {
            nitro_go.SetActive(true);
        }
        if (is_armor && armor_go != null)
        {
            armor_go.SetActive(true);
        }
        if (is_armor && armor_rotate != null && armor_go.transform != armor_rotate)
        {
            armor_rotate.gameObject.SetActive(true);
        }
        if (is_gun)
        {
            if (gun_go != null)
            {
                gun_go.SetActive(true);
            }
            if (gun_go_2 != null)
            {
                gun_go_2.SetActive(true);
            }
        }

        // The car is set upright and lifted by 1 unit before driving resumes.
        mytrans.rotation = Quaternion.identity;
        Vector3 pos = mytrans.position;
        pos.y++;
        mytrans.position = pos;

        // Gives 10 seconds before the too-slow check can act again. is_revive_available goes back
        // to false, so a later wreck must earn a revive anew.
        too_slow_time = Time.time + 10;
        is_gameover = false;
        is_destroyed_wheels = false;
        is_revive_available = false;
        is_record_path = false;
        myaudio.Play();

        Menu.I.ReviveSetTime();
        Menu.I.w_gameplay.Show(false);
    }

    public void ReviveResetTimer()
    {
        revive_timer = 0;
    }

    /// <summary>
    /// Turns one car part into a loose physics object pushed away from the car. With a revive
    /// possible, a copy is made under the car and then unparented so it moves on its own. The
    /// original is hidden and the copy is listed for ReviveCar to destroy. Without one, the
    /// original part is thrown itself.
    /// </summary>
    void ExplForce(Transform _original_trans, int min_force, int max_force, bool is_add_DynamicObstacle, bool is_wheels)
    {
        Transform part;
        if (is_revive_available)
        {
            //разбиваем копию, чтобы при реанимировании вернуть оригинал
            GameObject copy = Instantiate(_original_trans.gameObject, mytrans);
            copy.transform.parent = null;
            _original_trans.gameObject.SetActive(false);
            part = copy.transform;
            car_destroy_parts_go.Add(copy);
        }
        else
        {
            part = _original_trans;
        }

        part.gameObject.AddComponent<Rigidbody>();

        // An existing collider is re-enabled. Otherwise a BoxCollider is added, and a wheel with a
        // negative x scale first has x made positive and is turned 180 degrees about y.
        Collider part_collider = part.gameObject.GetComponent<Collider>();
        if (part_collider != null)
        {
            part_collider.enabled = true;
        }
        else
        {
            if (is_wheels && Mathf.Sign(part.localScale.x) < 0)
            {
                Vector3 scale = part.localScale;
                scale.x *= -1;
                part.localScale = scale;
                part.localRotation *= Quaternion.Euler(0, 180, 0);
            }
            part.gameObject.AddComponent<BoxCollider>();
        }

        if (is_add_DynamicObstacle)
        {
            part.gameObject.AddComponent<DynamicObstacle>();
        }

        Rigidbody part_rig = part.gameObject.GetComponent<Rigidbody>();
        // Random.Range with ints leaves out the maximum, so the force runs from min_force to
        // max_force minus 1 (150 to 199 for 150, 200). The centre is 1 unit below the car, with a
        // radius of 1000.
        part_rig.AddExplosionForce(Random.Range(min_force, max_force), mytrans.position - Vector3.up * 1f, 1000f);
        part_rig.interpolation = RigidbodyInterpolation.Interpolate;
    }

    /// <summary>
    /// Runs per physics step. It sets every wheel's motor and brake torque from accel and moves
    /// each wheel's visible model to match its WheelCollider.
    /// </summary>
    public void HandleMotor(float accel)
    {
        if (is_destroyed_wheels)
        {
            return;
        }

        // Above the cap the drive is cut. An accel above 1 raises the cap by 10: with max_speed
        // 80, accel 1.5 drives up to 90 and accel 1 up to 80.
        if (CurrentSpeed > (accel > 1 ? max_speed + 10 : max_speed))
        {
            accel = 0;
        }

        float dt = Time.fixedDeltaTime;
        bool is_brake = false;
        // A negative accel brakes hard at half the torque with no drive. A zero accel above speed
        // 15 coasts with a light brake of torque/70. With torque 7000 these are 3500 and 100.
        if (accel < 0)
        {
            is_brake = true;
            brakeTorque = torque / 2;
            accel = 0;
        }
        else if (accel == 0 && CurrentSpeed > 15)
        {
            is_brake = true;
            brakeTorque = torque / 70;
        }

        float motor_torque = 0;
        int grounded_wheels = 0;
        foreach (WheelData wheel in wheels)
        {
            WheelCollider collider = wheel.col;
            Vector3 world_pos;
            Quaternion world_rot;
            collider.GetWorldPose(out world_pos, out world_rot);
            wheel.transform.position = world_pos;
            wheel.transform.rotation = world_rot;

            // Outside the garage the visible wheel is moved along its local y to touch the ground.
            // It is lowered by its centre's height above the contact along the car's up, minus the
            // radius, and never rises above startPos.y. Only wheels 0 and 2 decide need_dust, from
            // the ground's tag.
            if (!Menu.is_garage)
            {
                Vector3 local_pos = wheel.transform.localPosition;
                WheelHit hit;
                if (collider.GetGroundHit(out hit))
                {
                    if (wheel == wheels[0] || wheel == wheels[2])
                    {
                        wheel.need_dust = hit.collider.tag != "no_dust";
                    }

                    float dist = Vector3.Dot(wheel.transform.position - hit.point, mytrans.up);
                    local_pos.y -= dist - collider.radius;
                    wheel.floorcontact = true;
                    grounded_wheels++;

                    // last_time_suspension is stamped at most every 0.5 seconds, when the wheel
                    // centre is within 0.25 of the ground.
                    if (dist < 0.25f && Time.time - last_time_suspension > 0.5f)
                    {
                        last_time_suspension = Time.time;
                    }

                    if (local_pos.y > wheel.startPos.y)
                    {
                        local_pos.y = wheel.startPos.y;
                    }
                }
                else
                {
                    // In the air the wheel eases toward its lowest position, startPos.y minus
                    // suspensionDistance, at a rate of three times the step time.
                    local_pos.y = Mathf.Lerp(local_pos.y, wheel.startPos.y - suspensionDistance, dt * 3);
                    wheel.floorcontact = wheel.need_dust = false;
                }
                wheel.transform.localPosition = local_pos;
            }
        }

        // Drive only needs two grounded wheels. Example: torque 5000, accel 1 and wheels_count 4
        // give 3040*5000/5000*1/4 = 760 per wheel.
        if (grounded_wheels >= 2)
        {
            motor_torque = 3040f * torque / 5000f * accel / wheels_count;
        }

        foreach (WheelData wheel in wheels)
        {
            wheel.col.motorTorque = motor_torque;
            wheel.col.brakeTorque = is_brake ? brakeTorque : 0;
        }
    }

    /// <summary>
    /// In the garage no WheelCollider is stepped, so a 2-unit ray down along the car's up, hitting
    /// only the Ground layer, places each wheel on the ground. A wheel with no hit keeps its
    /// position.
    /// </summary>
    void UpdateSuspensionGarage()
    {
        foreach (WheelData wheel in wheels)
        {
            WheelCollider collider = wheel.col;

            RaycastHit ground_hit;
            if (Physics.Raycast(wheel.col_transform.position, -mytrans.up, out ground_hit, 2, 1 << (int)PhysicsLayer.Ground))
            {
                Vector3 local_pos = wheel.transform.localPosition;
                local_pos.y -= Vector3.Dot(wheel.transform.position - ground_hit.point, mytrans.up) - collider.radius;

                wheel.transform.localPosition = local_pos;
            }
        }
    }

    /// <summary>
    /// Lights the checkpoint's lamp and enables the camera's flare layer. In survival it also gives
    /// 400 fuel, 20% of max_nitro capped at the maximum, and 10 ammo, and it restores full health.
    /// </summary>
    void CheckPoint(GameObject go, bool is_survive)
    {
        SoundScript.PlaySound(SoundScript.SignCrush);

        Checkpoint check_script = go.GetComponent<Checkpoint>();
        if (check_script)
        {
            check_script.lamp.SetActive(true);
        }

        if (camera_main != null)
        {
            FlareLayer flare_layer = camera_main.GetComponent<FlareLayer>();
            if (flare_layer != null)
            {
                flare_layer.enabled = true;
            }
        }

        if (is_survive)
        {
            SoundScript.PlayVoice(SoundScript.CheckpointVoice);
            ShowHint(Translate.I.DoTranslate("CHECKPOINT"), HintType.big_top, false, true);

            AddFuel(400);
            nitro += max_nitro * 0.2f;
            if (nitro > max_nitro)
            {
                nitro = max_nitro;
            }

            GunAmmo += 10;

            health = start_health;
            // A zero-damage call made after health is reset to start_health.
            CarDamage(0);
        }
    }

    /// <summary>
    /// The low-fuel state ends only when fuel reaches fuel_low_value. The fuel icon then gets the
    /// default material back.
    /// </summary>
    void AddFuel(int value)
    {
        fuel += value;
        if (is_low_fuel && fuel >= fuel_low_value)
        {
            is_low_fuel = false;
            Menu.I.fuel_icon.material = Main.I.gameplay_gui_default;
        }
    }

    public void FinishVoid()
    {
        StartCoroutine(Finish());
    }

    /// <summary>
    /// The value is in hundredths of a second, shown as minutes:seconds. Example: -6550 becomes
    /// 65.5 s, so minutes (int)65.5/60 = 1 and seconds 65.5 % 60 = 5.5, giving "(-1:05.50)" in
    /// green. Positive values are red.
    /// </summary>
    void SetDeltaTimeLabel(float _detla_time)
    {
        Menu.I.complete_delta_time_label.text = (_detla_time < 0 ? "(-" : "(+") + string.Format("{0}:{1:00.00})", (int)(Mathf.Sign(_detla_time) * _detla_time / 100) / 60,
            Mathf.Sign(_detla_time) * _detla_time / 100 % 60);
        Menu.I.complete_delta_time_label.color = (_detla_time < 0 ? Menu.I.color_green_text : Menu.I.color_red_bright_text);
        Menu.I.complete_delta_time_label.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only on the GOOGLE_PLAY and APP_STORE platforms, and only while Screenshoter says no
    /// screenshot was taken in this race.
    /// </summary>
    void CreateScreenShot()
    {
        if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.APP_STORE)
        {
            if (Screenshoter.I != null && !Screenshoter.is_already_screenshoted_in_race)
            {
                StartCoroutine(Screenshoter.I.Create());
            }
        }
    }

    /// <summary>
    /// After 0.6 seconds the block appears at its start scale. Because _time runs at twice real
    /// time, it grows toward 1.3 times that scale for about 0.1 s, then settles back until about
    /// 0.55 s have passed.
    /// </summary>
    IEnumerator ShowHP(Transform tr)
    {
        yield return new WaitForSeconds(0.6f);
        tr.localScale = new Vector3(Menu.I.complete_hp_block_start_local_scale_x, Menu.I.complete_hp_block_start_local_scale_x, 1);
        tr.gameObject.SetActive(true);

        float start_scale = tr.localScale.x;
        float _time = 0;
        while (_time < 1.1f)
        {
            float scale = Mathf.Lerp(tr.localScale.x, _time < 0.2f ? start_scale*1.3f : start_scale, Time.deltaTime * 10);
            tr.localScale = new Vector3(scale, scale, 1);
            _time += Time.deltaTime * 2;
            yield return null;
        }
    }

    /// <summary>
    /// After 1.2 seconds the label counts up from 0. Lerp clamps t at 1, so any frame with _time
    /// between 1 and 1.1 shows value itself.
    /// </summary>
    IEnumerator CountStatsAndStopVideo(TextMesh tm, int value)
    {
        yield return new WaitForSeconds(1.2f);

        float _time = 0;
        while (_time < 1.1f)
        {
            tm.text = ((int)Mathf.Lerp(0, value,  _time)).ToString();
            _time += Time.deltaTime * 2;
            yield return null;
        }
    }

    /// <summary>
    /// Stops the engine, nitro, music and final-scene sounds, then reloads the active scene. With a
    /// menu present it first stops built-in vibration outside the editor, hides the ad and
    /// unpauses. It also stops the screenshot animation and, when is_use_fuel is set, spends global
    /// fuel.
    /// </summary>
    public void Restart(bool is_use_fuel)
    {
        myaudio.Stop();
        if (nitro_propeller != null)
        {
            SoundScript.Nitro2.Pause();
        }
        else
        {
            SoundScript.Nitro1.Pause();
        }

        SoundScript.RaceMusic.Stop();
        if (SoundScript.FinalScene.isPlaying)
        {
            SoundScript.FinalScene.Stop();
        }

        if (Menu.I != null)
        {
            //кроссплатформенная остановка вибро
            if (!Application.isEditor && !TouchSense.is_vibro_init_failed)
            {
                if (TouchSense.is_vibro_enabled)
                {
                    TouchSense.instance.stopPlayingBuiltinEffect();
                }
            }

            Menu.I.adv_contoller.AdMobHide();

            is_started = false;
            Menu.I.ResumePause(false);

            if (Screenshoter.I != null)
            {
                Screenshoter.I.StopAnimateElement();
            }

            if (is_use_fuel && Fuel.I != null)
            {
                Fuel.I.DecreaseGlobalFuel();
            }

            Main.DebugLog("Stop " + Time.time);
            Main.LoadLevel(SceneManager.GetActiveScene().name, false);
        }
        else
        {
            Main.LoadLevel(SceneManager.GetActiveScene().name, false);
        }
    }

    /// <summary>
    /// The finish is checked before the collider is disabled. Every other trigger is disabled and
    /// remembered as last_trigger_collider, so each one acts once.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (last_trigger_collider == other)
        {
            return;
        }
        Transform other_transform = other.gameObject.transform;

        if (!is_gameover && other == finish_collider && !is_finished)
        {
            is_finished = true;
            if (Main.current_level != null)
            {
                // On random, extreme and Halloween levels the finish lights up like a checkpoint,
                // without the survival rewards.
                if (Main.current_level.is_random_lvl || Main.current_level.is_extreme || Main.current_level.is_halloween)
                {
                    CheckPoint(other.gameObject, false);
                }
            }

            StartCoroutine(Finish());
            return;
        }

        other.enabled = false;
        last_trigger_collider = other;

        switch (other.gameObject.tag)
        {
            case "barrel":
            case "barrel_throw":
            case "barrel_big":
            case "barrel_with_corpses":
                KillBarrel(DamageType.Melee, other.gameObject, other_transform);
                break;
            case "zombie":
                KillZombie(DamageType.Melee, other.gameObject);
                break;
            case "wood_box_pack":
                KillWoodenBox(other.gameObject, other_transform);
                break;
            case "wood_barier":
                KillWoodenBarrier(other.gameObject);
                break;
            case "bird_spawn":
                SpawnBird(other.gameObject);
                break;
            case "bird":
                KillBird(other.gameObject);
                break;
            case "yama":
                // Destroy on the Collider removes only that component, not its GameObject.
                Destroy(other);
                if (!is_gameover)
                {
                    SoundScript.PlayVoice(SoundScript.Crush2Voice);
                    ShowHint(Translate.I.DoTranslate("CRASH_2"), HintType.big, false, true);
                    is_gameover_with_crush = true;
                    StartCoroutine(Finish());
                    CarDamage(100);
                }
                break;
            case "finish_stop":
                // A negative accel is what HandleMotor treats as braking.
                if (is_finished)
                {
                    accel = -1;
                }
                break;
            case "tramplin_crush":
                other.GetComponent<Tramplin>().StartCrush();
                Destroy(other);
                break;
            case "bomb":
                KillBomb(other.gameObject, other_transform.position, true);
                break;
            case "snow_man":
                KillSnowMan(DamageType.Melee, other.gameObject);
                break;
            case "bus":
                KillBus(other.gameObject);
                break;
            case "tramplin_barrel":
                KillTramplinBarrel(DamageType.Melee, other.gameObject, other_transform);
                break;
            case "checkpoint_endless":
                if (!is_gameover)
                {
                    CheckPoint(other.gameObject, true);
                }
                break;
            case "water_tutorial":
            {
                SoundScript.PlaySound(SoundScript.WaterSplash);
                // The splash is placed at the car's x and z and at the water trigger's height.
                if (water_splash == null) //берём объект всплеска с финиша, если он не задан
                {
                    Finish fin = finish_collider.GetComponent<Finish>();
                    water_splash = fin.obj_for_activate;
                }

                if (water_splash != null)
                {
                    water_splash.transform.position = new Vector3(mytrans.position.x, other_transform.position.y, mytrans.position.z);
                    water_splash.SetActive(true);
                }

                if (!is_gameover)
                {
                    isShake = true;
                    StartCoroutine(Finish());
                    CarDamage(10000);
                    if (smoke_damage_low_hp != null)
                    {
                        smoke_damage_low_hp.SetActive(false);
                    }
                }

                // A drag of 10 slows the sunk car. Clearing armor_rotate makes DestroyWheels and
                // ReviveCar skip it from now on.
                rig.drag = 10;
                armor_rotate = null;

                break;
            }
            case "tramplin_jumper":
            {
                // Only acts while wheel 0 is off the ground. Vertical speed is zeroed before a
                // 12-unit upward velocity change, so every jump gets the same lift whatever the
                // car's fall speed.
                if (!wheels[0].floorcontact)
                {
                    TramplinJumper tramp = other.GetComponent<TramplinJumper>();
                    if (tramp != null)
                    {
                        tramp.Activate();

                        rig.velocity = new Vector3(rig.velocity.x, 0, rig.velocity.z);

                        rig.AddForce(Vector3.up * 12, ForceMode.VelocityChange);

                        ShowExplosion(ObjectPullType.Expl_Plus_Small, tramp.expl_pivot_1.position, Quaternion.Euler(0, 100, 0));
                        ShowExplosion(ObjectPullType.Expl_Plus_Small, tramp.expl_pivot_2.position, Quaternion.Euler(0, 100, 0));
                        SoundScript.PlaySound(SoundScript.Explosion);
                    }
                }
                break;
            }
            case "tramplin_circle":
            {
                TramplinCircle tramp = other.GetComponent<TramplinCircle>();
                if (tramp != null)
                {
                    tramp.Activate();

                    // Any flip in progress is dropped when a circle ramp starts.
                    flip_step = FlipType.None;
                    flips_temp = 0;
                }
                break;
            }
            case "pumpkin":
            {
                KillPumpkin(other_transform);
                break;
            }
            case "bat":
            {
                KillBat(DamageType.Fire, other.gameObject, other_transform);
                break;
            }
        }
    }

    void OnCollisionStay(Collision collision)
    {
        int collided_layer = collision.gameObject.layer;

        if (collided_layer == (int)PhysicsLayer.Ground)
        {
            // Roof contact: the car is tipped past 140 degrees and the first contact point lies
            // above the car's origin in its own space. The wreck here never offers a revive.
            if (angle_forward > 140 && collision.contacts.Length > 0)
            {
                ContactPoint contact = collision.contacts[0];
                Vector3 hitV3 = mytrans.InverseTransformPoint(contact.point);
                if (hitV3.y > 0 && angle_forward > 100)
                {
                    DestroyWheels(false);
                }
            }
        }
        CheckCollision(collision);
    }

    void OnCollisionEnter(Collision collision)
    {
        int collided_layer = collision.gameObject.layer;

        if (collided_layer == (int)PhysicsLayer.Ground)
        {
            //другой объект - с плейном
            if (angle_forward > 140 && collision.contacts.Length > 0)
            {
                ContactPoint contact = collision.contacts[0];
                Vector3 hitV3 = mytrans.InverseTransformPoint(contact.point);
                if (hitV3.y > 0 && angle_forward > 100)
                {
                    DestroyWheels(false);
                }
            }
        }
        else if (collided_layer == 14 && collision.gameObject.tag == "ice_crystal")
        {
            // Several colliders can share one crystal parent. Comparing the parent with
            // IceCrystal.last_crystal counts a crystal once.
            Transform crystal = collision.transform.parent;

            if (IceCrystal.last_crystal != crystal)
            {
                KillIceCrystal(DamageType.Melee, null);
                IceCrystal.last_crystal = crystal;
            }
        }
        CheckCollision(collision);
    }

    void CheckCollision(Collision collision)
    {
        // && binds tighter than ||, so this returns before the start, after a wreck, or when
        // wheels 0 and 2 are both grounded. Boxes and barrels only break here while the car is at
        // least partly in the air.
        if (!is_started || is_destroyed_wheels || wheels[0].floorcontact && wheels[2].floorcontact)
        {
            return;
        }

        string tag_of_collided_object = collision.gameObject.tag;
        switch (tag_of_collided_object)
        {
            case "barrel":
                if (collision.contacts.Length > 0)
                {
                    ContactPoint contact = collision.contacts[0];
                    Vector3 hitV3 = mytrans.InverseTransformPoint(contact.point);

                    // The contact, in the car's space, must be below 0.3 in y and within 0.8 of
                    // the centre in z.
                    if (hitV3.y < 0.3f && hitV3.z < 0.8f && hitV3.z > -0.8f) //только передняя часть
                    {
                        KillBarrel(DamageType.DynamicObject, collision.gameObject, collision.transform);
                    }
                }
                break;
            case "barrel_big":
                // A big barrel breaks on any contact and costs 10 damage.
                KillBarrel(DamageType.DynamicObject, collision.gameObject, collision.transform);
                CarDamage(10);
                break;
            case "wood_box":
                if (collision.contacts.Length > 0)
                {
                    ContactPoint contact = collision.contacts[0];
                    Vector3 hitV3 = mytrans.InverseTransformPoint(contact.point);

                    if (hitV3.y < 0.3f && hitV3.z < 0.8f && hitV3.z > -0.8f) //только передняя часть
                    {
                        Transform box_transform = collision.transform;
                        Instantiate(Main.I.wood_box_smoke, box_transform.position, Quaternion.Euler(270, 0, 0));
                        Destroy(collision.gameObject);
                    }
                }
                break;
            case "metal_box":
                if (collision.contacts.Length > 0)
                {
                    ContactPoint contact = collision.contacts[0];
                    Vector3 hitV3 = mytrans.InverseTransformPoint(contact.point);

                    if (hitV3.y < 0.3f && hitV3.z < 0.8f && hitV3.z > -0.8f) //только передняя часть
                    {
                        Destroy(collision.gameObject);
                    }
                }
                break;
        }
    }

    public void KillZombie(DamageType damage_type, GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        ZombiePartsAccessor accessor = obj.GetComponent<ZombiePartsAccessor>();
        if (accessor == null || accessor.zombie == null)
        {
            Main.DebugLogError("Ошибка с зомби. Нужен accessor и accessor.zombie!");
            return;
        }

        ZombieType zombie_type = accessor.zombie.type;

        //огонь по танку
        if (damage_type == DamageType.Fire && zombie_type == ZombieType.tank && accessor.zombie.health > 1)
        {
            ShowBlood(true, damage_type, accessor.zombie.ztr.position + accessor.blood_delta_pos);
            accessor.barrel_fire.SetActive(true);
            accessor.zombie.health--;
            return;
        }

        float speed = CurrentSpeed;
        int count_of_bonus = 0;
        int damage = 0;

        // Bonus is a multiple of cost_zombie_bonus by type, from 1 for crawl and walk up to 5 for
        // tank. A tank sets no damage to the car.
        switch (zombie_type)
        {
            case ZombieType.crawl:
                {
                    count_of_bonus += cost_zombie_bonus;
                    damage = 3;
                }
                break;
            case ZombieType.walk:
                {
                    count_of_bonus += cost_zombie_bonus;
                    damage = 5;
                }
                break;
            case ZombieType.run:
                {
                    count_of_bonus += (cost_zombie_bonus * 2);
                    damage = 10;
                }
                break;
            case ZombieType.with_barrel:
                {
                    count_of_bonus += (cost_zombie_bonus * 2);
                    damage = 5;
                }
                break;
            case ZombieType.fat:
                {
                    count_of_bonus += (cost_zombie_bonus * 3);
                    damage = 15;
                }
                break;
            case ZombieType.tank:
                {
                    count_of_bonus += (cost_zombie_bonus * 5);
                }
                break;
        }

        if (damage_type == DamageType.Fire)
        {
            if (zombie_type == ZombieType.with_barrel)
            {
                if (accessor.zombie.barrel_trans != null)
                {
                    ShowExplosion(ObjectPullType.Expl_Fast_Small, accessor.zombie.barrel_trans.position, Quaternion.Euler(0, -50, 0));
                    SoundScript.PlaySound(SoundScript.Explosion);
                }
            }
            else if (zombie_type == ZombieType.tank)
            {
                accessor.zombie.ZombieTankDeath();
            }
        }
        else if (damage_type == DamageType.Melee)
        {
            if (!is_show_results_window)
            {
                SoundScript.PlayZombieRandom();
            }
            if (blood_particle != null)
            {
                blood_particle.Play();
            }


            if (zombie_type == ZombieType.tank)
            {
                accessor.zombie.ZombieTankDeath();
            }
            else
            {
                CarDamage(damage);

                // Below 90% of max_speed the zombie pushes the car. An armored car is only pushed
                // by zombies with always_impulse, which also gets the full second value instead of
                // half.
                if (speed < max_speed * 0.9f)
                {
                    float z_impulse = accessor.zombie.impulse;

                    if (accessor.zombie.always_impulse || !is_armor)
                    {
                        Impulse(z_impulse, accessor.zombie.always_impulse ? z_impulse : z_impulse / 2);
                    }
                }

                // The splatter bonus has an 8-second cooldown.
                if (speed > splatter_bonus_speed && Time.time > splatter_bonus_last_time)
                {
                    count_of_bonus += cost_zombie_bonus;
                    SoundScript.PlayVoice(SoundScript.SplatterBonusVoice);
                    splatter_bonus_last_time = Time.time + 8;
                    ShowHint(Translate.I.DoTranslate("SPLATTER_BONUS"), HintType.standart, false, true);

                    if (Main.GraphicsQuality > GFX.LOW)
                    {
                        ShowHint("", HintType.blood, false, false);
                    }
                }

                RaycastHit hit;
                // A melee kill while wheels 0 and 2 are both in the air scores when the ground is
                // more than stuntman_distanse below, or 0.1 less for a crawler. Kills within 0.5 s
                // of the last one raise the multiplier: the second gives 2 times
                // cost_zombie_bonus.
                if (!is_destroyed_wheels && !wheels[0].floorcontact && !wheels[2].floorcontact)
                {
                    if (Physics.Raycast(mytrans.position, -Vector3.up, out hit, 5, 1 << (int)PhysicsLayer.Ground))
                    {
                        if (hit.distance > stuntman_distanse - (zombie_type == ZombieType.crawl ? 0.1f : 0))
                        {
                            if (Time.time - stuntman_last_time < 0.5f)
                            {
                                stuntman_count++;
                                ShowHint(Translate.I.DoTranslate("EXTRA_STYLE_BONUS") + " (x" + stuntman_count + ")", HintType.standart, true, false);
                            }
                            else
                            {
                                stuntman_count = 1;
                                ShowHint(Translate.I.DoTranslate("EXTRA_STYLE_BONUS"), HintType.standart, false, false);
                            }

                            count_of_bonus += cost_zombie_bonus * stuntman_count;

                            stuntman_last_time = Time.time;
                        }
                    }
                }

                count_of_bonus += ZombieCombo();
            }
        }
        else if (damage_type == DamageType.DynamicObject)
        {
            count_of_bonus += ZombieCombo();

            count_of_bonus += cost_zombie_bonus;
            // The 18-second cooldown only starts when the voice actually plays.
            if (Time.time > extra_style_last_time && SoundScript.PlayVoice(SoundScript.ExtraStyleVoice))
            {
                extra_style_last_time = Time.time + 18;
            }

            ShowHint(Translate.I.DoTranslate("EXTRA_STYLE_BONUS_2"), HintType.standart, false, false);

            if (!is_finished)
            {
                SoundScript.PlaySound(SoundScript.ZombieBloodSfx);
            }
        }

        // After game over kills still bleed and break apart, but add no count or coins.
        if (!is_gameover)
        {
            zombies_kill++;
            AddCoins(count_of_bonus, false);
        }
        ShowBlood(zombie_type != ZombieType.tank, damage_type, accessor.zombie.ztr.position + accessor.blood_delta_pos);

        bool is_impulse = false;
        // && binds tighter than ||: a tank always flies apart; other zombies only do on a melee
        // hit above speed 25 with the wheels intact and wheel 0 grounded.
        if (damage_type == DamageType.Melee && speed > 25 && !is_destroyed_wheels && wheels[0].floorcontact || zombie_type == ZombieType.tank)
        {
            is_impulse = true;
        }
        SpawnZombieParts(accessor, is_impulse);

        if (accessor.root_obj)
        {
            Destroy(accessor.root_obj);
        }
        else
        {
            Destroy(obj);
        }
    }

    /// <summary>
    /// Counts kills inside a window that opens 1 second after a kill made with the combo at 0.
    /// Later kills do not extend it. The first kill after the window pays (combo / 2) times
    /// cost_zombie_bonus and resets the combo to 0 without counting itself. Example: five kills
    /// inside the window, then one 2 s later, give 2 times the cost.
    /// </summary>
    int ZombieCombo()
    {
        int result = 0;

        if (zombie_combo == 0)
        {
            zombie_kill_last_time = Time.time + 1;
        }
        if (zombie_kill_last_time > Time.time)
        {
            zombie_combo++;
        }
        else
        {
            if (zombie_combo != 0)
            {
                result = (zombie_combo / 2) * cost_zombie_bonus;
            }
            zombie_combo = 0;
        }

        bool is_final_hint = (zombie_combo == 2 ? true : false);

        if (zombie_combo >= 2)
        {
            ShowHint(Translate.I.DoTranslate("COMBO") + " (x" + zombie_combo + ")", HintType.combo, true, is_final_hint);
        }

        // At exactly 5 the great-combo hint shows. Its voice has a 25-second cooldown that starts
        // only when the voice plays.
        if (zombie_combo == 5)
        {
            if (Time.time > super_combo_last_time && SoundScript.PlayVoice(SoundScript.ComboVoice))
            {
                super_combo_last_time = Time.time + 25;
            }

            ShowHint(Translate.I.DoTranslate("GREAT_COMBO"), HintType.big_top, false, false);
        }

        return result;
    }
}
