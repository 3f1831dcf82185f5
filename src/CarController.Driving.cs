/*
 * Drives the car each physics step and handles its per-frame gameplay jobs: wheel setup by upgrade
 * level, touch input, stabilizing forces, nitro, flip counting, stall detection, tutorial prompts,
 * path recording for a replay ghost, and turning the car into that ghost. WheelsInit has to build
 * the wheels array before FixedUpdate or FlipsDetect run, because both read wheels[0] and
 * wheels[2]. Controls writes steer and accel, which FixedUpdate, Tutorial and SlowDetect read
 * later. Nitro raises accel above 1; FixedUpdate adds boost force only in that case, and the
 * tutorial's double_fire step completes only then. ReplayRecord appends samples to
 * SplineController.path_recording, and ActivateGhost swaps the physics car for a kinematic merged
 * mesh that a SplineController can move.
 */
using UnityEngine;
using System;
using JsonFx.Json;


public partial class CarController : MonoBehaviour {
	
	private void WheelsInit(int current_lvl){
		// The low tier is the default. Middle and top scale torque in place and set stiffness; for
		// example, a torque of 100 becomes 102.5 at middle or 105 at top.
		GameObject[] wheels_to_use = wheel_low;
		if (current_lvl == (int)CarLevel.middle){
			torque *= 1.025f;
			stiffness = 1.2f;
			wheels_to_use = wheel_middle;
		} else if (current_lvl == (int)CarLevel.top){
			stiffness = 1.7f;
			torque *= 1.05f;
			wheels_to_use = wheel_top;
		}
		wheelFR = wheels_to_use[0].transform;
		wheelFL = wheels_to_use[1].transform;		
		wheelBR = wheels_to_use[2].transform;
		wheelBL = wheels_to_use[3].transform;
		// A 7-element set is a six-wheeled model whose second back pair sits at indices 4 and 5.
		// Index 6 is only shown or hidden by the loop below.
		if (wheel_low.Length == 7){
			wheelBR2 = wheels_to_use[4].transform;
			wheelBL2 = wheels_to_use[5].transform;
		}

		// At each index, the object of all three tiers is hidden first, then the chosen tier's
		// object is shown. Only one visual tier stays active.
		for (int i=0; i < wheels_to_use.Length; i++){
			wheel_low[i].SetActive(false);
			wheel_middle[i].SetActive(false);
			wheel_top[i].SetActive(false);
			//enable all wheels expect 2 back trail wheels on nitro level
			if (wheels_to_use.Length == 7 && i == 6 && is_nitro) {
				wheels_to_use[i].SetActive(false);
			} else {
				wheels_to_use[i].SetActive(true);
			}
		}

		if (wheel_low.Length < 4) {
			Main.DebugLogError ("Wheels error 2");
			return;
		}

		// Maps the number of objects to the number of physics wheels: 5 becomes 4, 7 becomes 6,
		// and other counts are kept. For example, 7 objects give six WheelData entries, with the
		// last pair typed Middle.
		wheels_count = wheel_low.Length;
		if (wheels_count == 5) {
			wheels_count = 4;
		}
		if (wheels_count == 7) {
			wheels_count = 6;
		}
		// Slot order is fixed: 0 front-right, 1 front-left, 2 back-right, 3 back-left. FixedUpdate
		// and FlipsDetect rely on slots 0 and 2 for ground contact.
		wheels       = new WheelData[wheels_count];
		wheels [0]   = SetWheelParams (wheelFR, JWheelType.Front);
		wheels [1]   = SetWheelParams (wheelFL, JWheelType.Front);
		wheels [2]   = SetWheelParams (wheelBR, JWheelType.Back);
		wheels [3]   = SetWheelParams (wheelBL, JWheelType.Back);
		if (wheels_count == 6) {
			wheels [4]   = SetWheelParams (wheelBR2, JWheelType.Middle);
			wheels [5]   = SetWheelParams (wheelBL2, JWheelType.Middle);
		}
		

		//move car position a little bit if suspension was changed
		if (Menu.is_garage && suspensionDistanceGarage != 0f) {
			// Shifts the body by the change in suspension so the wheels stay in place. For
			// example, 0.3 set against a garage value of 0.2 gives koef 0.1, and the car drops
			// 0.1. The garage value is then adopted so the loop below applies it.
			Vector3 position = mytrans.position;
			float koef = suspensionDistance - suspensionDistanceGarage;
			position.y -= koef;
			mytrans.position = position;
			suspensionDistance = suspensionDistanceGarage;
		}


		foreach (WheelData wheel in wheels) {
			WheelCollider wc              = wheel.col;
			wc.suspensionDistance         = suspensionDistance;
			// JointSpring is a struct, so it is copied, edited and assigned back. Without that
			// assignment the new spring and damper values would not reach the collider.
			JointSpring spring            = wc.suspensionSpring;
			spring.spring                 = springs;
			spring.damper                 = dampers;
			wc.suspensionSpring           = spring;
			wc.radius                     = wheelRadius;
			wc.mass                       = wheelWeight;
		}
		if (Menu.is_garage) {
			UpdateSuspensionGarage ();
		}
	}

