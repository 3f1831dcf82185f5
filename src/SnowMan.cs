/*
 * On spawn, removes its collider, throws every rigidbody away from an explosion point with a
 * random force and shows the smoke. FixedUpdate then shrinks each piece to half its scale over
 * about a third of a second. The component then destroys itself.
 */
using UnityEngine;

public class SnowMan : MonoBehaviour
{
	public Transform[] trans;
	public GameObject smoke;
	public Collider col;
	private float timer;
	public float[] start_scale = new float[3];
	public Rigidbody[] rigs;
	public DynamicObstacle[] dynamic_obstacles;
	public Transform expl_point;
	private Vector3 expl_pos;
	public int force_min = 30;
	public int force_max = 250;
	
	
	void Start()
	{
		if (col != null)
		{
			Destroy(col);
		}
		for (int i = 0; i < trans.Length; i++)
		{
			start_scale[i] = trans[i].localScale.x;
		}

		if (expl_point != null)
		{
			expl_pos = expl_point.position;
		}
		else
		{
			// Without expl_point, the blast comes from 0.7 behind and 0.9 above in world axes.
			expl_pos = transform.position - Vector3.forward*0.7f + Vector3.up*0.9f;
		}

		foreach (Rigidbody rig in rigs)
		{
			rig.AddExplosionForce(Random.Range(force_min, force_max), expl_pos, 100f);
			rig.gameObject.layer = 0;
		}

		if (smoke)
		{
			smoke.SetActive(true);
		}
	}


	void FixedUpdate ()
	{
		timer += Time.deltaTime;

		for (int i = 0; i < trans.Length; i++)
		{
			float new_scale = Mathf.Lerp(start_scale[i], start_scale[i] / 2f, timer * 3f);
			if (trans[i] != null)
			{
				trans[i].localScale = new Vector3(new_scale, new_scale, new_scale);
			}
		}
		
		if (timer * 3f > 1f)
		{
			// Removes only this script; the pieces stay at half scale.
			Destroy(this);
		}
	}
}
