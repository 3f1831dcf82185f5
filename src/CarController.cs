using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Colorful;

public partial class CarController : MonoBehaviour {

	private int wheels_count = 4;
	public float suspensionDistance = 0.2f;
	public float springs = 2f;
	public float dampers = 0.01f;
	public float wheelRadius = 1.0f;
	public float torque = 560f;
	public int max_speed = 200;
	public float nitro_power = 7;
	public float steer_sens = 0.1f;

	private float brakeTorque = 1000.0f;
	public float wheelWeight = 3f;
	/// <summary>
	/// SetWheelParams copies this into each WheelCollider's forward friction stiffness. The
	/// editor-only fallback in CheckItemsUpgrades adds 0.2 to it before calling WheelsInit.
	/// </summary>
	public float stiffness = 0.6f;
	public float impulse_decrease = 1f;

	/// <summary>
	/// Start adds this to the rigidbody's centre of mass, so the default lowers the centre by 0.25
	/// units.
	/// </summary>
	public Vector3 shiftCentre = new Vector3 (0f, -0.25f, 0f);

	[HideInInspector]
	public float distance = 10;
	/// <summary>
	/// Start copies this inspector value into start_health before the first CarDamage(0) call on
	/// gameplay scenes.
	/// </summary>
	public int health = 1000;
	private int start_health = 1000;
	/// <summary>
	/// The default is replaced by CheckItemsUpgrades, which interpolates between min_fuel and
	/// max_fuel from the fuel upgrade level.
	/// </summary>
	private float fuel = 1500;
	private float fuel_decrease = 60f;		// сколько бензина тратить каждую секунду
	private float nitro_decrease = 330;
	/// <summary>
	/// CheckItemsUpgrades sets the nitro amount to max_nitro times level over max level. For
	/// example, level 1 of 3 gives 2000.
	/// </summary>
	private float max_nitro = 6000;
	private float fuel_low_value = 150f;		// уровень "низкого бензина"
	public float stuntman_distanse = 1.2f;		// дистанция "ближе которой нельзя приземлиться"
	/// <summary>
	/// Gun ammo is (int)Lerp(10, max_ammo, level / 3). With 40, level 1 gives 20 and level 3 gives
	/// 40. Lerp clamps, so higher levels still give max_ammo.
	/// </summary>
	public int max_ammo = 40;
	public bool is_nitro_destroy = true;

	public JWheelType wheelDrive = JWheelType.Front;
	private Camera camera_main;
	public Transform camtrans;

	private Transform wheelFR;
	private Transform wheelFL;
	private Transform wheelBR;
	private Transform wheelBL;
	private Transform wheelBR2;
	private Transform wheelBL2;
	public GameObject[] wheel_low;
	public GameObject[] wheel_middle;
	public GameObject[] wheel_top;
	public float suspensionDistanceGarage;
	/// <summary>
	/// A value of zero means unset: Start copies max_speed into it on gameplay scenes.
	/// </summary>
	public int splatter_bonus_speed;
	public float splatter_bonus_last_time;
	/// <summary>
	/// Range for the fuel upgrade. On ghost-playable levels, max_fuel is scaled by 0.8 or 0.9
	/// before the interpolation, depending on the car id.
	/// </summary>
	public float min_fuel;
	public float max_fuel;
	private float nitro;
	private bool is_low_fuel;
	private float low_fuel_timer;
	private int current_checkpoint;
	private int race_time;
	private int points;

	public float maxRPMIncrease = 500;
	public float maxRPMDecrease = 1000;
	public Transform mytrans;
	public Rigidbody rig;
    public AudioSource myaudio;
    /// <summary>
    /// Static, so Start resets it to -1 on every scene load.
    /// </summary>
    public static float accel = -1;
	private float accel_timer = 0;
	private bool is_already_check_accel = false;
	private bool is_need_check_accel = false;
    public static int count_check_accel = 0;

	private float steer;
	private float steer_input_sens = 1.5f;
		
	[SerializeField] SerializableSprings.SpringDirVec3 stabSpring;
	public float _y = 0;			// переменная для получения значения стабилизации
	public float _z = 0;			// переменная для получения значения стабилизации
	private bool isShake = false;