	/// <summary>
	/// Shows the tilt buttons only in button-tilt mode, and moves the fire button and reshapes its
	/// collider to match. updatePosition applies the new margin.
	/// </summary>
	public void CheckTiltControls(){
		if (Menu.I != null) {
			Menu.I.butt_tilt_left.trans.gameObject.SetActive (Main.isTiltWithButtons);
			Menu.I.butt_tilt_right.trans.gameObject.SetActive (Main.isTiltWithButtons);
			ScreenPoser button_poser = Menu.I.butt_fire.trans.GetComponent<ScreenPoser>();
			BoxCollider box = Menu.I.butt_fire.col as BoxCollider;
			if (button_poser != null && box != null){
				if (Main.isTiltWithButtons) {
					button_poser.margin_top = -3f;
					box.center = new Vector3(0.01f, 0.025f, 0f);
					box.size = new Vector3(0.23f, 0.15f, 0.1f);
				}else{
					button_poser.margin_top = -1.3f;
					box.center = new Vector3(0.01f, 0f, 0f);
					box.size = new Vector3(0.23f, 0.2f, 0.1f);
				}
				button_poser.updatePosition();
			}
		}
	}

	/// <summary>
	/// Maps Random.value from the range 0..1 to -1..1; for example, 0.25 becomes -0.5.
	/// </summary>
	private float GetRand(){
		return UnityEngine.Random.value * 2f - 1f;
	}
	
	private void FixedUpdate() {
		if (!Menu.is_garage){
			angle_forward = Vector3.Angle (Vector3.forward, mytrans.forward);
			// Until the race starts, any position with z below 5 is snapped back to z = 0, so the
			// car holds the start line.
			if (!is_started) {
				if (mytrans.position.z < 5f) {
					Vector3 position = mytrans.position;
					position.z = 0f;
					mytrans.position = position;
				}
			}
			if (!is_gameover) {
				// stabilization 
				if (Vector3.Dot (mytrans.right, Vector3.right) < maxAngZ) {
					if (angle_forward < 40f) {
						rig.AddTorque (Vector3.Cross (mytrans.right, Vector3.right) * stabForce, ForceMode.Acceleration);
					} else {
						rig.angularVelocity -= Vector3.Dot (rig.angularVelocity, mytrans.forward) * mytrans.forward;
					}
				}
			}
			//apply turn
			if (!is_destroyed_wheels) {
				// Steering adds pitch torque about world X. It is full strength when slot 0 or
				// slot 2 is off the ground and one third when both touch. For example, steer 1
				// with sens 3 gives 3 in the air and 1 on the ground.
				float koef = !(wheels[0].floorcontact && wheels[2].floorcontact) ? steer * steer_sens : steer * steer_sens / 3;
				rig.AddTorque (Vector3.right * koef, ForceMode.VelocityChange);
			}
			// Only Nitro sets accel above 1 (to 1.02), so this extra thrust applies only while
			// boosting.
			if (accel > 1f) {
				rig.AddForce(mytrans.forward * nitro_power * 0.75f, ForceMode.Acceleration);
			}
		}
		HandleMotor (accel);
		// The spring pulls the x position back toward 0, which keeps the car on its lane.
		posStabSpring.desValue = 0;
		rig.MovePosition (rig.position + new Vector3 (posStabSpring.Update (rig.position.x), 0, 0));
		// The target right vector is +X or -X, depending on which way the car faces. Only the y
		// part of the spring output is applied, so it corrects yaw alone.
		float mul = Mathf.Sign (Vector3.Dot (mytrans.right, Vector3.right));
		rotStabSpring.desValue = Vector3.right * mul;
		rotStabSpring.currentVel = rig.angularVelocity;
		rig.AddTorque (new Vector3 (0, rotStabSpring.Update (mytrans.right).y, 0), ForceMode.VelocityChange);
		if (visShakeTransform != null) {
			visShakeSpring.desValue = Vector3.zero;
			visShakeTransform.localEulerAngles += visShakeSpring.Update (visShakeTransform.localEulerAngles);
		}
	}

