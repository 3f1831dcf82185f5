/*
 * Keeps a regenerating fuel supply: one unit returns every 600 seconds, up to fuel_max. The stored
 * count and the stored start time of the current refill period let progress carry over while the
 * app is closed. CheckFuelForRefresh turns the time since that start into whole units and restarts
 * the timer with the leftover seconds. Update counts the timer down every second on a label, and
 * DecreaseGlobalFuel uses one unit and can schedule a local notification. On some platforms fuel
 * is unlimited: the count reads as 999 and the panel is hidden.
 */
using UnityEngine;
using System;

public class Fuel : MonoBehaviour {
	public static Fuel I = null;
	/// <summary>
	/// Set in Awake for several platforms; when true, nothing decreases fuel and GetGlobalFuel
	/// reports 999.
	/// </summary>
	public static bool is_unlimit = false;
	private const int fuel_max_const = 12;
	/// <summary>
	/// Set by AdditionalMaxFuelUpdate: 12, plus the stored "amf" bonus on Google Play only. For
	/// example, a bonus of 3 gives 15.
	/// </summary>
	public static int fuel_max;

	public GameObject fuel_panel;
	public TextMesh fuel_timer_label;
	public CoinsGUI fuel_count_label, fuel_decrease_label;
	public Transform fuel_progress_bar;
	/// <summary>
	/// Width of a full progress bar; a count of 6 out of 12 scales the bar to 115.
	/// </summary>
	private float fuel_progress_bar_scale_x = 230f;
	
	/// <summary>
	/// Seconds counted in the current refill period; a value equal to fuel_timeout means the timer
	/// is stopped.
	/// </summary>
	private int fuel_timer = 0;
	private int fuel_timeout = 600; // seconds, use for refresh 1 life
	private float fuel_timer_last_update = 0f;
	/// <summary>
	/// Stays false until Start, so the OnEnable that Unity runs before Start does not call
	/// FuelUpdate too early.
	/// </summary>
	private bool is_init;
	
	void Awake()
	{
		I = this;
		if (BridgePHP.sn == SN_PLATFORM.PREMIUM || BridgePHP.sn == SN_PLATFORM.UNDERGROUND || BridgePHP.sn == SN_PLATFORM.PREMIUM_NO_WWW || BridgePHP.sn == SN_PLATFORM.WEBGL_KONG  || BridgePHP.sn == SN_PLATFORM.WEBGL_PORTALS || BridgePHP.sn == SN_PLATFORM.PC_INTEL || BridgePHP.sn == SN_PLATFORM.PC_GAMETOP || BridgePHP.sn == SN_PLATFORM.PC_STEAM)
		{
			is_unlimit = true;
		}
	}
	
	void Start()
	{
		// Init fuel value
		FuelInit();
	}
	
	// first time open map or garage
	void OnEnable()
	{
		FuelUpdate();
	}

	public void FuelInit()
	{
		is_init = true;
		if (is_unlimit)
		{
			FuelDisable();
		}
		else
		{
			AdditionalMaxFuelUpdate();
			FuelUpdate();
		}
	}