	private int count_all_zombie_on_level = 0;
	private int count_all_pumkpins_on_level = 0;
	private int zombies_kill = 0;
	private int total_flips = 0;
	private int birds_kill = 0;
	private int pumpkins_kill = 0;
    Vector3 newPos;
	private int stuntman_count;					// кол-во выполненных трюков
	private float stuntman_last_time;					// время крайнего выполнения трюка
	private float extra_style_last_time;
    private int zombie_combo = 0;
	public static float zombie_kill_last_time = 0;
	private float super_combo_last_time;
	private int cost_bird = 50;
	private int cost_flip = 30;
	private int cost_zombie_bonus = 5;
    public Weapon weapon_type;
	private objDestructorTrail bullet_1;
	private objDestructorTrail bullet_2;
	private WFX_AutoDestructShuriken bullet_impact_ground;
	private bool firePressed = false;
	private bool is_can_fire_in_tutorial;

	public ParticleEmitter gun_effect;
	public F3DLightningEasy electro;
	public F3DLightningEasy fire_laser;
	private Transform gun_effect_trans;
	public GameObject gun_go;
	public GameObject gun_go_2;
	private int gun_ammo;
	private bool is_gun;
	
	public static float min_dist = 5;
	public static float max_dist = 10.5f;
	public static float camera_z_pos = 0;
	private float additional_finish_max_dist;
	private float additional_lenght_z = 11f;
	/// <summary>
	/// Entered in degrees. Awake replaces it with the cosine, so 10 degrees becomes about 0.985 and
	/// the value is compared as a dot product from then on.
	/// </summary>
	public float maxShootAng = 10;

	private bool is_show_results_window;

	public GameObject nitro_go;
	public Transform nitro_propeller;
	private float nitro_propeller_speed;
	public ParticleSystem[] nitro_effects_new;
	private float nitro_effect_start_lifetime;
	private bool is_nitro;
	private bool is_nitro_effect;
	private bool is_nitro_effect_fade_off;
	private bool is_nitro_vibro_already_off;
	private float nitro_vibro_timer;
	private float nitro_last_time_use;

	public GameObject armor_go;
	public Transform armor_rotate;
	public Vector3 armor_rotate_axis;
	private bool is_armor;

	private Transform instance_expl_big;
	private WFX_AutoDestructShuriken instance_expl_fast_small;
	private WFX_AutoDestructShuriken instance_expl_fast_big;
	private WFX_AutoDestructShuriken [] instance_expl_plus_small;
	private WFX_AutoDestructShuriken [] instance_expl_plus_big;
	private GameObject [] zombies_parts_instances;
	private GameObject water_splash;
	private GameObject pumpkin_crush_instance;
	private ParticleSystem instance_dust_front;
	private ParticleSystem.EmissionModule instance_dust_front_emission;
	private ParticleSystem instance_dust_back;
	private ParticleSystem.EmissionModule instance_dust_back_emission;

	public static Vector3 hit_point = Vector3.zero;
	public static Vector3 fire_direction = Vector3.zero;

	public ParticleSystem smoke_new;
	public ParticleSystem.EmissionModule smoke_new_emission;
	public GameObject smoke_damage_low_hp;
	public ParticleSystem blood_particle;
	public SpriteSheetAnimation [] blood_small_instances;
	public SpriteSheetAnimation blood_big_instance;

	public GameObject [] lamps_objects;
	public Material body_material;
	public Color color_body_garage;
	public Color color_body_game;

	private bool is_destroyed_wheels;
	private float angle_forward;
	public FlipType flip_step;
	public int flips_temp = 0;				// сколько переворотов сделано подряд
    private float start_time = 0;
    private float finish_time = 0;
	private float too_slow_time = 0;
	private bool is_too_slow_hint_active;

	private List <GameObject> car_destroy_parts_go = new List<GameObject> ();

	/// <summary>
	/// These race-state statics outlive the scene, which is why Start clears them each time a car
	/// starts.
	/// </summary>
	public static bool is_started = false;
	public static Vector3 started_pos = Vector3.zero;
	public static bool is_gameover = false;
	private bool is_gameover_with_crush = false;
	private bool is_gameover_with_crush_add_force = false;
	public static bool is_finished = false;
	public static bool is_finished_and_stopped = false;
	private Collider finish_collider;
	private int level_length;
	private float car_real_distance; 			// фактическая дистанция от старта
	private bool is_show_surv_distance = false;
	private float last_time_car_path_record = 0f;

	public static bool is_play_with_ghost = false;
    public static bool is_multiplayer = false;
    public static float multiplayer_start_time = 0;

	private int start_counter_last_value = 0;
	private float last_recorded_pos_z = 0;

	// VISUAL MOVING SET

		public Transform visShakeTransform;
		ReadySprings.SpringFloat posStabSpring;
		ReadySprings.SpringDirVec3 rotStabSpring;
		ReadySprings.SpringAngVec3 visShakeSpring;

