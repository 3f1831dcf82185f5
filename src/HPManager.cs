/*
 * A timed hp refill of the current car, one percent every 60 seconds while its hp is under 100. It
 * shows the time to the next percent in the hp block, and the car's hp on its bar and value label.
 */
using UnityEngine;

public class HPManager : MonoBehaviour {
	
	private int hp_timer = 0;

	private int hp_timeout = 60; // seconds, use for refresh %
	private float hp_perc_for_add = 0.01f; // 1% - use for refresh	
	private float hp_timer_last_update = 0f;
	
	
	public Transform hp_block;
	public TextMesh hp_timer_label;
	
	public Transform car_hp_progress;
	public TextMesh car_hp_value;
	
	private bool is_need_refresh_hp = false;
	
	void Awake()
	{
		hp_timer = 0;
	}

	void Start()
	{
		hp_timer_last_update = Time.time;
	}

	void Update()
	{
		// Ticks once per second of game time.
		if (Time.time - hp_timer_last_update < 1)
			return;
		hp_timer_last_update += 1;

		if (is_need_refresh_hp && ++hp_timer >= hp_timeout)
		{
			hp_timer = 0;
			int hp = Car.GetHP();
			Car.SetHP(hp + Mathf.RoundToInt(100 * hp_perc_for_add));
			int new_hp = Car.GetHP();
			// The bar grows by the same share as the hp.
			Vector3 scale = car_hp_progress.localScale;
			scale.x *= new_hp / (float)hp;
			car_hp_progress.localScale = scale;
			car_hp_value.text = new_hp + "%";
		}

		is_need_refresh_hp = Car.GetHP() < 100;
		hp_block.gameObject.SetActive(is_need_refresh_hp);
		if (is_need_refresh_hp)
			hp_timer_label.text = string.Format("{0}:{1:00}", (hp_timeout - hp_timer) / 60, (hp_timeout - hp_timer) % 60);
		else
			hp_timer = 0;
	}
	
}
