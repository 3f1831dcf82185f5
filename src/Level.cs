/*
 * Drives one level marker on the map: decides whether the level is unlocked from other levels'
 * stored points, colours its point and cursor, shows task progress and stars, and keeps all
 * per-level progress in player prefs under keys that start with "l" plus the id. UpdateParams is
 * the refresh entry point. Update spins the selected cursor, fades in the road of a newly unlocked
 * level, and counts down random levels. The static last_finished is shared by every marker and
 * decides which one animates. A random level regenerates its car and setting once lvl_rnd_timeout
 * minutes have passed since the timestamp RandomLvlInit stores.
 */
using UnityEngine;
using JsonFx.Json;

public class Level : MonoBehaviour
{
	private Transform trans;
	public string translate_key;
	public int id;
	public string scene_id;
	public LvlSetting lvl_setting;
	public Transform cursor_trans;
	public Renderer cursor_ren;
	public Renderer point_ren;
	public TextMesh name_label;
	public TextMesh time_label;
	public Renderer road_renderer;
	public Transform ghost_trans;
	/// <summary>
	/// Set once the road fade-in has finished in Update, so neither UpdateParams nor Update runs
	/// the fade again for this marker.
	/// </summary>
	private bool is_already_animated;
	/// <summary>
	/// Index i of a task is also used as the index into Menu's task panels in GetCurrentStars, so
	/// those panels need at least as many entries.
	/// </summary>
	public LevelTasks[] tasks = new LevelTasks[3];
	public Renderer[] stars = new Renderer[3];
	public bool is_random_lvl;
	public Level unlocked_after_lvl;
	public bool is_playable_with_ghost = true;
	public bool is_random_lvl_test;
	/// <summary>
	/// Shared by all markers. At -1, Update's road fade never runs; UpdateParams animates the level
	/// whose id follows it, or whose unlocked_after_lvl has this id.
	/// </summary>
	public static int last_finished = -1;
	public int current_points;
	public int completed_tasks;
	public Replay[] replay;
	public float replay_next_time_loading;
	public Replay[] replay_friends;
	public float replay_next_time_loading_friends;
	public Rating[] halloween_rating;
	public float halloween_rating_next_time_loading;
	/// <summary>
	/// Time.time at which the road fade ends, set 0.75 s ahead by UpdateParams.
	/// </summary>
	private float road_anim_time;
	private int lvl_rnd_timeout = 1440;  //24 hours * 60 mins = 1440
	/// <summary>
	/// Stays at the default DateTime until RandomLvlInit runs, so Update sees a large negative
	/// time_left and triggers RandomLvlInit on the first frame.
	/// </summary>
	private System.DateTime last_generate_time;
	