	/// <summary>
	/// Gives the signed angle from dir0 to dir1 about aroundAxis, in the range 0..360. Acos gives
	/// 0..180 and is negated when the cross product points along the axis; adding 360 and Repeat
	/// then wrap it. For example, 30° negated becomes 330. The inputs are expected to be unit
	/// vectors.
	/// </summary>
	private float DirsAngle(Vector3 dir0, Vector3 dir1, Vector3 aroundAxis){
		return Mathf.Repeat (Mathf.Acos (Vector3.Dot (dir0, dir1)) * (Vector3.Dot (aroundAxis, Vector3.Cross (dir0, dir1)) > 0 ? -1f : 1f) * Mathf.Rad2Deg + 360, 360);
	}

	private void ReplayRecord(){
		float delta = Time.time - last_time_car_path_record;
		// Records at SplineController.smooth samples per second, only after the start and only
		// until the car passes level_length.
		if (!(!is_started || last_recorded_pos_z > level_length) && is_record_path && delta >= (1f / SplineController.smooth)) {
			// Keeps the overshoot so samples stay on a fixed grid. With smooth 10 (a 0.1 s
			// period), a delta of 0.13 sets the last time to now minus 0.03. A gap of 0.5 s or
			// more resets the grid to now.
			last_time_car_path_record = Time.time - (delta < 0.5f ? delta % (1f / SplineController.smooth) : 0f);
			float angle = DirsAngle(mytrans.forward, Vector3.forward, Vector3.right);
			CarPath carPath = new CarPath ();
			carPath.y = mytrans.position.y;
			carPath.z = last_recorded_pos_z = mytrans.position.z;
			// The angle is truncated to whole degrees to fit a short.
			carPath.a = (short)angle;
			SplineController.path_recording.Add (carPath);
		}
	}