		/// <summary>
		/// Awake hands these to the stabilisation springs through SetParams.
		/// </summary>
		public SpringParams posStabParams = new SpringParams(300.0f, 0.6f);
		public SpringParams rotStabParams = new SpringParams(300.0f, 0.7f);
		/// <summary>
		/// Entered in degrees and converted to a cosine in Awake. For example, 15 degrees becomes
		/// about 0.966.
		/// </summary>
		public float maxAngZ = 15.0f;
		public float stabForce = 60.0f;	

		float lastShootShakeT = 0;
		public SpringParams visShakeParams = new SpringParams(100.0f, 0.2f);
		public float shootShakeImpulse = 7.0f;
		public float shootShakeVariability = 0.5f;
		public float shootShakeDelay = 0.2f;
		public float collisionShakeCoeff = 0.5f;

	// PROJECTOR

		public Texture2D[] decals_textures;
		public Decal[] decals;
		public float projector_FOV = 40f;
		public float projector_aspect = 1.9f;
		private bool is_record_path = true;

	// REVIVE

		private bool is_revive_available = false;
		private float revive_timer = 0;
		private Dictionary<MeshRenderer, Material[]> car_materials_for_revive = new Dictionary<MeshRenderer, Material[]> ();

	// MAGNET

		private Transform[] pumpkins_trans;
		private GameObject magnet_effect_instance = null;
		private Transform magnet_effect_trans = null;
		private ParticleSystem.EmissionModule magnet_effect_emission;
		private float magnet_timer = 0;
		public float magnet_delta_y;
		public float magnet_delta_z;
		public float magnet_delta_dist;
		
	// OTHER

		public Transform damage_label_pivot;
		private float next_vibro_time = 0;			// таймер вибро на дэмаг
		private float vibro_delay = 0.15f;
		private bool is_vibro_started = false;

    /// <summary>
    /// Converts rigidbody speed from metres per second to kilometres per hour. For example, 10 m/s
    /// reads as 36.
    /// </summary>
    public float CurrentSpeed { get { return rig.velocity.magnitude * 3.6f; } }

	protected WheelData[] wheels;
	public float last_time_suspension = 0;

    private Collider last_trigger_collider;

	/// <summary>
	/// Set in Awake by the first instance. In the garage scene every instance overwrites it.
	/// </summary>
	public static CarController I;

	private void Awake()
	{
		// Garage is identified only by build index 1 of the active scene.
		Menu.is_garage = (SceneManager.GetActiveScene().buildIndex == 1);

		if (I != null
			&& !Menu.is_garage) {
			if (is_play_with_ghost || is_multiplayer)
				ActivateGhost();
		}
		else
		{
			I = this;

			mytrans = transform;
			rig = GetComponent<Rigidbody>();
            myaudio = GetComponent<AudioSource>();

			MoveBackground.SetTargetTransform (mytrans);

			posStabSpring = new ReadySprings.SpringFloat();
			posStabSpring.SetParams(posStabParams);

			rotStabSpring = new ReadySprings.SpringDirVec3();
			rotStabSpring.SetParams(rotStabParams);

			visShakeSpring = new ReadySprings.SpringAngVec3();
			visShakeSpring.SetParams(visShakeParams);
			visShakeSpring.radianOutput = false;

			// One-way conversion: after Awake both fields hold cosines, not degrees.
			maxAngZ = Mathf.Cos(maxAngZ * Mathf.Deg2Rad);
			maxShootAng = Mathf.Cos(maxShootAng * Mathf.Deg2Rad);
		}
	}

	/// <summary>
	/// Setting through this property keeps the HUD ammo label in step whenever Menu exists. Writing
	/// gun_ammo directly would leave the label stale.
	/// </summary>
	private int GunAmmo
	{
		get { return gun_ammo; }
		set 
		{ 
			gun_ammo = value;
			if (Menu.I != null)
				Menu.I.gun_ammo_label.text = gun_ammo.ToString();
		}
	}

