/*
 * Resolves the car's and its fire's hits on obstacles: barrels, boxes, barriers, bombs, birds, ice
 * crystals, snowmen, buses, tramplin barrels, pumpkins and bats. Most handlers pass the object to
 * ActivateSelfEffect, which reads its DynamicAccessor to show an explosion, release parts, blow
 * rigidbodies apart and destroy objects. The handlers then apply Impulse, CarDamage, sounds,
 * vibration or coins. Whether an obstacle breaks or only pushes the car depends on shared car
 * state: CurrentSpeed, is_armor, weapon_type and the wheels' floor contact.
 */
using UnityEngine;
using System;
using JsonFx.Json;
using Random = UnityEngine.Random;


public partial class CarController : MonoBehaviour {

	#region Wheel Data

	/// <summary>
	/// Per-wheel state; floorcontact of wheels[0] and wheels[2] decides whether a wooden box
	/// breaks.
	/// </summary>
	public class WheelData {
		public Transform transform;
		public GameObject go;
		public WheelCollider col;
		public Transform col_transform;
		public Vector3 startPos;
		public float rotation;
		public JWheelType wheeltype;
		public bool floorcontact;
		public bool need_dust;

	}

	#endregion
	
	/// <summary>
	/// pos is shifted by obj_type_delta_pos for the explosion; an object without DynamicAccessor
	/// only gets a small fast explosion at pos.
	/// </summary>
	private void ActivateSelfEffect(GameObject obj, Vector3 pos, Quaternion rot) {
		DynamicAccessor dap = obj.GetComponent<DynamicAccessor>();
		if (dap != null) {
			// spawn visual effect if type exists
			if (dap.obj_type != ObjectPullType.None) ShowExplosion(dap.obj_type, (pos + dap.obj_type_delta_pos), rot);

			// spawn additional particles if exists
			if (dap.trans != null) {
				// Detached so that destroying obj below does not take this child with it.
				dap.trans.parent = null;
				// Callers passing identity keep the transform's own rotation.
				if (rot != Quaternion.identity) dap.trans.rotation = rot;
			}
			if (dap.obj != null) dap.obj.SetActive(true);

			// basic destroy effect
			foreach(Rigidbody rig in dap.rigs) {
				if (rig) {
					// Force scales with dap.force: force 1 gives 10000-15000, force 2 gives
					// 20000-30000, with a blast radius of 100.
					rig.AddExplosionForce(Random.Range(10000f * dap.force, 15000f * dap.force), pos, 100);
					// When an additional object is to be destroyed, the rigidbodies stay under
					// their parents.
					if (dap.destroy_additional_obj == null) rig.transform.parent = null;
				}
			}

			// destroy additional object
			if (dap.destroy_additional_obj != null) Destroy(dap.destroy_additional_obj);

			// destroy self
			if (dap.is_destroy_self) Destroy(obj);
			
		} else {
			ShowExplosion(ObjectPullType.Expl_Fast_Small, pos, Quaternion.Euler(0, -50, 0));
		}
	}

	#region Public Methods

