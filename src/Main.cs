/*
 * Acts as the game's static hub: Awake publishes the instance as I, and Start loads the preference
 * secret from the MainMenu resource, sets seasonal flags, reads the aspect ratio and, on some
 * platforms, lowers car prices. Scene changes go through LoadLevel, which silences the current
 * scene's audio first and can freeze time for one real second before loading. Integer preferences
 * can be stored with a companion hash of value, secret and Android ID, and a value whose hash no
 * longer matches is reset when read. The other methods wrap text wrapping, easing curves, audio
 * fades, analytics events and an on-screen log panel.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;

public class Main : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake; static code such as LoadLevel uses it to start coroutines, so it must
	/// exist for delayed loads to happen.
	/// </summary>
	public static Main I;

	public static MainMenu main_menu;

	public static float game_version = 0.95f;

	/// <summary>
	/// Read from the MainMenu asset's scrt field; while null or empty, GET_SecurePlayersPrefs
	/// reloads it before hashing.
	/// </summary>
	public static string secret_my = null;
	/// <summary>
	/// Stays null off Android or when the Java lookup throws; string concatenation then adds
	/// nothing for it to the hash input.
	/// </summary>
	public static string android_id = null;
	/// <summary>
	/// Set before the lookup runs, so InitAndroidID tries at most once per session even if that
	/// attempt failed.
	/// </summary>
	public static bool android_id_init;

	// Control
	public static bool isTouch;
	public static bool isJoystick;
	public static bool isBlockInputThenLoadingLevel;
	// Sound Control
	public static bool isSound = true;
	public static bool isMusic = true;
	// Flip with Buttons
	public static bool isTiltWithButtons = false;
	// Quality manager
	public static GFX GraphicsQuality = GFX.HIGH;
	// **********
	// Check FPS Bool
	public static bool isFPS;
	public static bool isLogs;
	public static bool isCaptureVideo;
	public static bool isExit;
	//
	public static int current_car_id;
	public static float screen_touch_mult = 1f;
	public static float screen_mouse_mult = 1f;
	public static Level current_level;
	public static int current_level_clicks;

	// aspect ratio
	public static float aspect_ratio = 1.7f;
	//
	public static float start_time_loading_scene;
	public static float start_realtime;

	//Holders
	public static GameObject instance_car;
	public static Transform instance_projector;

	//Prefabs
	public Car[] cars;
	public GameObject expl_big;
	public GameObject expl_very_small_fast;
	public GameObject expl_very_big_fast;
	public GameObject expl_plus_small;
	public GameObject expl_plus_big;
	public Material crashed_car;
	public Material ghost_car;
	public LayerMask fire_layers;
	public LayerMask check_underground_layers;
	public Color color_desert_and_forest;
	public Color color_city;
	public Color color_winter;
	public GameObject wheels_dust;
	public GameObject projector;
	public GameObject directional_light_shadows;

	public GameObject bullet_trail;
	public GameObject bullet_impact_ground;
	public GameObject smoke_for_ghost;

	public GameObject water_splash;

	public GameObject magnet_effect;

	public GameObject wood_box_smoke;
	public GameObject pumpkin_crush;

	public GameObject blood_small;
	public GameObject blood_big;

	public objDestructorHints hp_damage_prefab;

	// Tips
	public static bool allow_to_show_hint_on_gameover;

	// Winter
	private bool is_winter;
	public static bool is_halloween;
	public Texture2D zombie_fat_normal_texture;
	public Texture2D zombie_dead_moroz_texture;
	public Material zombie_fat_material;
	public GameObject[] zombie_parts_array = new GameObject[9];

	// Menu
	public Material gameplay_gui_default;
	public Material gameplay_gui_anim;

	void Awake()
	{
		I = this;
	}

	//Fast hash
	public static string CalculateFastHash(string read)
	{
		unchecked{
			// Inside unchecked the add and multiply wrap modulo 2^64 instead of throwing; each
			// UTF-16 code unit is added and then multiplied in, so an empty string returns this
			// start value as decimal text.
			UInt64 hashedValue = 3074457345618258791ul;
			for(int i=0; i<read.Length; i++)
			{
				hashedValue += read[i];
				hashedValue *= 3074457345618258799ul;
			}
			return hashedValue.ToString();
		}
	}

	// Use this for initialization
	void Start()
	{
		// Disable sleep / screen off
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Loads secret_my first so secure preference reads and writes have their salt.
		LoadMainMenu();

		// Check Winter
		int month = System.DateTime.Now.Month;
		// Days 298 through 317 of the year fall in the Halloween window below, since both bounds
		// are exclusive.
		int day_of_year = System.DateTime.Now.DayOfYear;

		// December or January switches on winter, which CheckDeadMoroz uses to pick the fat zombie
		// texture.
		if(month == 12 || month == 1)
		{
			is_winter = true;
		}

		// Halloween period
		if(day_of_year > 297 && day_of_year < 318)
		{
			is_halloween = true;
		}

		current_car_id = Car.GetLastCarID();
		UpdateAspectRatio();

		// Easy Balance for donate
		if( BridgePHP.sn == SN_PLATFORM.PREMIUM ||
			BridgePHP.sn == SN_PLATFORM.UNDERGROUND ||
			BridgePHP.sn == SN_PLATFORM.PREMIUM_NO_WWW ||
			BridgePHP.sn == SN_PLATFORM.WEBGL_PORTALS ||
			BridgePHP.sn == SN_PLATFORM.PC_INTEL ||
			BridgePHP.sn == SN_PLATFORM.PC_GAMETOP ||
			BridgePHP.sn == SN_PLATFORM.PC_STEAM)
		{
			// Only the platforms listed in the condition get these lower prices; others keep the
			// prefab values.
			EasyBalance();
		}
	}

	public static void UpdateAspectRatio()
	{
		aspect_ratio = ((float)Screen.width) / ((float)Screen.height);
	}

	public static Vector2 FixTouchDelta(Touch touch)
	{
		return touch.deltaPosition;
	}

	/// <summary>
	/// Changes the car prefab data in place, so it should run once; calling it again would divide
	/// the prices again.
	/// </summary>
	public void EasyBalance()
	{
		for(int i=0; i<cars.Length; i++)
		{
			// Index 0 keeps its price, but its upgrades_koef is still halved below.
			if(i > 0)
			{
				if(i == 1)
				{
					// Divides and rounds to hundreds, e.g. a price of 13000 becomes round(100) *
					// 100 = 10000.
					cars[i].price = Mathf.RoundToInt(cars[i].price / 130f) * 100;
				}
				else if(i >= 4)
				{
					// Cars from index 4 on use the largest divisor, e.g. 18000 becomes 10000;
					// indices 2 and 3 use 150, so 15000 also becomes 10000.
					cars[i].price = Mathf.RoundToInt(cars[i].price / 180f) * 100;
				}
				else
				{
					cars[i].price = Mathf.RoundToInt(cars[i].price / 150f) * 100;
				}
			}
			cars[i].upgrades_koef = cars[i].upgrades_koef / 2f;
		}
	}

	public static string GetDeviceUniqueID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	/// <summary>
	/// Stops the audio that belongs to the scene being left, then loads at once or through
	/// LoadLevelWithDelay.
	/// </summary>
	public static void LoadLevel(string new_lvl_name, bool is_delay = false)
	{
		start_time_loading_scene = Time.realtimeSinceStartup;

		int current_scene_index = SceneManager.GetActiveScene().buildIndex;

		// Build index 1 plays menu music; any higher index is a race scene with car and race
		// sounds.
		if(current_scene_index == 1)
		{
			if(SoundScript.MenuMusic.isPlaying)
			{
				SoundScript.MenuMusic.Stop();
			}
		}
		else if(current_scene_index > 1)
		{
			// Engine and nitro sounds only exist while a car controller is alive.
			if(CarController.I != null)
			{
				// stop Nitro loops
				SoundScript.Nitro1.Pause();
				SoundScript.Nitro2.Pause();
				//Stop Engine Sound
				CarController.I.myaudio.Stop();
				//Stop FinalScene music
				if(SoundScript.FinalScene.isPlaying)
				{
					SoundScript.FinalScene.Stop();
				}
			}
			if(SoundScript.RaceMusic.isPlaying)
			{
				// Race music keeps playing when the same scene is reloaded, e.g. on restart, and
				// stops only when moving to another scene.
				if(SceneManager.GetActiveScene().name != new_lvl_name)
				{
					SoundScript.RaceMusic.Stop();
				}
			}
		}

		// Without an instance there is nothing to run the coroutine, so the load falls back to
		// immediate.
		if(is_delay && Main.I != null)
		{
			Main.I.StartCoroutine(Main.LoadLevelWithDelay(new_lvl_name));
		}
		else
		{
			SceneManager.LoadScene(new_lvl_name);
		}
	}

	public static IEnumerator LoadLevelWithDelay(string new_lvl_name)
	{
		isBlockInputThenLoadingLevel = true;
		// With timeScale at 0, scaled time stands still, so the wait below counts real time
		// instead.
		Time.timeScale = 0;
		float pauseEndTime = Time.realtimeSinceStartup + 1f;
		while (Time.realtimeSinceStartup < pauseEndTime)
		{
			yield return 0;
		}
		// Time scale is restored before loading so the new scene does not start frozen.
		Time.timeScale = 1;
		SceneManager.LoadScene(new_lvl_name);
	}

	/// <summary>
	/// Swaps the texture on the shared material asset, so every renderer using it changes; winter
	/// on levels 4 and 8 gets the alternate texture, everything else goes back to normal.
	/// </summary>
	public void CheckDeadMoroz()
	{
		if( current_level != null &&
			zombie_dead_moroz_texture != null &&
			zombie_fat_normal_texture != null &&
			zombie_fat_material != null )
			{
				if(is_winter && (current_level.id == 4 || current_level.id == 8))
				{
					zombie_fat_material.mainTexture = zombie_dead_moroz_texture;
				}
				else
				{
					zombie_fat_material.mainTexture = zombie_fat_normal_texture;
				}
			}
	}

	/// <summary>
	/// Greedy word wrap: each word is appended and, if the rendered width passes max_size, the word
	/// is moved to a new line; the return value is the number of lines made.
	/// </summary>
	public static int SetText(TextMesh textMesh, string text, float max_size)
	{
		Debug.Log("+++ SetText:" + text);
		if(text.Equals("Go to the store?"))
		{
			text = "";
		}

		int result_lines = 1;

		string back_text = string.Empty;
		textMesh.text = string.Empty;
		// Splits on single spaces only, so double spaces give empty words that still add a space.
		string[] words = text.Split(new char[]{' '});
		Renderer text_renderer = textMesh.GetComponent<Renderer>();
		for (int i = 0; i < words.Length; i++)
		{
			textMesh.text += words[i] + " ";
			// Bounds cover the widest line of the whole mesh, and earlier lines were already kept
			// under max_size, so in effect only the newest line is tested.
			if (text_renderer.bounds.size.x > max_size)
			{
				// TrimEnd with an empty array trims whitespace, removing the trailing space before
				// the line break.
				textMesh.text = back_text.TrimEnd(new char[0]) + System.Environment.NewLine + words[i] + " ";
				result_lines++;
			}
			back_text = textMesh.text;
		}

		return result_lines;
	}

	/// <summary>
	/// Ignores alpha and gives two uppercase hex digits per channel, e.g. (255, 128, 0) becomes
	/// FF8000.
	/// </summary>
	public static string ColorToHex(Color32 color)
	{
		return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
	}

	// BERP BOUNCE EASING HERE:
	public static float Berp(float start, float end, float value)
	{
        value = Mathf.Clamp01(value);
        // At 0 the expression is 0 and at 1 the sine term vanishes and the factor is 1, so the
        // curve runs from start to end, overshooting and bouncing in between.
        value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value)));
        return start + (end - start) * value;
	}

	// Used for Lerp Expanents - easeOutExpo
	public static float easeOutExpo(float start, float end, float value)
	{
		end -= start;
		// At value 0 this gives start; at value 1 it gives start plus (1 - 2^-10) of the range,
		// about 99.9 percent of the way to end.
		return end * (-Mathf.Pow(2f, -10f * value) + 1f) + start;
	}

	public IEnumerator FadeAudio(AudioSource _audio, float timer, Fade fadeType) 
	{
		// Fade in always starts from silence and ends at 0.7; fade out starts from the current
		// volume and ends at 0.
		float start = fadeType == Fade.In ? 0.0f : _audio.volume;
		float end = fadeType == Fade.In ? 0.7f : 0.0f;
		float i = 0.0f;
		// i advances by deltaTime / timer per frame, so the fade lasts about timer seconds, e.g.
		// timer 2 gives 0.5 per second.
		float step = 1.0f/timer;
		if(fadeType == Fade.In)
		{
			_audio.Play();
		}
		// The last pass can push i past 1, but Lerp clamps, so the volume settles exactly on end.
		while (i <= 1.0F) 
		{
			i += step * Time.deltaTime;
			_audio.volume = Mathf.Lerp(start, end, i);
			yield return new WaitForSeconds(step * Time.deltaTime);
		}
		// Only a fade out stops the source, after it has reached zero volume.
		if(fadeType == Fade.Out)
		{
			_audio.Stop();
		}
	}

	#region READ/WRITE HERE

	// Load MainMenu
	public static void LoadMainMenu()
	{
		try
		{
			// Resources.Load returns null when the asset is missing, so reading scrt then throws
			// and the catch logs it, leaving secret_my unchanged.
			MainMenu prefab = (MainMenu)Resources.Load("MainMenu", typeof(MainMenu));
			secret_my = prefab.scrt;
		}
		catch(Exception e)
		{
			DebugLogError("Error getting MainMenu in Main.cs: " + e.Message);
		}
	}

	public static void InitAndroidID()
	{
		if(!android_id_init)
		{
			android_id_init = true;
			
			// Android ID
			try
			{
				AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				
				AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
				string android_id_name = secure.GetStatic<string>("ANDROID_ID");
				AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
				android_id = secure.CallStatic<string>("getString", contentResolver, android_id_name); 
				DebugLog("Android ID: " + android_id);
			}
			catch
			{
				DebugLog("Android ID - Error");
			}
		}
	}

	public static bool HAS_KeyPlayersPrefs(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static void DELETE_KeyPlayerPrefs(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}

	public static void DELETE_ALLPlayerPrefs()
	{
		PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// Checks HasKey so a missing key returns the caller's default instead of PlayerPrefs' own
	/// fallback of 0.
	/// </summary>
	public static int GET_NormalPlayersPrefsInt(string key, int default_value = 0)
	{
		if(PlayerPrefs.HasKey(key))
		{
			return PlayerPrefs.GetInt(key);
		}
		else
		{
			return default_value;
		}
	}

	public static string GET_NormalPlayersPrefsString(string key, string default_value = "")
	{
		if(PlayerPrefs.HasKey(key))
		{
			return PlayerPrefs.GetString(key);
		}
		else
		{
			return default_value;
		}
	}

	public static void SET_NormalPlayersPrefsString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	// SET_ANTI
	public static int GET_SecurePlayersPrefs(string key, int default_value = 0)
	{
		// A secure read before Start has loaded the secret loads it here, so the hash uses the
		// same salt as writes.
		if(secret_my == null || secret_my == string.Empty)
		{
			LoadMainMenu();
		}

		if(HAS_KeyPlayersPrefs(key))
		{
			int value = PlayerPrefs.GetInt(key);
			InitAndroidID();
			// Hash input is the value's decimal text followed by secret and ID, e.g. 5 gives "5" +
			// secret + ID; a changed secret or device ID also fails the check.
			string right_hash = CalculateFastHash(value + secret_my + android_id);
			string real_hash = PlayerPrefs.GetString(key + "_hash");
			bool hash_is_normal = (real_hash == right_hash);
			if(hash_is_normal)
			{
				return value;
			}
			else
			{
				// HACK
				// RESET
				// BAD VALUE
				SET_SecurePlayersPrefs(key, default_value); // Set default
				return default_value;
			}
		}
		else
		{
			return default_value;
		}
	}

	public static void SET_SecurePlayersPrefs(string key, int value)
	{
		// Value and hash go into two keys, key and key + "_hash"; both must be written together
		// for later reads to pass.
		PlayerPrefs.SetInt(key, value);
		InitAndroidID();
		string hash = CalculateFastHash(value + secret_my + android_id);
		PlayerPrefs.SetString(key + "_hash", hash);
	}
	#endregion

	#region Analytics GA
	public static void AnalyticsBusinessEvent(string iso_currency, decimal amount, string itemId, string receipt = "", string signature = "")
	{
		// Every tracking method that checks this flag sends nothing once cheats were used.
		if(Menu.is_cheat_used)
		{
			return;
		}

		// Converts to hundredths and truncates, e.g. 1.99 becomes 199 and 1.999 also becomes 199.
		int amount_int = (int)(amount * 100);

		string cartType = "Shop";
		// GameAnalytics gets the receipt only for Google Play; Unity Analytics gets the
		// transaction on Google Play and App Store.
		if(BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY)
		{
			GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay(iso_currency, amount_int, itemId, itemId, cartType, receipt, signature);
		}
		else if(BridgePHP.sn == SN_PLATFORM.AMAZON)
		{
			GameAnalyticsSDK.GameAnalytics.NewBusinessEvent(iso_currency, amount_int, itemId, itemId, cartType);
		}
		// Unity Event for inApps
		if(BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.APP_STORE)
		{
			Analytics.Transaction(itemId, amount, iso_currency, receipt, signature);
		}
	}

	//
	// Resources - Coins
	//
	public static void AnalyticsAddCoins(int value, string item_type, string item_id)
	{
		if(Menu.is_cheat_used)
		{
			return;
		}
		// Source marks coins entering the economy; AnalyticsDecreaseCoins sends the same data as a
		// Sink.
		GameAnalyticsSDK.GameAnalytics.NewResourceEvent(
			GameAnalyticsSDK.GAResourceFlowType.Source, 
			"Coins", 
			value, 
			item_type, 
			item_id);

		Analytics.CustomEvent(item_type, new Dictionary<string, object>{
			{"ItemID", item_id},
			{"Coins", value}
		});
	}

	public static void AnalyticsDecreaseCoins(int value, string item_type, string item_id)
	{
		if(Menu.is_cheat_used)
		{
			return;
		}
		GameAnalyticsSDK.GameAnalytics.NewResourceEvent(
			GameAnalyticsSDK.GAResourceFlowType.Sink, 
			"Coins", 
			value, 
			item_type, 
			item_id);
		Analytics.CustomEvent(item_type, new Dictionary<string, object>{
			{"ItemID", item_id},
			{"Coins", value}
		});
	}

	//
	// Tutorial Steps
	//
	public static void AnalyticsTutorial(HelpItem help_item)
	{
		if(Menu.is_cheat_used)
		{
			return;
		}
		// The event name joins the numeric type and its name, e.g. value 3 gives "TutorialStep3"
		// followed by the name.
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TutorialStep" + (int)help_item.type + help_item.type.ToString());

		Analytics.CustomEvent("TutorialStepComplete_" + (int)help_item.type, new Dictionary<string, object>{
			{"ID", "id_" + (int)help_item.type},
			{"Name", help_item.type.ToString()},
		});
	}

	//
	// Levels Statuses
	//
	public static void AnalyticsLevel(LevelStatus status, int points, bool is_ghost = false, string win_or_lose = "", int dist_perc = 0) // Progression
	{
		// Needs current_level set, since every branch below reads its id.
		if(Menu.is_cheat_used)
		{
			return;
		}
		if(status == LevelStatus.Start)
		{
			GameAnalyticsSDK.GameAnalytics.NewProgressionEvent( GameAnalyticsSDK.GAProgressionStatus.Start, "Level_" + current_level.id, 0);
			if(is_ghost)
			{
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent((Menu.replay_is_friends ? "LevelGhostFriendStart" : "LevelGhostGlobalStart") + ":" + current_level.id, 0);
			}
		}
		else if(status == LevelStatus.Complete)
		{
			GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Level_" + current_level.id, points);
			if(is_ghost)
			{
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent((Menu.replay_is_friends ? "LevelGhostFriendComplete" : "LevelGhostGlobalComplete") + ":" + current_level.id, (win_or_lose == "win" ? 1 : 0));
			}
		}
		else if(status == LevelStatus.Fail)
		{
			GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "Level_" + current_level.id, points);
			// A fail also sends how far the player got, as dist_perc, here and in a second Unity
			// event below.
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LevelFailPerc:" + current_level.id, dist_perc);
			if(is_ghost)
			{
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent((Menu.replay_is_friends ? "LevelGhostFriendFail" : "LevelGhostGlobalFail") + ":" + current_level.id, 0);
			}
		}

		Analytics.CustomEvent("Level_" + current_level.id, new Dictionary<string, object>{
			{"Status", status.ToString()},
			{"Points", points},
			{"Ghost", is_ghost ? win_or_lose : "no"},
			{"GhostIsFriend", Menu.replay_is_friends},
		});

		if(status == LevelStatus.Fail)
			Analytics.CustomEvent("LevelFailPerc_" + current_level.id, new Dictionary<string, object>{
				{"Perc", dist_perc},
			});
	}

	public static void AnalyticsLevelCompleteAttempts()
	{
		if(Menu.is_cheat_used)
		{
			return;
		}
		// Reads the attempt count from the current level, so current_level must be set.
		int total_attempts = current_level.GetAttempts();
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LevelCompleteAttempts_" + current_level.id, total_attempts);

		Analytics.CustomEvent("LevelCompleteAttempts_" + current_level.id, new Dictionary<string, object>{
			{"Attempts", total_attempts},
		});
	}

	public static void AnalyticsScreenshotPosted(ShareType share_type)
	{
		if(Menu.is_cheat_used)
		{
			return;
		}
		string type = share_type.ToString();
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ScreenshotPosted_" + type);

		Analytics.CustomEvent("ScreenshotPosted", new Dictionary<string, object>{
			{"Type", type},
		});
	}

	public static void AnalyticsPurchaseNotValid(int type_validation)
	{
		if(Menu.is_cheat_used)
		{
			return;
		}
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("PurchaseNotValid:" + type_validation);

		Analytics.CustomEvent("PurchaseNotValid", new Dictionary<string, object>{
			{"Type", type_validation},
		});
	}

	public static void AnalyticsAchComplete(int ach_id)
	{
		if(Menu.is_cheat_used)
		{
			return;
		}
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AchComplete:" + ach_id);

		Analytics.CustomEvent("AchComplete", new Dictionary<string, object>{
			{"ID", ach_id},
		});
	}

	public static void AnalyticsResetProfile(int complete_lvls)
	{
		if(Menu.is_cheat_used)
		{
			return;
		}
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ResetProfile:" + complete_lvls);

		Analytics.CustomEvent("ResetProfile", new Dictionary<string, object>{
			{"complete_lvls", complete_lvls},
		});
	}

	public static void AnalyticsSyncProfile(string sync_type)
	{
		if(Menu.is_cheat_used)
		{
			return;
		}
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SyncProfile:" + sync_type);

		Analytics.CustomEvent("SyncProfile", new Dictionary<string, object>{
			{"Type", sync_type},
		});
	}

	public static void AnalyticsErrors(string error_text)
	{
		Analytics.CustomEvent("LogError", new Dictionary<string, object>{
			{"Error", error_text},
		});
	}

	public static void AnalyticsShowSaveFuelWindow(int fuel_used_perc)
	{
		if(Menu.is_cheat_used)
		{
			return;
		}
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LevelShowSaveFuelWindow_" + current_level.id, fuel_used_perc);

		Analytics.CustomEvent("LevelShowSaveFuelWindow_" + current_level.id, new Dictionary<string, object>{
			{"Fuel", fuel_used_perc},
		});
	}

	public static void AnalyticsAdmobClick(string click_window)
	{
		int total_attempts = current_level == null ? 0 : current_level.GetAttempts();
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AdmobClick_" + click_window);
	}

	public static void AnalyticsDonateButtonClick()
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("DonateButtonClick");
	}

	public static void AnalyticsRewarded(string rewarded_type)
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("RewardedClick_" + rewarded_type);
	}

	public static void AnalyticsPromo(string promo_id)
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent(promo_id + "Shown");
	}
	#endregion

	public static void DebugLog(object text)
	{
		// Logs in the editor or when isLogs is on, and then also feeds the on-screen panel.
		if(Application.isEditor || isLogs)
		{
			Debug.Log(text);
			DebugLogTest(text.ToString());
		}
	}

	public static void DebugLogTest(string text)
	{
		// The panel is filled only with FPS and logs both on and language id 8.
		if(isFPS && isLogs)
		{
			if(Translate.lang_id == 8)
			{
				if(Menu.I != null)
				{
					if(Menu.I.test_logs != null)
					{
						if(!Menu.I.test_logs.gameObject.activeSelf)
						{
							Menu.I.test_logs.gameObject.SetActive(true);
						}
						// Long entries are cut to their first 199 characters.
						if(text.Length > 200)
						{
							text = text.Substring(0, 199);
						}
						Menu.I.test_logs_list.Add(text);
						DrawLogs();
					}
				}
			}
		}
	}

	/// <summary>
	/// Shows a window of up to 29 entries; test_logs_scroll counts lines up from the newest entry.
	/// </summary>
	public static void DrawLogs()
	{
		int total = Menu.I.test_logs_list.Count;
		int max = 29;
		// Scroll is kept between 0 and the number of entries beyond the window, e.g. 40 entries
		// allow 0 to 11.
		Menu.I.test_logs_scroll = Mathf.Clamp(Menu.I.test_logs_scroll, 0, total > max ? (total - max) : 0);
		// With 40 entries and scroll 5, start is 40 - 29 - 5 = 6; with 10 entries the value -19 is
		// below the minimum 0, so start becomes 0.
		int start = Mathf.Clamp(total - max - (int)Menu.I.test_logs_scroll, 0, total - max - (int)Menu.I.test_logs_scroll);

		string logs_text = "LOGS (" + start + "/" + total + "): " + Environment.NewLine;
		// Limits the loop end to 29 entries past start, e.g. start 6 shows entries 6 through 34.
		if((total - start) > max)
		{
			total = start + max;
		}
		for(int i=start; i<total; i++)
		{
			if(i < Menu.I.test_logs_list.Count)
			{
				logs_text += Menu.I.test_logs_list[i] + Environment.NewLine;
			}
		}
		Menu.I.test_logs.text = logs_text;
	}

	public static void DebugLogError(string text)
	{
		// Errors are logged and sent to analytics even when isLogs is off and even after cheats,
		// since AnalyticsErrors does not check the cheat flag.
		Debug.LogError(text);
		DebugLogTest(text);

		AnalyticsErrors(text);
	}
}