	/// <summary>
	/// Throws if the visual wheel is missing. Otherwise builds a child GameObject on layer 10 with
	/// a WheelCollider and places it half the suspension distance above the wheel along the car's
	/// up axis. With 0.2, that is 0.1 units up. Returns the pairing of visual wheel and collider.
	/// </summary>
	private WheelData SetWheelParams(Transform wheel, JWheelType wheeltype)
	{
		if (wheel == null)
			throw new System.Exception("wheel not connected to script!");

		wheel.gameObject.layer = 10; 	// DefaultVehicleLayer

		GameObject newGO = new GameObject("WheelCollider" + wheel.name);
        newGO.layer = 10;			// DefaultVehicleLayer
		newGO.transform.SetParent(mytrans);
		newGO.transform.position = wheel.position + mytrans.up * suspensionDistance / 2f;
		WheelCollider wheelCol = (WheelCollider) newGO.AddComponent(typeof(WheelCollider));
		wheelCol.motorTorque = 0.00001f;

		WheelData wd = new WheelData();

		wd.transform = wheel;
		wd.go = newGO;
		wd.col = wheelCol;
		wd.col_transform = wheelCol.transform;
		// Read after parenting, so this is the collider's position relative to the car.
		wd.startPos = newGO.transform.localPosition;
		wd.wheeltype = wheeltype;

		// WheelFrictionCurve is a struct, so the edited copy must be assigned back or the
		// stiffness change is lost.
		WheelFrictionCurve friction_curve = wheelCol.forwardFriction;
		friction_curve.stiffness = stiffness;

		wheelCol.forwardFriction = friction_curve;

		return wd;
	}

	/// <summary>
	/// Clones the shared dust prefab near a wheel and parents it to the car. Any exception, such as
	/// a null wheel or missing Main, is logged and turns into a null result, which callers check.
	/// </summary>
	private ParticleSystem InstanceDust(Transform wheel_target, bool is_front)
	{
		try
		{
			GameObject instance = Instantiate(Main.I.wheels_dust);
			Transform instance_trans = instance.transform;
			// Offset from the wheel: half a radius along x, 0.1 along z, and down one radius for
			// front dust or radius/1.5 for back. With radius 1 the back dust sits about 0.67
			// below.
			instance_trans.position = new Vector3(wheel_target.position.x + wheelRadius / 2f, wheel_target.position.y - wheelRadius / (is_front ? 1.0f : 1.5f), wheel_target.position.z + 0.1f);
			instance.transform.SetParent(mytrans);
			
			ParticleSystem instance_dust = instance.GetComponent<ParticleSystem>();

			if (Main.current_level != null && Main.I != null)
			{
				LvlSetting level_setting = LvlSetting.LVL_DESERT;

				if (!Main.current_level.is_random_lvl)
				{
					level_setting = Main.current_level.lvl_setting;
				}
				else
				{				
					// Random levels choose their setting through GetRandomSetting instead of the
					// stored lvl_setting.
					level_setting = (LvlSetting)Main.current_level.GetRandomSetting();
				}

				// Settings not listed here keep the prefab's own start colour.
				switch (level_setting)
				{
				case LvlSetting.LVL_DESERT:
				case LvlSetting.LVL_FOREST:
					instance_dust.startColor = Main.I.color_desert_and_forest;
					break;
				case LvlSetting.LVL_CITY:
					instance_dust.startColor = Main.I.color_city;
					break;
				case LvlSetting.LVL_WINTER:
					instance_dust.startColor = Main.I.color_winter;
					break;
				}				
			}

			return instance_dust;
		}
		catch
		{
			Main.DebugLogError ("Dust is crashed");
			return null;
		}
	}