	// Fires when the explosion barrel is destroying
	public void KillBarrel(DamageType damage_type, GameObject obj, Transform tr) {
		Vector3 pos = tr.position;

		// A barrel with corpses is never destroyed here; it starts its ZombieParts timer instead.
		bool is_barrel_with_corpses = (obj.tag == "barrel_with_corpses");
		
		if (is_barrel_with_corpses) {
			ZombieParts zp = obj.GetComponent<ZombieParts>();
			if (zp) zp.isTimerDestroy = true;
		}

		if (damage_type == DamageType.Fire) {
			ActivateSelfEffect (obj, pos, Quaternion.Euler (0, -50, 0));
			SoundScript.PlaySound (SoundScript.Explosion);
			VibroExplosion();

			if (!is_barrel_with_corpses) {
				Destroy(obj);		// destroy barrel
			} else {
				// The corpse barrel stays, so its collider is turned off to stop further hits.
				obj.GetComponent<Collider>().enabled = false;
			}

        } else if (damage_type == DamageType.Car) {
			// throwing barrel
			if (obj.tag == "barrel_throw") {
				ActivateSelfEffect(obj, pos, Quaternion.Euler(0, 100, 0));
				SoundScript.PlaySound(SoundScript.Explosion);
				StartCoroutine("CameraShake");
				VibroExplosion();

				Destroy(obj);       // destroy barrel
				Impulse(0.5f, 0.3f);
				CarDamage(10);
			} else {
				// set different bonus for barrels
				if (obj.tag != "barrel_big") {
					Impulse (0.5f, 0.3f);
				} else {
					Impulse (0.7f, 0.45f);
				}

				if (!is_barrel_with_corpses) {
					CarDamage (10);
				}

				// check armor for barrels
				if ((is_armor && CurrentSpeed > 35) || (obj.tag == "barrel_big" && CurrentSpeed > 10)) {
					if (is_barrel_with_corpses) {
						// A corpse barrel deals its damage only when it explodes, unlike the plain
						// barrels above.
						CarDamage (10);
					}
					ActivateSelfEffect (obj, pos, Quaternion.Euler (0, 100, 0));
					SoundScript.PlaySound (SoundScript.Explosion);
					StartCoroutine ("CameraShake");
					VibroExplosion ();

					Destroy (obj);		// destroy barrel
				}
			}

        } else {
			// vibro
			if (obj.tag == "barrel_big") {
				VibroExplosion ();

				// fire before the car
				pos = pos + (tr.forward * 0.7f);
			}

			ShowExplosion(ObjectPullType.Expl_Fast_Small, pos, Quaternion.Euler(0, -50, 0));
			SoundScript.PlaySound(SoundScript.Explosion);

			Destroy (obj);      // destroy barrel
		}
	}

	// Fires when the wooden box is destroying
	public void KillWoodenBox(GameObject obj, Transform tr) {
		CarDamage (5);
		Impulse (0.3f, 0.1f);
		SoundScript.PlaySound (SoundScript.WoodBox);

		// car or wheels check
		bool is_wheels_contact = (!is_destroyed_wheels && !wheels [0].floorcontact && !wheels [2].floorcontact);
		if ((is_armor && CurrentSpeed > 35) || is_wheels_contact) {
			ActivateSelfEffect (obj, tr.position, Quaternion.Euler (0, 90, 0));
			Destroy (obj);
		}
	}

	// crush the barrier
	private void KillWoodenBarrier(GameObject obj) {
		SoundScript.PlaySound(SoundScript.WoodBox);
		// With pos at zero, the explosion appears at obj_type_delta_pos in world space.
		ActivateSelfEffect (obj, Vector3.zero, Quaternion.Euler(0, 90, 0));
	}

	// destroy the bomb
	private void KillBomb(GameObject obj, Vector3 pos, bool destroy_player) {
		ActivateSelfEffect(obj, pos, Quaternion.Euler(0, 100, 0));
		SoundScript.PlaySound(SoundScript.Explosion);

		// check colliders for revive
		bool is_can_be_revive = false;
		DynamicAccessor dap = obj.GetComponent<DynamicAccessor>();
		// Only a bomb whose DynamicAccessor allows it lets the wrecked car be revived.
		if (dap != null && dap.is_can_revive) is_can_be_revive = true;

		if (destroy_player) {
			DestroyWheels(is_can_be_revive);
		}

		Destroy(obj);
	}

	// spawn bird only for animation
	private void SpawnBird(GameObject obj) {
		ActivateSelfEffect(obj, Vector3.zero, Quaternion.identity);
	}

	private void KillBird(GameObject obj) {
		birds_kill++;
		ActivateSelfEffect (obj, Vector3.zero, Quaternion.identity);
		SoundScript.PlaySound (SoundScript.Bird);
		AddCoins(cost_bird, false);
		SoundScript.PlayVoice(SoundScript.BirdVoice);
		ShowHint (Translate.I.DoTranslate("FLYING_BONUS"), HintType.standart, false, false);
		Destroy (obj);      // destroy bird
	}

	// Fires when the car is colliding with ice crystal
	private void KillIceCrystal(DamageType damage_type, GameObject obj) {
		if (damage_type == DamageType.Car) {
			SoundScript.PlaySound (SoundScript.IceCrystal);
			Impulse (0.7f, 0.7f);
			CarDamage (10);

        } else if (damage_type == DamageType.Fire) {
			// Fire hits break the crystal only with the Fire weapon; other weapons leave it.
			if (weapon_type == Weapon.Fire) {
				// destroy the crystal
				IceCrystal ic = obj.GetComponent<IceCrystal>();
				if (ic != null) {
					ic.enabled = true;
					ic.StartDestroy();
				}
			}
		}
	}