	private void ActivateGhost(){
		//Меняем физическую модель с Динамической на Кинематическую
		GameObject.Destroy (this);
		// Equipment is switched on so it is counted in the merged mesh. Only active, enabled
		// renderers are collected below.
		armor_go.SetActive (true);
		nitro_go.SetActive (true);
		gun_go.SetActive (true);
		if(gun_go_2 != null){
			gun_go_2.SetActive(true);
		}
		foreach (GameObject item in lamps_objects) {
			if (item != null) {
				item.SetActive (false);
			}
		}
		foreach (Decal decal in decals) {
			if (decal != null) {
				decal.gameObject.SetActive (false);
			}
		}
		foreach (GameObject item in wheel_low) {
			if (item != null) {
				item.SetActive (false);
			}
		}
		foreach (GameObject item in wheel_middle) {
			if (item != null) {
				item.SetActive (false);
			}
		}
		foreach (GameObject item in wheel_top) {
			Transform wheel_trans = item.transform;
			Vector3 wheel_scale = wheel_trans.localScale;
			// A negative x scale is undone by flipping the scale and turning the wheel 180° about
			// world up. The wheel keeps its look without a mirrored transform.
			if (wheel_scale.x < 0) {
				wheel_scale.x *= -1;
				wheel_trans.localScale = wheel_scale;
				wheel_trans.Rotate (Vector3.up, 180f, Space.World);
			}
			if (item != null) {
				item.SetActive (true);
			}
		}
		// Kinematic, so physics no longer moves the body and the ghost follows its path alone.
		GetComponent<Rigidbody>().isKinematic = true;
		if (is_play_with_ghost) {
			gameObject.AddComponent<SplineController> ();
		}
		//Убираем звуки, если не отключилась автоматически
		AudioSource sound = gameObject.GetComponent<AudioSource> ();
		if (sound != null) {
			Destroy (sound);
		}
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		MeshFilter[] allMeshes = GetComponentsInChildren<MeshFilter> ();
		MeshRenderer mr;
		// One combine slot is counted for each submesh of each active, enabled renderer.
		int countImportedMeshes = 0;
		foreach (MeshFilter meshFilter in allMeshes) {
			mr = meshFilter.GetComponent<MeshRenderer> ();
			if (mr != null && mr.enabled && mr.gameObject.activeInHierarchy) {
				countImportedMeshes += meshFilter.sharedMesh.subMeshCount;
			}
		}
		MeshFilter[] meshFilterDublicate = new MeshFilter[countImportedMeshes];
		CombineInstance[] combineInstances = new CombineInstance[countImportedMeshes];
		int j=0;
		// Each filter is repeated once per submesh, so index j matches the combine slot it will
		// fill.
		for (int i = 0; i < allMeshes.Length; i++) {
			mr = allMeshes[i].GetComponent<MeshRenderer>();
			if (mr != null && mr.enabled && mr.gameObject.activeInHierarchy) {
				meshFilterDublicate [j] = allMeshes [i];
				j++;
				for(int k = 1; k < allMeshes [i].sharedMesh.subMeshCount; k++){
					meshFilterDublicate [j] = allMeshes [i];
					j++;
				}
			}
		}
		//выделяем каждую последнюю subMesh  в отдельную, чтобы повесить на нее текстуру glass, затем повесим в порядке следования materials колеса и аватар
		for( j=0; j<meshFilterDublicate.Length; j++) {
			// j advances for every submesh after the first, so each slot gets its own
			// subMeshIndex. For example, a filter with 3 submeshes fills slots j, j+1 and j+2 with
			// indices 0, 1 and 2.
			for(int k=0; k < meshFilterDublicate[j].sharedMesh.subMeshCount; k++){
				combineInstances [j].subMeshIndex = k;
				combineInstances [j].mesh = meshFilterDublicate [j].sharedMesh;
				// Converts into the car's local space, because the merged mesh is attached to the
				// car's own transform.
				combineInstances [j].transform = myTransform * meshFilterDublicate [j].transform.localToWorldMatrix;
				if(k < meshFilterDublicate [j].sharedMesh.subMeshCount - 1){
					j++; //коряво, но без этого текстуры подставляются как попало
				}
			}
		}
		MeshFilter meshFilter2 = gameObject.AddComponent<MeshFilter>();
		meshFilter2.mesh = new Mesh();
		// With default arguments, CombineMeshes merges every instance into one submesh, so a
		// single material covers the whole car.
		meshFilter2.mesh.CombineMeshes(combineInstances);
		MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
		if (meshRenderer != null) { //создается заново, т.к. счищает рабочий из-за метода CombineMeshes
			//Выставляем новый ghost-материал, последний в mesfilter понес на себе glass, с ним вроде норм не трогать больше, подстановится
			meshRenderer.material = Main.I.ghost_car;
		}
		gameObject.SetActive (true);
		// The children's geometry is now baked into the new mesh, so they are removed.
		foreach (Transform item in transform) {
			Destroy(item.gameObject);
		}
		Vector3 position = transform.position;
		position.z = 0f;
		transform.position = position;
	}
	
	private void FlipsDetect(){
		// Arms a flip when the car is nearly upside down (more than 170° from forward) with slots
		// 0 and 2 both airborne. The pitch angle decides Front (under 60) or Back (over 300).
		if(flip_step == FlipType.None){
			if(angle_forward >170f && !is_destroyed_wheels){
				if(!(wheels[0].floorcontact||wheels[2].floorcontact)){
					if (mytrans.eulerAngles.x < 60f) {
						flip_step = FlipType.Front;
					} else if (mytrans.eulerAngles.x > 300f) {
						flip_step = FlipType.Back;
					}
				}
			}
		}else if(angle_forward < 30f) {
			if(mytrans.eulerAngles.x > 325f){
				if(flip_step == FlipType.Front){
					flip_step = FlipType.None;
					flips_temp++;
				}
				if(flip_step == FlipType.Back){
					flip_step = FlipType.None;
				}
			}
			if(mytrans.eulerAngles.x < 30f){
				if(flip_step == FlipType.Back){
					flip_step = FlipType.None;
					flips_temp++;
				}
				if(flip_step == FlipType.Front){
					flip_step = FlipType.None;
				}
			}
		}
	}