	// check fuel after app minimized or lose focus, can not work when is_unlimit = true!
	public void FuelUpdate()
	{
		if (is_init)
		{
			CheckFuelForRefresh();
			UpdateFuelValueGUI(-1);
		}
	}
	private void AdditionalMaxFuelUpdate()
	{
		if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY)
		{
			fuel_max = fuel_max_const + GetAdditionalMaxFuel();
		}
		else
		{
			fuel_max = fuel_max_const;
		}
	}

	public static int GetGlobalFuel()
	{
		int current_fuel = 0;
		if (is_unlimit)
		{
			current_fuel = 999;
		}
		else
		{
			// The stored "gf" value, with fuel_max as the fallback argument, is clamped to
			// 0..fuel_max, so a lowered maximum never shows more fuel than fits.
			current_fuel = Mathf.Clamp(Main.GET_SecurePlayersPrefs("gf", fuel_max), 0, fuel_max);
		}
		
		return current_fuel;
	}
	
	public void SetGlobalFuel(int value)
	{
		Main.SET_SecurePlayersPrefs("gf", value);
	}
	
	public int GetAdditionalMaxFuel()
	{
		return Main.GET_SecurePlayersPrefs("amf", 0);
	}

	public void IncreaseAdditionalMaxFuel(int value)
	{
		Main.SET_SecurePlayersPrefs("amf", GetAdditionalMaxFuel() + value);
		AdditionalMaxFuelUpdate();
	}

	private void StartTimer(int start_value)
	{
		// if already working or start_value != 0 - refresh timer!
		if (fuel_timer == 0 || fuel_timer >= fuel_timeout) 
		{
			// Start now!
			Main.DebugLog("StartTimer: " + fuel_timer);

			fuel_timer = start_value;
			// The start time is stored start_value seconds in the past, so a later
			// CheckFuelForRefresh measures the same progress.
			Main.SET_NormalPlayersPrefsString( "fuel_time", DateTime.Now.AddSeconds(-start_value).ToString() );
		}
		else
		{
			Main.DebugLog("StartTimer not start: " + fuel_timer);
		}
	}

	private void StopTimer()
	{
		Main.DebugLog("Stop Timer");
		fuel_timer = fuel_timeout;
		fuel_timer_label.text = string.Empty;
	}

	private void Update()
	{
		// Ticks at most once per second of game time and only while a refill period is running.
		if (fuel_timer < fuel_timeout && Time.time - fuel_timer_last_update >= 1)
		{
			fuel_timer_last_update = Time.time;
			fuel_timer++;
			
			if (fuel_timer_label != null)
			{	// Set the display for the current timer value
				// With fuel_timer at 100, 500 seconds remain, so the label shows "8:20".
				fuel_timer_label.text = string.Format("{0}:{1:00}", (fuel_timeout - fuel_timer) / 60 , (fuel_timeout - fuel_timer) % 60);
			}
			
			if (fuel_timer >= fuel_timeout)
			{	// timer expired; stop the timer
				StopTimer();
				CheckFuelForRefresh();
			}
		}
	}

	public void CheckFuelForRefresh()
	{
		int global_fuel = GetGlobalFuel();
		Main.DebugLog("CheckFuelForRefresh. global_fuel: " + global_fuel);

		// Example: 700 seconds since fuel_time give fuel_add 1 and a leftover of 100. Because
		// fuel_timer is now 700, StartTimer restarts at 100, and then one unit is added. Under 600
		// seconds the running timer just continues from the elapsed time.
		if (global_fuel < fuel_max)
		{
			Main.DebugLog("fuel_time: " + Main.GET_NormalPlayersPrefsString( "fuel_time", DateTime.Now.ToString()));
			var date_now = DateTime.Now;
			var past_date = DateTime.Parse( Main.GET_NormalPlayersPrefsString( "fuel_time", DateTime.Now.ToString()) );
			var total_seconds = (int)(date_now - past_date).TotalSeconds;
			fuel_timer = total_seconds;
			var fuel_add = total_seconds / fuel_timeout;
			Main.DebugLog("total_seconds: " + total_seconds + ", fuel_add: " + fuel_add);
			
			var new_timer_value = total_seconds - fuel_timeout * fuel_add;
			if (new_timer_value < 0)
			{
				new_timer_value = 0;
			}
			
			// When the added units will fill the tank, no new period starts; IncreaseFuel stops
			// the timer at the maximum.
			if (global_fuel + fuel_add != fuel_max)
			{
				StartTimer(new_timer_value);
			}
			
			if (fuel_add > 0)
			{
				IncreaseFuel(fuel_add);
			}
			
			// Saved at once so that both the new count and the new start time survive if the app
			// is killed.
			PlayerPrefs.Save();
		}
		else
		{
			StopTimer();
		}
	}

	public void IncreaseFuel(int value)
	{
		int global_fuel = GetGlobalFuel();

		// Nothing happens at a full tank, so extra units are never stored.
		if (global_fuel < fuel_max)
		{
			Main.DebugLog("Increase Fuel: " + value);

			var new_fuel_value = Mathf.Clamp(global_fuel + value, 0, fuel_max);
			SetGlobalFuel(new_fuel_value);
			
			if (fuel_count_label != null)
			{
				fuel_count_label.Anim();
			}

			// timer end
			if (new_fuel_value == fuel_max)
			{
				StopTimer();
			}
			
			UpdateFuelValueGUI(new_fuel_value);
			
			// Going from empty to some fuel while the garage is open refreshes it, so the garage
			// matches the new fuel count.
			if (global_fuel == 0 && WindowGUI.current == Menu.I.w_garage)
			{
				Menu.I.RefreshGarage();
			}
		}
	}

	public void DecreaseGlobalFuel()
	{
		if (is_unlimit)
		{
			// no not decrease!
			return;
		}
		
		int global_fuel = GetGlobalFuel();
		var new_fuel_value = Mathf.Clamp(global_fuel - 1, 0, fuel_max);
		SetGlobalFuel(new_fuel_value);
		
		if (fuel_decrease_label != null)
		{
			fuel_decrease_label.Anim(1);
		}
		
		// start timer
		StartTimer(0);
		
		if (MyNotifications.is_active == 1)
		{
			// With fuel_max 12 and a new value of 10, this gives 600*2 = 1200 seconds, added to the
			// stored fuel_time (the start of the running refill period).
			var time_full_refresh = fuel_timeout * (fuel_max - new_fuel_value);
			var new_pushlocal_date = DateTime.Parse( PlayerPrefs.GetString("fuel_time", DateTime.Now.ToString()));
			new_pushlocal_date = new_pushlocal_date.AddSeconds(time_full_refresh);
			Main.DebugLog("time_full_refresh: " + time_full_refresh + ", Notifications in: " + new_pushlocal_date);
			MyNotifications.PushLocalStart(new_pushlocal_date, Translate.I.DoTranslate("FUEL_REFRESHED"), "fuel", 3);
		}
		
		UpdateFuelValueGUI(new_fuel_value);
	}

	public void UpdateFuelValueGUI(int current_value = -1)
	{
		// -1 means "read the stored count"; callers that already know the value pass it to skip
		// that read.
		if (current_value == -1) 
		{
			current_value = GetGlobalFuel();
		}

		if (fuel_count_label != null)
		{
			fuel_count_label.tm.text = current_value + "/" + fuel_max;
		}

		if (fuel_progress_bar != null)
		{
			var scale = fuel_progress_bar.localScale;
			scale.x = fuel_progress_bar_scale_x * ((float) current_value / (float) fuel_max);
			fuel_progress_bar.localScale = scale;
		}
	}
	
	public void FuelDisable()
	{
		fuel_panel.SetActive(false);
	}
}