	// Fires when the car is colliding with snowman
	private void KillSnowMan(DamageType damage_type, GameObject obj) {
		SnowMan sn = obj.GetComponent<SnowMan>();

		if (damage_type == DamageType.Car) {
			SoundScript.PlaySound (SoundScript.SnowMan);
			Impulse (0.5f, 0.5f);
			CarDamage (5);
			if (sn != null && sn.smoke != null) sn.smoke.SetActive(true);

		} else if (damage_type == DamageType.Fire) {
			if (weapon_type == Weapon.Fire) {
				if (sn != null) sn.enabled = true;
			}
		}
	}

	// Fires when the car is colliding with bus
	private void KillBus(GameObject obj) {
		// The bus explodes only above speed 30, but damage of 15 applies at any speed.
		if (CurrentSpeed > 30) {
			ActivateSelfEffect(obj, Vector3.zero, Quaternion.identity);
			SoundScript.PlaySound(SoundScript.Explosion);
			VibroExplosion();
		}

		// Car id 1 is pushed far less (0.3) than the others (0.8).
		if (Main.current_car_id == 1) {
			Impulse(0.3f, 0.3f);
		} else {
			Impulse(0.8f, 0.8f);
		}

		CarDamage(15);
	}

	// Fires when the car is colliding with tramplin barrel (green or orange)
	private void KillTramplinBarrel(DamageType damage_type, GameObject obj, Transform tr) {
		Vector3 pos = tr.position;
		// Turned off first so one barrel cannot trigger twice.
		obj.GetComponent<Collider>().enabled = false;
		TramplinBarrel tb = obj.GetComponent<TramplinBarrel>();

		if (tb != null && tb.barrel != null) {
			if (damage_type == DamageType.Fire) {
				tb.is_anim = true;
				ActivateSelfEffect(tb.barrel, pos, Quaternion.Euler(0, -50, 0));
				Destroy(tb.barrel);     // destroy active barrel
				SoundScript.PlaySound(SoundScript.Explosion);
				VibroExplosion();

            } else if (damage_type == DamageType.Car) {
				if (CurrentSpeed >= 10) {
					// At speed 10 or more the animation starts at half speed.
					tb.anim_speed /= 2;
					tb.is_anim = true;
				}

				// The inner barrel is resolved as a normal barrel hit, so its damage and breaking
				// rules apply.
				KillBarrel(damage_type, tb.barrel, tr);
			}
		}
	}

	// Fires when the car is colliding with little pumpkin
	private void KillPumpkin(Transform tr) {
		SoundScript.PlaySound (SoundScript.SnowMan);

		Transform pumpkin_parent = tr.parent;
		if (pumpkin_parent != null) {
			// The bat sits two levels above the pumpkin; hitting the pumpkin wakes it.
			if (tr.parent.parent != null) {
				TheBat tb = tr.parent.parent.GetComponent<TheBat>();
				if (tb != null) tb.enabled = true;
			}
		}

		GameObject pcr = Instantiate(pumpkin_crush_instance, tr.position, tr.rotation);
		pcr.SetActive(true);

		Destroy(tr.gameObject);
		pumpkins_kill++;
		AddCoins(25, false);
	}

	// Fires when the car is colliding with bat
	private void KillBat(DamageType damage_type, GameObject obj, Transform tr) {
		TheBat tb = obj.GetComponent<TheBat>();
		if (tb != null) tb.enabled = true;
		// Blood appears 1 unit up and 0.5 right of the bat.
		ShowBlood (true, damage_type, tr.position + Vector3.up * 1 + Vector3.right * 0.5f);
	}
	#endregion
	
	#region Private Methods

	/// <summary>
	/// After game over no points are added; the gameplay label is refreshed only when Menu exists
	/// and the survival distance is not shown.
	/// </summary>
	private void AddCoins(int coins, bool is_cp) {
		// check game is continue
		if (is_gameover) return;

		points += coins;

		// check post run or tutorial
		if (Menu.I != null && !is_show_surv_distance) {
			Menu.I.coins_label_gameplay.tm.text = points.ToString();
			Menu.I.coins_label_gameplay.Anim();
		}
	}
	#endregion
}