	void Start()
	{
		// Clears static race state left over from a previous scene before anything reads it.
		accel = -1;
		points = 0; 
		start_time = 0;
		is_started = false;
		started_pos = Vector3.zero;
		is_gameover = false;
		is_gameover_with_crush = false;
		is_finished = false;
		is_finished_and_stopped = false;
		Menu.is_already_use_rewarded = false;
		Menu.timer_show_tutorial = 0f;
		Menu.last_time_show_tutorial = 0f;

		Menu.last_completed_tutorial_index = -1;		// default value for tutorial
		Menu.auto_tutorial_index = Menu.last_completed_tutorial_index;					// default value for tutorial

		stabSpring.dampingRatio = 0.8f;

		if (smoke_new != null)
			smoke_new_emission = smoke_new.emission;

		if (smoke_damage_low_hp != null)
			smoke_damage_low_hp.SetActive(false);

		// Lets a gameplay scene run directly in the editor by loading the main data prefab from
		// Resources and adding a listener.
		if (Application.isEditor && Main.I == null)
		{
			Instantiate(Resources.Load("_MainData"));
			gameObject.AddComponent<AudioListener>();
		}

		if (Main.I == null)
		{
			Main.DebugLogError("Не удалось найти главный скрипт!");
			Destroy(gameObject);
		}

		// The projector is only created above LOW quality. Failures are logged and the car
		// continues without it.
		if (Main.GraphicsQuality != GFX.LOW)
		{
			try
			{
				GameObject projector = Instantiate(Main.I.projector);
				Main.instance_projector = projector.transform;
				UpdateProjector();

				Projector projector_component = projector.GetComponent<Projector>();
				if (projector_component != null)
				{
					projector_component.fieldOfView = projector_FOV;
					projector_component.aspectRatio = projector_aspect;
					projector_component.enabled = true;
				}
			}
			catch
			{
				Main.DebugLogError("projector failed.");
			}
		}

		RaycastHit raycastHit;

		// Casts 2 units straight down against the Ground layer only.
		if (Physics.Raycast(mytrans.position, -mytrans.up, out raycastHit, 2f, 1 << (int)PhysicsLayer.Ground))
		{
			float yOffset = -0.29f;
			Vector3 position = mytrans.position;
			// The car is only moved when the hit is below -0.29, and then it moves down by the
			// difference. For example, a hit at -0.5 lowers the car by 0.21.
			position.y += (raycastHit.point.y >= yOffset) ? 0f : (raycastHit.point.y - yOffset);
			mytrans.position = position;
			Quaternion rotation = Quaternion.FromToRotation(mytrans.up, raycastHit.normal);

			// Applied only when the alignment's x angle exceeds 1 degree. Small tilts the other
			// way read close to 360 and also pass.
			if (rotation.eulerAngles.x > 1)
				mytrans.rotation = rotation;
		}

		camera_main = Camera.main;
		if (camera_main != null)
		{
			// In the garage, camtrans keeps its inspector value.
			if (!Menu.is_garage)
			{
				camtrans = camera_main.transform;
			}

			// The camera filter runs only on ULTRA quality.
			VintageFast camera_filter = camera_main.GetComponent<VintageFast>();
			if (camera_filter != null)
				camera_filter.enabled = (Main.GraphicsQuality == GFX.ULTRA);
		}

		if (!Menu.is_garage)
		{
			if (Fuel.I != null)
				Fuel.I.enabled = false;
			start_health = health;
			CarDamage(0); 	// обновление дэмага на машине

			if (splatter_bonus_speed == 0)
				splatter_bonus_speed = max_speed;

			// Cars placed past z = 5 do not record their path.
			if (mytrans.position.z > 5)
				is_record_path = false;

			// The recorded path is static, so it is cleared for each new run.
			SplineController.path_recording.Clear();

			if (Menu.I != null && Main.current_level != null)
			{
				Menu.I.coins_label_gameplay.tm.text = "0";

				Menu.I.fuel_icon.material = Main.I.gameplay_gui_default;

				is_show_surv_distance = Main.current_level.is_survive;
				Menu.I.car_progress_block.SetActive(!is_show_surv_distance);
				Menu.I.header_cup_icon.SetActive(!is_show_surv_distance);
				Menu.I.header_wheel_icon.SetActive(is_show_surv_distance);
			
				CheckTiltControls();

				// Acceleration checking is requested on level ids 1 and 2 with no points yet. The
				// fuel upgrade step can switch it off again.
				if (Main.current_level.id >= 1 && Main.current_level.id <= 2 && Main.current_level.current_points == 0)
				{
					is_need_check_accel = true;
				}

				if (!Application.isEditor && TouchSense.is_vibro_enabled)
				{
					TouchSense touch_sense = TouchSense.instance;
				}
			}

			// Lamps are removed in every gameplay scene. In the garage they are removed only on
			// LOW quality.
			foreach (GameObject go in lamps_objects)
			{
				Destroy(go);
			}

			if (nitro_effects_new != null && nitro_effects_new.Length > 0)
			{
				// Only the first nitro effect's lifetime is stored, as the base lifetime for all
				// of them.
				nitro_effect_start_lifetime = nitro_effects_new[0].startLifetime;
			}

			if (body_material != null)
			{
				body_material.color = color_body_game;
			}

			BloodInit();
			ExplosionsInit();
			ZombiePartsInit();

			Scene scene = SceneManager.GetActiveScene();
			// The pumpkin crush effect is prepared only for scenes whose name contains
			// "halloween".
			if (scene.name.Contains("halloween"))
			{
				PumpkinCrushInit();
			}

			if (!Main.isSound)
				myaudio.Pause();
			else if (!myaudio.isPlaying)
					myaudio.Play();

			// The finish object is found by name. The level length is its z position truncated to
			// an int.
			GameObject finish_go = GameObject.Find("finish");
			if (finish_go)
			{
				finish_collider = finish_go.GetComponent<Collider>();
				level_length = (int) finish_go.transform.position.z;
			}

			// On LOW quality, fixed forest or winter levels lose every child object of the main
			// camera.
			if (Main.GraphicsQuality == GFX.LOW)
			{
				if (camera_main != null && Main.current_level != null && !Main.current_level.is_random_lvl)
				{
					if (Main.current_level.lvl_setting == LvlSetting.LVL_FOREST || Main.current_level.lvl_setting == LvlSetting.LVL_WINTER)
					{
						foreach (Transform ch in camera_main.transform)
						{
							Destroy(ch.gameObject);
						}
					}
				}
			}

			if (Main.current_level != null)
			{
				if (!Main.current_level.is_random_lvl)
				{
					if (Main.current_level.tasks.Length > 0)
					{
						// If several tasks share a type, the last one's count is used.
						for (int i = 0; i < Main.current_level.tasks.Length; i++)
						{
							if (Main.current_level.tasks[i].type == TaskType.ZombiesKill)
							{
								count_all_zombie_on_level = Main.current_level.tasks[i].count;
							}
							else if (Main.current_level.tasks[i].type == TaskType.PumpkinsKill)
							{
								count_all_pumkpins_on_level = Main.current_level.tasks[i].count;
							}
						}
					}
				}
				else
				{
					// Random levels take the zombie total from EndlessLevel, and the pumpkin total
					// stays 0.
					count_all_zombie_on_level = EndlessLevel.count_all_zombies;
				}
				
				if (Main.current_level.is_halloween && Main.I != null)
				{
					if (Menu.is_magnet_pumpkins)
					{
						// The magnet effect is parented to the car at the
						// magnet_delta_y/magnet_delta_z local offset.
						magnet_effect_instance = Instantiate(Main.I.magnet_effect, mytrans);
				        magnet_effect_trans = magnet_effect_instance.transform;
				        magnet_effect_trans.localPosition = new Vector3(0f, magnet_delta_y, magnet_delta_z);
	           			magnet_effect_emission = magnet_effect_instance.GetComponent<ParticleSystem>().emission;
					}

					// Pumpkin transforms are cached once here by tag, so pumpkins spawned later
					// are not in the array.
					GameObject[] pumpkins_go = GameObject.FindGameObjectsWithTag("pumpkin");
					pumpkins_trans = new Transform[pumpkins_go.Length];
					for (int i = 0; i < pumpkins_go.Length; i++)
					{
						pumpkins_trans[i] = pumpkins_go[i].transform;
					}
				}
			}

			if 	(Menu.I != null)
			{
				foreach (HelpItem help_item in Menu.I.help_items)
				{
					if (help_item.arrow_go != null)
						help_item.arrow_go.SetActive(false);
				}

				if (Menu.is_show_intro_2 			// первый город и первая машина
					&& Main.current_car_id == 0
					&& Main.current_level != null
					&& Main.current_level.id == 1
                    && Main.current_level.GetDistance() == 0
                    )
				{
					Menu.I.w_intro_2.Show(false);
				}

				// Start has just set last_completed_tutorial_index to -1, so this shows help 0 on
				// level id 0 whenever the level is set.
				if (Menu.I != null
				    && Menu.last_completed_tutorial_index < Menu.I.help_items.Length
					&& Menu.last_completed_tutorial_index < 0
					&& Main.current_level != null
					&& Main.current_level.id == 0)
				{
					Menu.I.ShowHelp(0, true);
				}
			}
		}
		else
		{
			if (body_material != null)
			{
				body_material.color = color_body_garage;
			}
			if (Main.GraphicsQuality == GFX.LOW)
			{
				foreach (GameObject go in lamps_objects)
				{
					Destroy(go);
				}
			}
		}
			
		// Runs in both garage and gameplay, after the gameplay setup above.
		CheckItemsUpgrades();

		// Added to the current centre of mass.
		rig.centerOfMass += shiftCentre;
		// Caps spin at 3 radians per second.
		rig.maxAngularVelocity = 3;
	}

