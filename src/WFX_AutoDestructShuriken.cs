/*
 * Times a particle effect against its system's duration, then hides or destroys the object
 * according to OnlyDeactivate. PlayParticle resets the timer and replays, so hidden instances can
 * be reused.
 */
using UnityEngine;

[RequireComponent (typeof(ParticleSystem))]
public class WFX_AutoDestructShuriken : MonoBehaviour {
	public Transform trans;
	
	public ParticleSystem particle_system;
	public bool OnlyDeactivate;
	private float curTime;
	private float timeToDestruct;
	
	void Start()
	{
		if (particle_system == null)
			particle_system = gameObject.GetComponent<ParticleSystem>();
		timeToDestruct = particle_system.duration;
	}
	
	public void PlayParticle() 
	{
		// Without this reset a reactivated object would keep its old elapsed time and be hidden
		// again on the next frame.
		curTime = 0f;
		timeToDestruct = particle_system.duration;
		gameObject.SetActive(true);
		particle_system.Play(true);
	}
	
	void Update () {
		curTime += Time.deltaTime;
		if (curTime > timeToDestruct)
		{
			if (OnlyDeactivate) 
			{
				gameObject.SetActive(false);
			} 
			else
			{
				Destroy(gameObject);
			}
		}
	}
}
