/*
 * StartCrush breaks the ramp by freeing the plane and the listed bodies, pushing them with an
 * explosion force from this position, then playing a crack sound and showing for_activate.
 */
using UnityEngine;

public class Tramplin : MonoBehaviour {
	public Rigidbody plane;
	public Rigidbody[] for_destroy;
	public objDestructor palki_destructor;
	public GameObject for_activate;

	public void StartCrush()
	{
		// The kinematic plane acts as a once-only guard: after the first call it is no longer
		// kinematic, so later calls do nothing.
		if (plane.isKinematic)
		{
			plane.isKinematic = false;
			palki_destructor.enabled = true;
			for (int i=0; i<for_destroy.Length; i++)
			{
				for_destroy[i].isKinematic = false;
				for_destroy[i].AddExplosionForce(100, transform.position, 100);
			}
			SoundScript.PlaySound(SoundScript.WoodCrack);
			for_activate.SetActive(true);
		}
	}
}