	private void Controls(){
		bool isAccelPressed = false;
		bool isFirePressed = false;
		bool isNitroPressed = false;
		bool isPausePressed = false;
		bool isTiltLeftPressed = false;
		bool isTiltRightPressed = false;
		// steer and accel reset on every call. They are set again only when fuel or nitro remains,
		// the game is not paused, and the tutorial countdown has ended.
		if (!is_gameover) {
			steer = 0f;
			accel = 0f;
			if (fuel > 0f || nitro > 0f) {
				if (!Menu.is_paused && Menu.timer_show_tutorial <= 0f) {
					if (Main.isTouch) {
						//ifphone acceleration is not processed, additional axes are not needed
						if (!Main.isTiltWithButtons) {
							// Tilt has a dead zone of ±0.05 and a gain of 3.2, clamped to ±1. For
							// example, 0.2 gives 0.64 and 0.4 gives 1.
							float acc = Input.acceleration.x;
							if (acc > 0.05f || acc < -0.05f) {
								steer = acc * 3.2f;
							}
							steer = Mathf.Clamp (steer, -1, 1);
						}
						
						//get button pressed (if "real" touch-device)
						RaycastHit hit;
						// Each touch is raycast through the menu camera up to 40 units. The
						// pressed flags let the block at the end release buttons that no touch hit
						// this frame.
						foreach (Touch touch in Input.touches) {
							if (Physics.Raycast (Menu.I.cam_menu.ScreenPointToRay (touch.position), out hit, 40, (int)Menu.I.raycastLayers)) {
								if ((hit.collider == Menu.I.butt_accel.col)) {
									isAccelPressed = true;
									if (!Menu.I.butt_accel.is_tap) {
										ScaleButton (Menu.I.butt_accel);
									}
									// While nitro is held, accel is not set to 1, so Nitro's boost
									// value is not lowered.
									if (!Menu.I.butt_nitro.is_tap) {
										accel = 1f;
									}
									// With no fuel left, the accelerate button gives no thrust
									// even if nitro remains.
									if (fuel == 0f) {
										accel = 0f;
									}
								} else if (hit.collider == Menu.I.butt_fire.col) {
									isFirePressed = true;
									//not make repeatable
									if (!Menu.I.butt_fire.is_tap) {
										ScaleButton (Menu.I.butt_fire);
									}
									// Firing needs a started race, a gun, no fire already in
									// progress and ammo. It also needs normal time, or a paused
									// tutorial step that allows firing.
									if (is_started && is_gun && !firePressed && GunAmmo > 0) {
										if (Time.timeScale == 1 || (Time.timeScale == 0 && is_can_fire_in_tutorial)) {
											StartCoroutine(Fire (3));
										}
									}
									if (Time.timeScale == 0 && is_can_fire_in_tutorial) {
										TutorialTaskComplete ();
										is_can_fire_in_tutorial = false;
									}
								} else if ((hit.collider == Menu.I.butt_nitro.col)) {
									isNitroPressed = true;
									if (!Menu.I.butt_nitro.is_tap) {
										ScaleButton (Menu.I.butt_nitro);
									}
									Nitro ();
								} else if ((hit.collider == Menu.I.butt_pause.col)) {
									isPausePressed = true;
									if (!Menu.I.butt_pause.is_tap) {
										ScaleButton (Menu.I.butt_pause);
									}
									if (Menu.I) Menu.I.Escape ();
								} else if ((hit.collider == Menu.I.butt_tilt_left.col)) {
									isTiltLeftPressed = true;
									if (!Menu.I.butt_tilt_left.is_tap) {
										ScaleButton (Menu.I.butt_tilt_left);
									}
									steer = -steer_input_sens;
								} else if ((hit.collider == Menu.I.butt_tilt_right.col)) {
									isTiltRightPressed = true;
									if (!Menu.I.butt_tilt_right.is_tap) {
										ScaleButton (Menu.I.butt_tilt_right);
									}
									steer = steer_input_sens;
								}
							}
						}
					}
					//first hard start by button
					if (!is_started) {
						// Before the start, any accel input starts the race. accel is then set to
						// -1 for this frame either way.
						if (accel > 0f) {
							StartingRace ();
						}
						accel = -1f;
					}
					// Runs once per reset of is_already_check_accel, up to 3 times. After 80 s of
					// racing it compares the time spent accelerating to the elapsed time. For
					// example, 78 s over 80 s is 97.5%, which opens the window with 97.
					if (is_need_check_accel && !is_already_check_accel && count_check_accel < 3 && accel > 0f) {
						accel_timer += Time.deltaTime;
						float current_time = Time.time-start_time;
						if (current_time > 80f) {
							float used_accel = accel_timer / current_time * 100f;
							if (used_accel > 95f){
								Main.DebugLog("Show SAVE FUEL window! accel_used_perc: "+used_accel);
								Menu.I.ShowSaveFuelWindow((int)used_accel);
							}
							is_already_check_accel = true;
							count_check_accel++;
						}
					}
				}
			}
		}
		// Buttons left pressed-looking but not touched this frame are toggled back to their start
		// scale.
		if (Main.isTouch) {
			if (Menu.I.butt_accel.is_tap && !isAccelPressed) {
				ScaleButton(Menu.I.butt_accel);
			} 
			if (Menu.I.butt_fire.is_tap && !isFirePressed) {
				ScaleButton(Menu.I.butt_fire);
			}
			if (Menu.I.butt_nitro.is_tap && !isNitroPressed) {
				ScaleButton(Menu.I.butt_nitro);
			}
			if (Menu.I.butt_pause.is_tap && !isPausePressed) {
				ScaleButton(Menu.I.butt_pause);
			}
			if (Menu.I.butt_tilt_left.is_tap && !isTiltLeftPressed) {
				ScaleButton(Menu.I.butt_tilt_left);
			} else if (Menu.I.butt_tilt_right.is_tap && !isTiltRightPressed) {
				ScaleButton(Menu.I.butt_tilt_right);
			}
		}
	}
	
