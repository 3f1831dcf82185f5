/*
 * Declares settings for a timed hp refill, one percent every 60 seconds, and holds references to
 * the hp block, its timer label, and the car's hp bar and value label.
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
	}

	void Start()
	{
		
	}
	
}
