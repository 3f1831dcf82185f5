/*
 * Drives a finish gate through two Animators, using Open and Close triggers. TankFire instead
 * plays StartFire on the first Animator and shows an extra object with an explosion sound.
 */
using UnityEngine;

public class Finish : MonoBehaviour {

	public FinishType type;
	public Animator anim_1, anim_2;
	public GameObject obj_for_activate;

	public void OpenDoors()
	{
		if (anim_1 != null && anim_2 != null)
		{
			// The Animators are turned on before triggering, so they can stay disabled until the
			// doors are used.
			anim_1.enabled = true;
			anim_2.enabled = true;
			anim_1.SetTrigger("Open");
			anim_2.SetTrigger("Open");
		}
	}
	public void CloseDoors()
	{
		if (anim_1 != null && anim_2 != null)
		{
			anim_1.SetTrigger("Close");
			anim_2.SetTrigger("Close");
		}
	}
	
	public void TankFire()
	{
		if (anim_1 != null)
		{
			anim_1.enabled = true;
			anim_1.SetTrigger("StartFire");
		}

		if (obj_for_activate)
		{
			obj_for_activate.SetActive(true);
			SoundScript.PlaySound(SoundScript.Explosion);
		}
	}
}