	private void Tutorial() {
		if (is_gameover || fuel == 0f)
			return;
		if (Menu.I != null && Menu.last_completed_tutorial_index < Menu.I.help_items.Length) {
			Menu.I.UpdateTutorialTimer ();

			// While the countdown runs, it is shown in seconds; after that, player actions
			// complete the current step.
			if (Menu.timer_show_tutorial > 0f) {
				if (Menu.I.help_timer != null){
					Menu.I.help_timer.text = string.Format("{0:0.0} " + Translate.I.DoTranslate("SECOND"), Menu.timer_show_tutorial);
				}
			} else {
				if (Menu.I.help_timer != null) Menu.I.help_timer.text = string.Empty;
				//next tutorial events will be called here
				if (Menu.auto_tutorial_index == (int)HelpPage.accelerate && accel > 0f)
					TutorialTaskComplete();
				if (Menu.auto_tutorial_index == (int)HelpPage.double_fire && accel > 1f)
					TutorialTaskComplete();
				if (Menu.auto_tutorial_index == (int)HelpPage.turn_left) {
					if (steer > 0.5 || steer < -0.5)
						TutorialTaskComplete ();
				}
				if (Menu.auto_tutorial_index == (int)HelpPage.pause) {
					if (Input.anyKey && !Input.GetKey (KeyCode.Escape) || Input.touchCount > 0 || Input.GetKeyDown (KeyCode.JoystickButton0))
						TutorialTaskComplete ();
				}
			}
			// Each prompt fires on its level id (default 0) once the car passes the given z.
			if (is_gun) {
				TutorialShow(HelpPage.fire, 33);
			}
			if (is_nitro) {
				TutorialShow(HelpPage.nitro, 125);
			}
			TutorialShow(HelpPage.tilt, 165);
			TutorialShow(HelpPage.fuel, 305);
			if (is_gun) {
				TutorialShow(HelpPage.tramplin, 393, 2);
			}
			if (is_gun) {
				TutorialShow(HelpPage.zombie_boss, 546, 3);
			}
			if (is_gun) {
				TutorialShow(HelpPage.plasma_crystal, 124, 4);
			}
		}
	}
	
	private void TutorialShow(HelpPage help_page, int z_pos, int lvl_id = 0) {
		if (Main.current_level != null && Main.current_level.id == lvl_id) {
			if (mytrans.position.z > z_pos) {
				// A page is shown only if it comes after the last completed one and is not already
				// active. It must also be repeatable or not yet done.
				if ((int)help_page > Menu.last_completed_tutorial_index && Menu.auto_tutorial_index != (int)help_page) {
					HelpItem h_item = Menu.I.help_items[(int)help_page];
					if (h_item.is_repeatability || (!h_item.is_repeatability && !h_item.is_completed)) {
						switch(help_page){
						case HelpPage.nitro:
							// The player is given what the step needs: 200 nitro if empty, at
							// least one round of ammo (two for zombie_boss), and permission to
							// fire while paused.
							accel = 0f;
							if (nitro == 0f) {
								nitro += 200f;
							}
							break;
						case HelpPage.fire:
							if (GunAmmo == 0) {
								GunAmmo += 1;
							}
							is_can_fire_in_tutorial = true;
							break;
						case HelpPage.tramplin:
							if (GunAmmo == 0) {
								GunAmmo += 1;
							}
							is_can_fire_in_tutorial = true;
							break;
						case HelpPage.zombie_boss:
							if (GunAmmo < 2) {
								GunAmmo = 2;
							}
							is_can_fire_in_tutorial = true;
							break;
						case HelpPage.plasma_crystal:
							if (GunAmmo == 0) {
								GunAmmo += 1;
							}
							is_can_fire_in_tutorial = true;
							break;
						}
						Menu.I.ShowHelp ((int)help_page, true);
					}
				}
			}
		}
	}
	
