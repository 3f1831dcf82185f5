/*
 * Toggles the attached light forever, holding each state for about time seconds.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(Light))]
public class WFX_LightFlicker : MonoBehaviour {
	private float timer;
	
	public float time = 0.05f;
	
	void Start()
	{
		timer = time;
		StartCoroutine("Flicker");
	}
	
	IEnumerator Flicker() 
	{
		while (true)
		{
			GetComponent<Light>().enabled = !GetComponent<Light>().enabled;
			do
			{
				timer -= Time.deltaTime;
				yield return null;
			} while (timer > 0f);
			// Leftover negative time is discarded, so each period lasts at least time seconds.
			timer = time;
		}
	}
}
