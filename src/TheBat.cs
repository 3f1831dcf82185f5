/*
 * Starts the fly animation, then moves the bat 3 units per second along its local up axis and
 * switches it off after 7 seconds.
 */
using UnityEngine;

public class TheBat : MonoBehaviour {
	public Transform trans;
	public Animator anim;
	float timer;

	void Start()
	{
		if (anim != null)
		{
			anim.CrossFade("FLY",0.2f);
		}
	}
	void Update () 
	{
		if (timer>7)
		{
			gameObject.SetActive(false);
			enabled=false;
			return;
		}

		trans.Translate(Vector3.up*3*Time.deltaTime);
		timer+=Time.deltaTime;
	}
}