	private void TutorialTaskComplete() {
		// Completes only an active page that was not already completed, and only after the
		// countdown has dropped below zero.
		if (Menu.auto_tutorial_index != -1 && Menu.auto_tutorial_index != Menu.last_completed_tutorial_index && Menu.timer_show_tutorial < 0f) {
			Main.DebugLog("TutorialTaskComplete: "+Menu.auto_tutorial_index);
			Menu.last_completed_tutorial_index = Menu.auto_tutorial_index;
			HelpItem help_item = Menu.I.help_items [Menu.auto_tutorial_index];
			help_item.SetCompleted ();
			if (help_item.arrow_go != null) {
				help_item.arrow_go.SetActive (false);
			}
			Menu.auto_tutorial_index = -1;
			Main.AnalyticsTutorial (help_item);
			Menu.I.ResumePause (true);
			Menu.I.w_gameplay.Show ();
		} else {
			Main.DebugLog("TutorialTaskCompleteFAIL");
		}
	}
	
	private void TutorialTaskCancel() {
		Menu.I.ResumePause (true);
		Menu.I.w_gameplay.Show ();
	}
	
	private void ScaleButton (Button butt) {
		// Toggles the pressed look: x and y grow by 1.2 on press and start_scale is restored on
		// release. Two calls return the button to where it began.
		if (!butt.is_tap) {
			float scale_koef = 1.2f;
			butt.trans.localScale = new Vector3 (butt.trans.localScale.x * scale_koef, butt.trans.localScale.y * scale_koef, butt.trans.localScale.z);
		} else {
			butt.trans.localScale = butt.start_scale;
		}
		butt.is_tap = !butt.is_tap;
	}

	private void StartingRace(){
		// The race starts with no menu, or when the intro window is not open and the game is
		// single-player or the multiplayer start time has passed. start_time feeds the
		// accelerate-usage check.
		if (Menu.I == null || (Menu.I != null && WindowGUI.current != Menu.I.w_intro_2 && (!is_multiplayer || is_multiplayer && multiplayer_start_time > 0f && multiplayer_start_time - Time.time <= 0))) {
			if (!is_started) {
				//music will be start with first pressed button, not when game loaded for safety this work for speed up
				if (Main.isMusic && !SoundScript.RaceMusic.isPlaying) {
					SoundScript.PlayMusic (SoundScript.RaceMusic);
				}
				is_started = true;
				start_time = Time.time;
				started_pos = mytrans.position;
				if (SplineController.I != null) {
					SplineController.I.FollowSpline();
				}
				if (is_multiplayer) {
					ShowHint ("   GO   ", HintType.standart, false, false);
				}
			}
		}
	}
	
	private void Nitro(){
		// Pressing nitro can itself start the race.
		StartingRace ();
		if (!is_started)
			return;
		if (!is_nitro)
			return;
		if (nitro > 0f) {
			// 1.02 marks boosting, which FixedUpdate and the tutorial check for.
			accel = 1.02f;
			nitro_propeller_speed = 2000f;
			if (Time.timeScale > 0f) {
				if (!is_nitro_effect) {
					if (Main.isSound) {
						if (nitro_propeller != null) {
							SoundScript.Nitro2.volume = SoundScript.Nitro2Volume;
							SoundScript.PlaySound (SoundScript.Nitro2);
						} else {
							SoundScript.Nitro1.volume = SoundScript.Nitro1Volume;
							SoundScript.PlaySound (SoundScript.Nitro1);
						}
					}
					foreach(ParticleSystem item in nitro_effects_new){
						if (nitro_propeller == null) {
							item.startColor = Color.white;
						}
						ParticleSystem.EmissionModule ps_em = item.emission;
						ps_em.enabled = true;
					}
					is_nitro_effect = true;
				}
				// Outside the editor, vibration plays at most once every 9 s.
				if (!Application.isEditor && !TouchSense.is_vibro_init_failed && TouchSense.is_vibro_enabled && Time.time > nitro_vibro_timer) {
					next_vibro_time = 0f;
					nitro_vibro_timer = Time.time + 9f;
					is_nitro_vibro_already_off = false;
					TouchSense.instance.playBuiltinEffect(113);
				}
				foreach(ParticleSystem item in nitro_effects_new){
					// Particle lifetime swings ±10% around its base value at 40 rad/s.
					item.startLifetime = nitro_effect_start_lifetime + nitro_effect_start_lifetime * Mathf.Sin(Time.time*40f) * 0.1f;
				}
				nitro -= nitro_decrease * Time.deltaTime;
				nitro = Mathf.Clamp (nitro, 0f, max_nitro);
			}
		}
	}