	// ===============================================================================================
	public bool is_survive {
		get {
			// A survive level is recognised only by its scene id, not by its numeric id.
			return scene_id == "_survive";
		}
	}
	// ===============================================================================================
	public bool is_extreme {
		get {
			// Ids 13–20; GetLevelName numbers them from 1 (id 13 → 1).
			return id >= 13 && id <= 20;
		}
	}
	// ===============================================================================================
	public bool is_halloween {
		get {
			// Has no upper bound, so id 29 is both halloween and low gravity.
			return id >= 21;
		}
	}
	// ===============================================================================================
	public bool is_low_gravity
	{
		get
		{
			return id == 29;
		}
	}
	// ===============================================================================================
	void Awake () {
		// Cached because SetVisibility iterates this transform's children.
		trans = transform;

		// Test random levels exist only in the editor; UpdateParams also forces them locked
		// outside it.
		if (is_random_lvl && is_random_lvl_test && !Application.isEditor) {
			gameObject.SetActive(false);
		}
	}
	// ===============================================================================================
	public void UpdateParams()
	{
		// Starts unlocked, and most branches below can only clear it; the non-test random branch
		// assigns it outright.
		bool _active = true;
		// An inactive cursor means a pending road animation hid the children, so they are shown
		// again before recomputing.
		if (!cursor_trans.gameObject.activeSelf) {
			SetVisibility(true);
		}
		if (!is_random_lvl)
		{
            // An extreme or halloween level with a predecessor stays locked while that
            // predecessor's stored points are 0.
            if ((is_extreme || is_halloween) && unlocked_after_lvl != null)
            {
                if (unlocked_after_lvl.GetCurrentPoints() == 0) {
                    _active = false;
				}
			} 
			else {
				foreach(Level lvl in Menu.I.levels)
				{
					// With && binding tighter: a regular level 1–8 needs the level with id one
					// lower (id 5 needs level 4), and a survive level needs every ghost-playable
					// level to have points. Other ids match nothing and stay unlocked.
					if (id > 0 && id <= 8 && id-1 == lvl.id && !is_survive || is_survive && lvl.is_playable_with_ghost) {
						if (lvl.GetCurrentPoints() == 0) {
							_active = false;
						}
					}
				}
			}
		} else if (is_random_lvl) {
			// Needs level 1 completed and, in any case, the editor.
			if (is_random_lvl_test) {
				foreach(Level lvl in Menu.I.levels)
				{
					if (lvl.id == 1) {
						if (lvl.GetCurrentPoints() == 0) {
							_active = false;
						}
					}
				}
				if (!Application.isEditor) {
					_active = false;
				}
			} else {
				// With no predecessor set, a normal random level is always locked.
				if (unlocked_after_lvl != null && unlocked_after_lvl.GetCurrentPoints() > 0) {
					_active = true;
				} else {
					_active = false;
				}
			}
		}
		// Menu.is_all_avaiable unlocks every level regardless of the checks above.
		if (_active || Menu.is_all_avaiable) //All available active
		{
			gameObject.SetActive(true);
			if (!is_already_animated && road_renderer != null) {
				// Picks the level unlocked by the last finished one. With last_finished = 3,
				// regular level 4 animates; a random, extreme or halloween level animates when its
				// predecessor's id is 3. Its children are hidden and its road turned transparent
				// for Update to fade in.
				if (!is_random_lvl && !is_extreme && !is_halloween && last_finished+1 == id || (is_random_lvl || is_extreme || is_halloween) && unlocked_after_lvl != null && unlocked_after_lvl.id == last_finished) {
					SetVisibility(false);
					road_anim_time = Time.time + 0.75f;
					Color trans_color = Color.white;
					trans_color.a = 0;
					road_renderer.material.color = trans_color; //transparent color
				}
				road_renderer.gameObject.SetActive(true);
			}
		}
		else //Deactive level
		{
			gameObject.SetActive(false);
			if (road_renderer != null) road_renderer.gameObject.SetActive(false);
			// Locked levels skip the rest of the refresh.
			return;
		}
		// Regeneration is checked here only while the map window is current.
		if (is_random_lvl && WindowGUI.current == Menu.I.w_map)
			RandomLvlInit();
		// Refreshes the current_points cache, which the colours below, Update and
		// GrandTotalPoints(true) read.
		GetCurrentPoints();
		if (is_playable_with_ghost && ghost_trans != null) {
			// The ghost marker needs points on this level and is off on the WEBGL_PORTALS
			// platform.
			ghost_trans.gameObject.SetActive(current_points!=0 && BridgePHP.sn!=SN_PLATFORM.WEBGL_PORTALS);
		}
		GetCurrentStars(true);
		if (is_survive) {
			point_ren.material.color = Menu.I.map_point_red;
		} else {
			// Survive is always red; otherwise green once any points are stored, orange before.
			point_ren.material.color = current_points > 0? Menu.I.map_point_green : Menu.I.map_point_orange;
		}
		cursor_ren.material.color = (this == Main.current_level)? Menu.I.map_cursor_red : Color.black;

		TranslateLvlName();
	}
	// ===============================================================================================
	public void TranslateLvlName() 
	{
		if (name_label != null) {
			name_label.text = GetLevelName();
		}
	}
	// ===============================================================================================
	public string GetLevelName()
	{
		// Fallback when the translation singleton is not yet available.
		if (Translate.I == null)
		{
			return "Level ?";
		}
		// Without a key the name is built from the id, e.g. halloween id 23 → "HALLOWEEN 3",
		// extreme id 14 → "EXTREME 2".
		if (translate_key == string.Empty)
		{
			if (is_halloween) {
				return Translate.I.DoTranslate("HALLOWEEN") + " " + (id - 20);
			} else if (is_extreme) {
				return Translate.I.DoTranslate("EXTREME") + " " + (id - 12);
			} else {
				return Translate.I.DoTranslate("LEVEL") + " " + id;
			}
		}
		return Translate.I.DoTranslate(translate_key);
	}
	// ===============================================================================================
	public int GetCurrentPoints() 
	{
		// Key is "l" plus the id, e.g. "l7"; reading also refreshes the cached current_points.
		current_points = Main.GET_SecurePlayersPrefs("l" + id, 0);
		return current_points; 
	}
	// ===============================================================================================
	public void SetPoints(int _points)
	{
		current_points = _points;
		Main.SET_SecurePlayersPrefs("l" + id, _points);
	}
	// ===============================================================================================
	public int GetAttempts() 
	{
		// Per-level values share the "l"+id prefix with different suffixes: "att" attempts, "t"
		// race time, "d" distance, "p" pumpkins.
		return Main.GET_SecurePlayersPrefs("l" + id + "att", 0);
	}
	// ===============================================================================================
	public void SetAttempts(int new_attempts)
	{
		Main.SET_SecurePlayersPrefs("l" + id + "att", new_attempts);
	}
	// ===============================================================================================
	public int GetRaceTime()
	{
		return Main.GET_SecurePlayersPrefs("l" + id + "t", 0);
	}
	// ===============================================================================================
	public void SetRaceTime(int _race_time)
	{
		Main.SET_SecurePlayersPrefs("l" + id + "t", _race_time);
	}
	// ===============================================================================================
	public int GetReplayPointsTEMP()
	{	
		return Main.GET_SecurePlayersPrefs("l" + id + "replay_points", 0);
	}
	// ===============================================================================================
	public void SetReplayPointsTEMP(int _points)
	{
		Main.SET_SecurePlayersPrefs("l" + id + "replay_points", _points);
	}
	// ===============================================================================================
	public void DeleteReplayPointsTEMP()
	{
		Main.DELETE_KeyPlayerPrefs("l" + id + "replay_points");
	}
	// ===============================================================================================
	public bool HasReplayPathTEMP()
	{
		return Main.HAS_KeyPlayersPrefs("l" + id + "replay");
	}
	// ===============================================================================================
	public string GetReplayPathTEMP()
	{
		// Stored as a plain string pref, unlike the secure integer values; empty when absent.
		return Main.GET_NormalPlayersPrefsString("l" + id + "replay", string.Empty);
	}
	public void SetReplayPathTEMP(string replay_path)
	{
		Main.SET_NormalPlayersPrefsString("l" + id + "replay", replay_path);
	}
	public void DeleteReplayPathTEMP()
	{
		Main.DELETE_KeyPlayerPrefs("l" + id + "replay");
	}
	// ===============================================================================================
	// Это дистанция в текущем уровне рандома!!!
	public int GetDistance() 
	{
		return Main.GET_SecurePlayersPrefs("l" + id + "d", 0);
	}
	// ===============================================================================================
	public void SetDistance(int _distance)
	{
		Main.SET_SecurePlayersPrefs("l" + id + "d", _distance);
	}
	// ===============================================================================================
	public int GetPumpkins() 
	{
		return Main.GET_SecurePlayersPrefs("l" + id + "p", 0);
	}
	// ===============================================================================================
	public int GetPumkinsMAX()
	{
		// Returns the count of the last PumpkinsKill task in the array, or 0 when there is none.
		int max_pumpkins = 0;
		if (tasks.Length > 0) {
			for (int i=0; i < tasks.Length; i++) {
				if (tasks[i].type == TaskType.PumpkinsKill) {
					max_pumpkins = tasks[i].count;
				}
			}
		}
		return max_pumpkins;
	}
	// ===============================================================================================
	public void SetPumpkins(int _pumpkins)
	{
		Main.SET_SecurePlayersPrefs("l" + id + "p", _pumpkins);
	}
	// ===============================================================================================
	public static int GetTaskValue(TaskType task_type, int lvl_id=-1)
	{
		// -1 selects the currently chosen level. The key is "l", id, "t", task type number, e.g.
		// level 4 type 2 → "l4t2".
		if (lvl_id == -1) lvl_id = Main.current_level.id;
		return Main.GET_SecurePlayersPrefs("l" + lvl_id + "t" + (int)task_type, 0);
	}
	// ===============================================================================================
	public static void SetTaskValue(TaskType task_type, int value, int lvl_id=-1)
	{
		if (lvl_id == -1) lvl_id = Main.current_level.id;
		// Keeps only a best value: zero, negative or non-improving values are ignored, so a stored
		// value is never lowered.
		if (value > 0 && value > GetTaskValue(task_type,lvl_id)) {
			Main.SET_SecurePlayersPrefs("l" + lvl_id + "t" + (int)task_type, value);
		}
	}
	// ===============================================================================================
	public string GetRandomLevelPath()
	{
		return Main.GET_NormalPlayersPrefsString("l" + id + "_random_path", string.Empty);
	}
	// ===============================================================================================
	public void SetRandomLevelPath(string _json)
	{
		Main.SET_NormalPlayersPrefsString("l" + id + "_random_path", _json);
	}
	// ===============================================================================================
	public int GetCurrentStars(bool is_update_gui)
	{
		// Counts completed tasks. Tasks with count 0 or of pumpkin type are never counted.
		int complete_count = 0;
		int i;
		for (i = 0; i < tasks.Length; i ++) 
		{
			// ДЕЙСТВИТЕЛЬНО ЕСТЬ ЗАДАНИЕ
			if (tasks[i].count > 0 && tasks[i].type != TaskType.PumpkinsKill) 
			{
				TaskType task_type = tasks[i].type;
				int player_progress = GetTaskValue(task_type, id);
				// Clamped so the display never exceeds the goal: progress 7 on a goal of 5 shows
				// "5/5".
				player_progress = Mathf.Clamp(player_progress, 0, tasks[i].count);
							
				// Task panels are shared by all markers, so only the selected level writes to
				// them.
				if (is_update_gui && this == Main.current_level)
				{
					Texture icon = Menu.I.map_tasks_textures[(int)task_type];
					Menu.I.loader_panel_tasks[i].icon.material.mainTexture = icon;
					Menu.I.map_panel_tasks[i].icon.material.mainTexture = icon;
					string progress_text = player_progress+"/"+tasks[i].count;
					Menu.I.loader_panel_tasks[i].text.text = progress_text;
					Menu.I.map_panel_tasks[i].text.text = progress_text;
				}
				
				if (player_progress >= tasks[i].count) 
				{
					complete_count ++;
					if (is_update_gui && this == Main.current_level)
					{
						Color normal_color = Color.white;
						Menu.I.loader_panel_tasks[i].icon.material.color = normal_color;
						Menu.I.map_panel_tasks[i].icon.material.color   = normal_color;
					}
				}
				else if (is_update_gui && this == Main.current_level)
				{
					Menu.I.map_panel_tasks[i].icon.material.color = Menu.I.inactive_color;
					Menu.I.loader_panel_tasks[i].icon.material.color = Menu.I.inactive_color;
				}
			} 
			else if (is_update_gui && this == Main.current_level){ // Если таска нет
				Menu.I.map_panel_tasks[i].icon.material.color = Menu.I.inactive_color;
				Menu.I.map_panel_tasks[i].text.text = "---";
			}
		}
		if (is_update_gui) 
		{
			Color faded_black = Color.black;
			faded_black.a = 0.4f;
			Color faded_red = Menu.I.color_red_text;
			faded_red.a = 0.4f;
			for (i = 0; i < stars.Length; i ++) {
				if (this == Main.current_level)
				{
					// Star i lights when at least i+1 tasks are complete, e.g. 2 completed lights
					// stars 0 and 1.
					Color normal_color = (complete_count >= i+1)? Color.white : Menu.I.inactive_color;
					Menu.I.loader_lvl_stars[i].material.color = normal_color;
					Menu.I.lvl_stars[i].material.color = normal_color;
				}
				stars[i].material.color = (complete_count >= i+1)? Color.black : faded_black;
				// complete_stars belong to Menu, so the marker whose GetCurrentStars(true) runs
				// last sets them.
				Menu.I.complete_stars[i].material.color = (complete_count >= i+1)? Menu.I.color_red_text : faded_red;
			}
		}
		return complete_count;
	}
	// ===============================================================================================
	public void Select()
	{
		// Clicking the selected level: with a gamepad the second click refreshes the map; without
		// one it goes to the garage.
		if (Main.current_level == this)
		{
			if (Menu.IsGamepadAvailable()) {
				Main.current_level_clicks ++;
				if (Main.current_level_clicks == 2)
				{
					Menu.I.UpdateMap();
				}
			} else {
				Menu.I.ClickMapToGarage();
			}
		}
		else
		{
			if (Menu.IsGamepadAvailable()) {
				Main.current_level_clicks = 1;
			}
			// Choosing a new level clears ghost and multiplayer modes and restarts the click count
			// at 1.
			CarController.is_play_with_ghost = CarController.is_multiplayer = false;
			Main.current_level = this;
			Menu.I.UpdateMap();
		}
	}
	// ===============================================================================================
	void RandomLvlInit() 
	{
		string respawn_time_key = "l" + id + "_respawn_time";
		System.DateTime current_time = System.DateTime.Now;
		try {
			// With no stored time the default is now, so the difference is 0. A parse failure is
			// logged and leaves last_generate_time unchanged.
			last_generate_time = System.DateTime.Parse(Main.GET_NormalPlayersPrefsString(respawn_time_key, current_time.ToString()));
		} catch {
			Main.DebugLogError("Fail parse lvl datetime.");
		}
		System.TimeSpan diff = current_time - last_generate_time;
		Main.DebugLog("last_generate_time: " + last_generate_time + ". Diff mins: " + diff.TotalMinutes);
		// Regenerates on first use or after lvl_rnd_timeout minutes: distance, points, path and
		// the shared EndlessLevel.random_values are reset, then a new car and setting are drawn.
		if (!Main.HAS_KeyPlayersPrefs(respawn_time_key) || diff.TotalMinutes >= lvl_rnd_timeout) {
			Main.DebugLog("Generate random lvl.");
			int random_lvl_distance =  GetDistance();
			if (random_lvl_distance > 0) {
				SetDistance(0);
			}
			
			SetPoints(0);
			SetRandomLevelPath(string.Empty);
			EndlessLevel.random_values.Clear();
			int random_car 	   = SetRandomCar();
            int random_setting = SetRandomSetting();
			if (Main.current_level == this)
			{
				Menu.I.random_lvl_car_label.text = Main.I.cars[random_car].name;
				Menu.I.random_lvl_setting_label.text = Translate.I.DoTranslate("LEVEL") + ": " + Translate.I.DoTranslate(((LvlSetting)random_setting).ToString());
				Menu.I.SetStatusButtonGO(Menu.I.map_go,true);
			}
			last_generate_time = current_time;
			// Written with ToString and read back with DateTime.Parse, both using the current
			// culture.
			Main.SET_NormalPlayersPrefsString(respawn_time_key, last_generate_time.ToString());
			if (time_label != null) time_label.text = string.Empty;
			// Orange marks the fresh level as not yet played.
			point_ren.material.color = Menu.I.map_point_orange;
		}
	}
	// ===============================================================================================
	public void CheckRandomLvlNotificatons()
	{
		if (MyNotifications.is_active == 1 && !is_random_lvl_test)
		{
			// Fires when the current random level expires, lvl_rnd_timeout minutes after its
			// generation.
			System.DateTime future_date = last_generate_time.AddMinutes(lvl_rnd_timeout);
			Main.DebugLog("Random lvl time notifications: " + future_date);
			MyNotifications.PushLocalStart(future_date, Translate.I.DoTranslate("RANDOM_LVL_RESPAWN"), "l_rnd", 4);
		}
	}
	// ===============================================================================================
	public int GetRandomSetting()
	{
		return Main.GET_SecurePlayersPrefs("l" + id + "_setting", 0);
	}
	// ===============================================================================================
	int SetRandomSetting()
	{
		// Starts at 1 and adds one for each of levels 2, 3 and 4 with points. Random.Range
		// excludes the upper bound: with levels 2 and 3 done, 3 gives 0, 1 or 2. RandomLvlInit
		// casts it to LvlSetting.
		int random_setting = 1;
		foreach(Level lvl in Menu.I.levels)
		{
			if (lvl.id == 2 && lvl.GetCurrentPoints() > 0) {
				random_setting ++;
			}
			if (lvl.id == 3 && lvl.GetCurrentPoints() > 0) {
				random_setting ++;
			}
			if (lvl.id == 4 && lvl.GetCurrentPoints() > 0) {
				random_setting ++;
			}
		}
		random_setting = Random.Range(0,random_setting);
		Main.SET_SecurePlayersPrefs("l" + id + "_setting", random_setting);
		return random_setting;
	}
	// ===============================================================================================
	public int GetRandomCar()
	{
		return Main.GET_SecurePlayersPrefs("l" + id + "_car", 0);
	}
	// ===============================================================================================
	int SetRandomCar()
	{
		int cars_versions = Main.I.cars.Length;
		int car_version = 0;
		// Finds the end of the unbroken run of available cars from index 0; the last car index is
		// never reached. Example: 5 cars with 0–2 available and 3 not → 2, then a draw of 0–2. If
		// car 0 is unavailable the result is still 0.
		for (int i=0; i < cars_versions-1; i ++) {
			if (Car.CurrentAvailable(i)) {
				car_version = i;
			} else {
				break;
			}
		}
		car_version = Random.Range(0,car_version+1); 
		Main.SET_SecurePlayersPrefs("l" + id + "_car", car_version);
		return car_version;
	}
	// ===============================================================================================
	void OnEnable() {
		// Applies the sway pose as soon as the marker is enabled, before its first Update.
		GhostAnim();
	}
	// ===============================================================================================
	void Update()
    {
		if (Main.current_level == this)
		{
			// Spins the selected cursor at 100 degrees per second.
			cursor_trans.Rotate(Vector3.forward, Time.deltaTime * 100);
		}
		
		GhostAnim();
		
		if (!is_already_animated && last_finished >= 0 && road_renderer != null)
		{
			if (road_anim_time > Time.time) {
				Color trans_color = Color.white;
				trans_color.a = 0;
				// Blend factor is the remaining time × 1.33, so with 0.375 s left the road is
				// about half transparent, reaching opaque at the deadline.
				road_renderer.material.color = Color.Lerp(Color.white,trans_color, (road_anim_time-Time.time)*1.33f);
			} else if (!cursor_trans.gameObject.activeSelf) {
				SetVisibility(true);
				is_already_animated = true;
			}
		}
		if (is_random_lvl && time_label != null){
			// Time until expiry: generation time plus lvl_rnd_timeout minutes, minus now.
			System.TimeSpan time_left = last_generate_time.AddMinutes(lvl_rnd_timeout)-System.DateTime.Now;
			if (time_left.TotalSeconds <= 0) {
				// RandomLvlInit resets last_generate_time, so the next frame shows a fresh
				// countdown.
				RandomLvlInit();
				Main.DebugLog("RandomLvlInit. diff.TotalSeconds: " + time_left.TotalSeconds);
			}
			string time_text = string.Empty;
			if (current_points != 0 || Main.current_level == this) {
				// Uses the Hours component, so 1 h 5 min 9 s shows "1:05:09".
				time_text = string.Format("{0}:{1:00}:{2:00}",time_left.Hours,time_left.Minutes,time_left.Seconds);
				// The map label shows only for a played level; the menu label whenever this level
				// is selected.
				time_label.text = (current_points != 0)? time_text : string.Empty;
				if (Main.current_level == this) {
					Menu.I.random_lvl_time_label.text = string.Concat(Translate.I.DoTranslate("NEXT_IN"),": ",time_text);
				}
			}
		}
	}
	// ===============================================================================================
	void GhostAnim()
	{
		if (ghost_trans != null && ghost_trans.gameObject.activeSelf) {
			Vector3 angle = ghost_trans.localRotation.eulerAngles;
			// Sways around 7 degrees by ±10, between −3 and 17, over a 2π second cycle.
			angle.z = 7.0f+Mathf.Sin(Time.time)*10f;
			ghost_trans.localRotation = Quaternion.Euler(angle);
		}
	}
	// ===============================================================================================
	void SetVisibility(bool is_active) 
	{
		// The ghost is turned off whether hiding or showing; only UpdateParams turns it back on.
		if (is_playable_with_ghost && ghost_trans != null) 
			ghost_trans.gameObject.SetActive(false);
		
		// Enumerating a Transform yields its direct children; the ghost is skipped so the loop
		// does not change it.
		foreach(Transform t in trans)
		{
			if (ghost_trans != t)
				t.gameObject.SetActive(is_active);
		}

		if (
			BridgePHP.sn == SN_PLATFORM.IFREE ||
			BridgePHP.sn == SN_PLATFORM.PC_INTEL
			) {
			// On these two platforms level 3 shows its lock overlay with the marker unless the
			// full game is unlocked.
			if (id == 3 && is_active){
				Menu.I.map_3lvl_locked.SetActive(!Menu.is_unlock_full_game);
			}
		}
	}
	// ===============================================================================================
	public static int GrandTotalPoints(bool is_use_cache) 
	{
		int grand_total = 0;
		foreach(Level lvl in Menu.I.levels)
		{
			// Only ids 0–8 count. With the cache, the last value read is used; without it, prefs
			// are re-read and the caches refreshed.
			if (lvl.id >= 0 && lvl.id <= 8) {
				grand_total += (is_use_cache)? lvl.current_points : lvl.GetCurrentPoints();
			}
		}
		return grand_total;
	}
	// ===============================================================================================
	public static int GetTotalHalloweenAttemps() 
	{
		// A single global key, not per level.
		return Main.GET_SecurePlayersPrefs("hlwn_total_att", 0);
	}
	// ===============================================================================================
	public static void SetTotalHalloweenAttemps(int new_attempts)
	{
		Main.SET_SecurePlayersPrefs("hlwn_total_att", new_attempts);
	}
}