	/// <summary>
	/// Ids must be below the texture count, and at least one decal must exist. A valid id textures
	/// every decal; in gameplay only the first is shown, while the garage shows all. An id of -1
	/// hides them all. Saving happens for any accepted id and refreshes the shop when Menu exists.
	/// </summary>
	public void SetDecal(int id, bool isSaveToPlayerPrefs)
	{
		if (id < decals_textures.Length && decals.Length > 0)
		{
			if (id >= 0)
			{
				for (int i = 0; i < decals.Length; i++)
				{
					decals[i].materialnew.mainTexture = decals_textures[id];
					decals[i].gameObject.SetActive(i == 0 || Menu.is_garage);
				}
			}
			else if (id == -1)
			{
				for (int i = 0; i < decals.Length; i++)
				{
					decals[i].gameObject.SetActive(false);
				}
			}

			if (isSaveToPlayerPrefs)
			{
				Car.SaveDecal(id);
				if (Menu.I != null)
					Menu.I.RefreshShopItems();
			}
		}
	}

	/// <summary>
	/// Applies each shop item's level to the car, keyed by the item's buy button name, and places
	/// the related HUD blocks. Without Menu or shop items, only the editor gets a full test
	/// loadout; builds keep the defaults.
	/// </summary>
	private void CheckItemsUpgrades()
	{
		if (Menu.I == null || Menu.I.shop_items.Length == 0)
		{
			Main.DebugLogError("Улучшение не инициализированы");

			if (Application.isEditor)
			{				
    			fuel = max_fuel;
    			stiffness += 0.2f;
            	nitro = max_nitro;
				is_nitro = true;
 			    GunAmmo = 45;
              	is_gun = true;
				WeaponBulletInit ();
				is_armor = true;
				WheelsInit (2);
			}
		}
		else
		{			
			int decal_index = Car.GetCurrentDecal();

			// The top HUD offset works out to -1.83 + 0.55 = -1.28. Each further row sits one cell
			// height of 0.65 below it.
			const float CELL_HEIGHT = 0.65f;
			float vofset_top = -1.83f; 		// куда должен смотреть верхний блок
			vofset_top += CELL_HEIGHT - 0.1f;

			for (int i = 0; i < Menu.I.shop_items.Length; i++)
			{
				string tag_name = Menu.I.shop_items[i].buy_button.name;
				int current_lvl = Menu.I.shop_items[i].CurrentLvl();

				// Car id 9 treats every non-decal item as fully upgraded.
				if (!Menu.I.shop_items[i].is_decal && Main.current_car_id == 9)
				{
					current_lvl = Menu.I.shop_items[i].MaxLvl();
				}

				if (Menu.I.shop_items[i].is_decal && decal_index == Menu.I.shop_items[i].decal_id)
				{
					// The saved decal is applied only when its item is at level 1, or when it is
					// the -1 "no decal" item.
					if (current_lvl == 1 || Menu.I.shop_items[i].decal_id == -1)
						SetDecal(Menu.I.shop_items[i].decal_id, false);

				}
	
				switch (tag_name)
				{
				case "fuel":
					if (Main.current_level != null
						&& Main.current_car_id != Main.current_level.id - 1
						&& Main.current_level.is_playable_with_ghost)
					{	// Уменьшение дефолтного топлива
						// Both of the first two groups are cut to 80% and every other car to 90%.
						// This happens only on ghost-playable levels when the car id differs from
						// level id minus one.
						if (Main.current_car_id == 4 || Main.current_car_id == 5)		// Amber и Ugly XD
						{
							max_fuel *= 0.8f;
						}
						else if (Main.current_car_id == 1 || Main.current_car_id == 2 || Main.current_car_id == 0)		// Shield. Big Daddy и Counter
						{
							max_fuel *= 0.8f;
						}
						else
						{		// все остальные
							max_fuel *= 0.9f;
						}
	
						is_record_path = false;
					}

					// Each fuel level is worth 21 percent, and the max level jumps to 100. For
					// example, level 2 gives 42, so with a range of 500 to 1500 fuel becomes 920.
					float value = 21 * current_lvl;

					if (current_lvl == Menu.I.shop_items[i].MaxLvl())
					{
						value = 100;
					}

					fuel =  Mathf.Lerp (min_fuel, max_fuel, value / 100.0f);

                    // Any fuel level below max turns off path recording and the acceleration
                    // check.
                    if (current_lvl < Menu.I.shop_items[i].MaxLvl())
	                {
	                    is_record_path = false;
						is_need_check_accel = false;
                    }

                	Menu.I.hp_block.gameObject.SetActive (false);

					Vector3 pos = Menu.I.fuel_block.localPosition;
					// The fuel block sits one row below the top: -1.28 - 0.65 = -1.93.
					pos.y = vofset_top - CELL_HEIGHT;
					Menu.I.fuel_block.localPosition = pos;
					break;
				case "gun":
			    	if (gun_go != null)
			    	{
						// The gun appears in the garage as well, but bullets are prepared only in
						// gameplay.
						is_gun = current_lvl > 0 ? true : false;

						gun_go.SetActive(is_gun);
                        if (gun_go_2 != null)
                            gun_go_2.SetActive(is_gun);
                        if (is_gun && !Menu.is_garage)
			    		{
							WeaponBulletInit ();
							if (damage_label_pivot != null)
							{
								// For car ids 2 and 5, the damage label is lifted 0.25 units.
								if (Main.current_car_id == 2
									|| Main.current_car_id == 5)		// Ugly или Big Daddy
									damage_label_pivot.position += Vector3.up * 0.25f;
							}
			    		}

						GunAmmo = (int) Mathf.Lerp(10, max_ammo, current_lvl / 3.0f);

						if (Menu.I != null)
						{
			    			Menu.I.butt_fire.trans.gameObject.SetActive (is_gun);

  			 	 			Menu.I.ammo_icon_go.SetActive (is_gun);

							bool nitro_is_active = false;

							// The nitro item's level, forced to max for car id 9, decides which
							// row the ammo icon uses.
							foreach (ShopItem shop_item in Menu.I.shop_items)
							{
								if (shop_item.buy_button.name == "nit")
								{
									int current_lvl_2 = shop_item.CurrentLvl();
									if (Main.current_car_id == 9)
									{
										current_lvl_2 = shop_item.MaxLvl();
									}
									if (current_lvl_2 > 0)
										nitro_is_active = true;
								}
							}

							Vector3 pos_ammo_icon = Menu.I.ammo_icon_go.transform.localPosition;

							// With nitro active the icon goes three rows down, -1.35 - 1.95 =
							// -3.30; otherwise two rows down, -2.65.
							pos_ammo_icon.y = nitro_is_active ? (vofset_top - 0.07f) - CELL_HEIGHT * 3.0f : (vofset_top - 0.07f) - CELL_HEIGHT * 2.0f;

							Menu.I.ammo_icon_go.transform.localPosition = pos_ammo_icon;
						}
			    	}
					break;
				case "nit":
			    	if (nitro_go != null)
			    	{
                        // With no nitro effects and no propeller, the nitro setup is skipped and
                        // is_nitro stays as it was.
                        if (nitro_effects_new.Length == 0 && nitro_propeller == null)
                            break;

                        if (Main.current_level != null && Main.current_level.is_playable_with_ghost)
						{	// Уменьшение мощности ускорителя
							// On ghost-playable levels, nitro power drops by 1 for car 1 except on
							// level 2, and for car 2 except on level 3.
							if (Main.current_car_id == 1 && Main.current_level.id != 2)
							{
								nitro_power -= 1f;
							}
							else if (Main.current_car_id == 2 && Main.current_level.id != 3)
								nitro_power -= 1f;
						}

						is_nitro = current_lvl > 0 ? true : false;

						nitro_go.SetActive(is_nitro);

						nitro = Mathf.Lerp (0, max_nitro, current_lvl / (float) Menu.I.shop_items[i].MaxLvl ());

						if (Menu.I && !Menu.is_garage)
					    {
					        foreach (GameObject go in Menu.I.nitro_panels_go)
					        {
					            go.SetActive(is_nitro);
					        }

					        Menu.I.butt_nitro.trans.gameObject.SetActive (is_nitro);
					    }

						// Seven-slot wheel arrays keep a seventh wheel, which is hidden whenever
						// nitro is fitted.
						if (is_nitro && wheel_low.Length == 7)
						{		// при ускорителе в комплекте 7 колес

							wheel_low [6].SetActive (false);
							wheel_middle [6].SetActive (false);
							wheel_top [6].SetActive (false);

						}

						Vector3 pos_nitro = Menu.I.nitro_block.localPosition;
						{
							// The nitro block goes two rows below the top: -1.28 - 1.30 - 0.01 =
							// -2.59.
							pos_nitro.y = vofset_top - CELL_HEIGHT * 2.0f - 0.01f;
							Menu.I.nitro_block.localPosition = pos_nitro;
						}

			    	}
					break;
				case "arm":
			    	if (armor_go != null)
			    	{
						is_armor = current_lvl > 0 ? true : false;
						armor_go.SetActive(is_armor);
			    	}
					break;
				case "wh":
					// The wheel level is applied only when all three wheel arrays are non-empty
					// and of equal length.
					if (wheel_low.Length > 0 && wheel_low.Length == wheel_middle.Length && wheel_middle.Length == wheel_top.Length)
					{
						WheelsInit(current_lvl);
					}
					else
					{
						Main.DebugLogError("Wheels error 1.");
					}
					break;
				}

			}
		}

		if (Main.GraphicsQuality != GFX.LOW)
		{
			// Dust follows the front-right and back-right wheels. InstanceDust returns null on
			// failure, so the emission modules are cached only for instances that exist.
			instance_dust_front = InstanceDust(wheelFR, true);
			instance_dust_back = InstanceDust(wheelBR, false);

			if (instance_dust_front != null)
			{
				instance_dust_front_emission = instance_dust_front.emission;
			}

			if (instance_dust_back != null)
			{
				instance_dust_back_emission = instance_dust_back.emission;
			}
		}

		Main.DebugLog("Car stats. Fuel = " + fuel + 	", stiffness = " + 	stiffness + ", torque = " + torque);
	}
}