	private void SlowDetect(){
		if (is_multiplayer) {
			return;
		}
		// Setting too_slow_time to -1 turns this check off after a finish is triggered. Level id 0
		// is skipped.
		if (is_started && Main.current_level != null && Main.current_level.id != 0 && CurrentSpeed < 3f && !is_gameover && too_slow_time != -1f) {
			float time = too_slow_time - Time.time;
			// An expired deadline starts a new 5 s window, and pressing accel forces it to expire
			// so the window restarts. Without accel, a stop at time T shows the hint at T+2.5 and
			// finishes at T+4.
			if (time < 0f) {
				is_too_slow_hint_active = false;
				too_slow_time = Time.time + 5f;
			} else {
				if (accel > 0f) {
					too_slow_time = 0f;
				}
				if (!is_too_slow_hint_active && time < 2.5f) {
					is_too_slow_hint_active = true;
					SoundScript.PlayVoice(SoundScript.TooSlowVoice);
					ShowHint(Translate.I.DoTranslate("TOO_SLOW"), HintType.big_top, false, true);
				} else if(time < 1f){
					Main.DebugLog ("Finish");
					too_slow_time = -1f;
					StartCoroutine(Finish());
				}
			}
		}
	}
	
	private void PumpkinsMagnet(){
		if (!Menu.is_magnet_pumpkins || pumpkins_trans == null)
			return;
		if (!is_gameover) {
			for (int i = 0; i < pumpkins_trans.Length; i++) {
				if (pumpkins_trans [i] == null)
					continue;
				Vector3 to_pumpkin = pumpkins_trans [i].position - magnet_effect_trans.position;
				float magnitude = to_pumpkin.magnitude;
				// A pumpkin within 5 plus the delta, with no ground in between, keeps the effect
				// on for 0.35 s. Within 3.3 plus the delta it is pulled in by 10 × deltaTime of
				// the gap each frame; at 0.02 s that is 20%.
				if (magnitude < 5f + magnet_delta_dist && !Physics.Raycast(magnet_effect_trans.position, to_pumpkin, magnitude, 1 << (int)PhysicsLayer.Ground)) {
					magnet_timer = Time.time + 0.35f;
					if (magnitude < 3.3f + magnet_delta_dist) {
						pumpkins_trans [i].Translate (-to_pumpkin * Time.deltaTime * 10f, Space.World);
					}
				}
			}
		}
		if (magnet_effect_instance != null) {
			magnet_effect_emission.enabled = magnet_timer > Time.time;
		}
	}

	public void ShowHint(string _text, HintType type, bool isRefresh, bool isDestroyOld = false){
		if (is_gameover && !Main.allow_to_show_hint_on_gameover)
			return;
		// The hint type indexes the hint slots. The gameover allowance is used up once any valid
		// slot is reached.
		int hintIndex = (int)type;
		if (Menu.I != null && Menu.I.hints_instance.Length > hintIndex && Menu.I.hints_instance [hintIndex] != null) {
			if (Main.allow_to_show_hint_on_gameover) {
				Main.allow_to_show_hint_on_gameover = false;
			}
			// Refresh only rewrites the text of a visible hint. Otherwise, a hidden hint or
			// isDestroyOld restarts the animation, and blood hints keep their own text.
			if (isRefresh && Menu.I.hints_instance [hintIndex].gameObject.activeSelf) {
				Menu.I.hints_instance [hintIndex].tm.text = _text.ToUpper ();
			} else if (isDestroyOld || !Menu.I.hints_instance [hintIndex].gameObject.activeSelf) {
				if (type != HintType.blood) {
					Menu.I.hints_instance [hintIndex].tm.text = _text.ToUpper ();
				}
				Menu.I.hints_instance [hintIndex].Animate ();
			}
		} else {
			Main.DebugLogError ("Error with hints!");
		}
	}
	
	public void ClearHints(){
		if (Menu.I != null) {
			foreach(objDestructorHints hint in Menu.I.hints_instance){
				if (hint != null)
					hint.gameObject.SetActive (false);
			}
		}
	}
	
	private void UpdateProjector() {
		// The projector follows the car's height plus 2 and its z, with x fixed at 0.
		Main.instance_projector.position = new Vector3 (0, mytrans.position.y + 2f, mytrans.position.z);
	}
}
