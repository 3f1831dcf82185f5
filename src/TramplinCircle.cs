/*
 * Activate fires a ramp blast: it shows an explosion effect and plays a sound at expl_point, and
 * destroys the listed objects. Type 1 also enables this component, so Update swings
 * platfrom_rotate about x from 0 to 105 degrees. Type 2 snaps the platform to a fixed angle
 * instead.
 */
using UnityEngine;

public class TramplinCircle: MonoBehaviour
{
	public Transform platfrom_rotate;
	public GameObject[] objects_for_destroy;
	public Transform expl_point;
	float anim_delay = 0.05f;
	float cur_time;
	public int tramplin_type = 1;
	public void Activate()
	{
		if (tramplin_type == 1)
		{
			CarController.I.ShowExplosion(ObjectPullType.Expl_Plus_Big, expl_point.position, Quaternion.Euler(0, 100, 0));
			SoundScript.PlaySound(SoundScript.Explosion);
			enabled = true;

			for (int i=0; i<objects_for_destroy.Length; i++)
			{
				GameObject.Destroy(objects_for_destroy[i]);
			}
		}
		else if (tramplin_type == 2)
		{
			platfrom_rotate.rotation = Quaternion.Euler(-133.6f, 0, 0);
			CarController.I.ShowExplosion(ObjectPullType.Expl_Plus_Big, expl_point.position, Quaternion.Euler(0, 100, 0));
			SoundScript.PlaySound(SoundScript.Explosion);
			for (int i=0; i<objects_for_destroy.Length; i++)
			{
				GameObject.Destroy(objects_for_destroy[i]);
			}
		}
	}
	void Update()
	{
		if (platfrom_rotate != null && cur_time > anim_delay)
		{
			// After the 0.05 s delay the lerp factor grows by 3 per second, so the swing ends
			// about 0.38 s in. At cur_time 0.2 the factor is 0.45, which gives about 47 degrees.
			platfrom_rotate.rotation = Quaternion.Euler( Mathf.Lerp(0, 105, (cur_time-anim_delay)*3) , 0, 0);
		}
		cur_time+=Time.deltaTime;
		// Stops updating 2 s after the timer starts.
		if (cur_time > 2)
		{
			enabled = false;
		}
	}
}
