/*
 * Plays a timed helicopter rescue, using a timer that counts seconds since the first Update. After
 * 0.5 s the bottom door turns while its x angle is between 260 and 310. After 1 s the side doors
 * open, and the propellers speed up to 1000 degrees per second by 4 s, so at 2 s they turn at 500.
 * The rotor sound rises in pitch from 0.8 to 1.2 between 1 and 4 s and fades out between 4 and 7
 * s. After 2 s, while the helicopter is below a height of 35, the car is parented to it once and
 * the helicopter climbs and tilts.
 */
using UnityEngine;

public class Helicopter : MonoBehaviour {

	Transform trans;
	
	AudioSource my_audio;
	float start_volume;
	
	public Transform door_bottom, door_right, door_left;
	float timer;
	
	public Transform propeller_big, propeller_small;

	public ParticleEmitter dust;
	bool is_parented;

	// Use this for initialization
	void Start () {
		trans = transform;
		my_audio = GetComponent<AudioSource>();
		if (my_audio != null)
			start_volume = my_audio.volume;
	}
	
	// Update is called once per frame
	void Update () {

		if (timer > 0.5f)
		{
			if (door_bottom.eulerAngles.x < 310f)
			{
				if (door_bottom.eulerAngles.x > 260f)
				{
					door_bottom.Rotate(trans.right * 60f * Time.deltaTime);
				}
			}
		}
		
		var speed = Mathf.Lerp(0f, 1000f, timer / 4f);
		if (timer > 1f)
		{
			if (door_right.eulerAngles.z > 330f || door_right.eulerAngles.z < 49f)
			{
				door_right.Rotate(trans.forward * -40f * Time.deltaTime);
			}
			if (door_left.eulerAngles.z > 311f || door_left.eulerAngles.z < 30f)
			{
				door_left.Rotate(trans.forward * 40f * Time.deltaTime);
			}
			
			if (propeller_big != null)
			{
				propeller_big.Rotate(Vector3.forward * -speed * Time.deltaTime, Space.World);
			}
			if (propeller_small != null)
			{
				propeller_small.Rotate(trans.right * speed / 2f * Time.deltaTime);
			}
			
			// sound
			if (Main.isSound && my_audio != null )
			{
				if ( !my_audio.isPlaying ) my_audio.Play();
				my_audio.pitch = Mathf.Lerp(0.8f, 1.2f, (timer-1f) / 3f);
				if (timer > 4f)
				{
					my_audio.volume = Mathf.Lerp(start_volume, 0f, (timer-4f) / 3f);
				}
			}
			
			// Dust is shown after 1 s and its emission stops after 4.5 s, further down.
			if (dust != null)
			{
				dust.gameObject.SetActive(true);
			}
		}
		
		if (trans.position.y < 35f)
		{
			var up_delay = 2f;
			if (timer > up_delay)
			{
				if (!is_parented)
				{
					is_parented = true;
					if (CarController.I != null)
					{
						// Parenting the car makes it follow the helicopter as it climbs.
						CarController.I.mytrans.SetParent(trans);
					}
				}
				
				trans.Translate(Vector3.up * Mathf.Lerp(0f, 20f, (timer- up_delay) / 10f) * Time.deltaTime);
				
				trans.Translate(Vector3.forward * Mathf.Lerp(0f, -3f, (timer- up_delay) / 4f) * Time.deltaTime);
				
				trans.Rotate(trans.right * Mathf.Lerp(2f, 5f, timer - up_delay) * Time.deltaTime);
			}
		}

		if (timer > 4.5f && dust != null && dust.emit)
		{
			dust.emit = false;
		}

		timer += Time.deltaTime;
	}

	void FixedUpdate () {
	}
}
