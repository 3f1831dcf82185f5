/*
 * StartDestroy removes the crystal's colliders and its parts' rigidbodies, lets the smoke object
 * move freely, and starts the clock. FixedUpdate shrinks each part to two thirds of its size over
 * the first half second and spins it at angles[i]*50 degrees per second for one second. The
 * crystal sinks along its down axis and is destroyed after 3 seconds.
 */
using UnityEngine;

public class IceCrystal : MonoBehaviour {
	private float timer;
	private float start_scale;
	private Transform trans;
	private Collider col;

	public static Transform last_crystal = null;
	public Transform[] parts;
	/// <summary>
	/// Indexed in step with parts, so it needs at least as many entries.
	/// </summary>
	public float[] angles;
	public GameObject smoke;
	
	public void StartDestroy()
	{
		timer = Time.time;
		col = GetComponent<Collider>();
		if (col != null)
		{
			Destroy(col);
		}
		
		trans = transform;
		if (parts.Length > 0)
		{
			start_scale = parts[0].localScale.x;
		}

		if (smoke)
		{
			smoke.SetActive(true);
			smoke.transform.parent = null;
		}

		for (int i = 0; i < parts.Length; i++)
		{
			var part_col = parts[i].GetComponent<Collider>();
			var part_rb = parts[i].GetComponent<Rigidbody>();
			if (part_col)
			{
				Destroy(part_col);
			}
			if (part_rb)
			{
				Destroy(part_rb);
			}
		}
	}
	
	void FixedUpdate () 
	{
		// Nothing moves before StartDestroy has started the clock.
		if (trans == null)
			return;

		if (Time.time - timer < 1f)
		{
			for (int i = 0; i < parts.Length; i++)
			{
				var part_scale = Mathf.Lerp(start_scale, start_scale / 1.5f, 2 * (Time.time - timer));
				parts[i].localScale = new Vector3( part_scale, part_scale, part_scale);
				parts[i].Rotate(parts[i].up, angles[i] * 50 * Time.deltaTime);
			}
		}
		
		if (trans != null)
		{
			trans.Translate(-trans.up * Time.deltaTime);
		}
		
		// destroy GO
		if (Time.time - timer > 3)
		{
			Destroy(gameObject);
		}
	}
}
