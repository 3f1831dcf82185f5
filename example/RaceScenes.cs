// Stands in for the race scene files and prefabs that are not here: the car parts that CarController
// looks for on a car prefab, the effect prefabs and materials that Main hands to the race, the hints
// of the race HUD, and the race scenes themselves (one per Level.scene_id): a camera tagged
// MainCamera that CarController moves beside the car, the road on the ground layer (15) with hills
// and ramps, zombies, barrels, boxes and birds tagged as CarController.OnTriggerEnter takes them, a
// checkpoint, and the trigger named "finish" with its Finish. The survival and the daily random
// levels hold an EndlessLevel that builds the road from road parts. Everything is a plain box.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class RaceScenes
{
    public const int GroundLayer = (int)PhysicsLayer.Ground;
    public const int VehicleLayer = 10;
    // Zombies, barrels, boxes and birds: the gun's raycast (Main.fire_layers) takes this layer.
    public const int ObstacleLayer = 12;
    public const int FireLayers = (1 << GroundLayer) | (1 << ObstacleLayer);

    // Where a car stands: its body centre above the road's top (y 0) at the start (z 0).
    public static readonly Vector3 CarStart = new Vector3(0f, 0.9f, 0f);
    const float WheelRadius = 0.45f;
    const int PartLength = 140;

    // Level lengths to the finish (tutorial first), long enough for each level's tutorial pages; level 2
    // takes over a minute, so that its finish saves the level's time and replay path (CarController.Finish).
    static readonly int[] lengths = { 420, 460, 1500, 600, 640, 700, 760, 820, 900 };
    // Checkpoints, evenly spread: enough fuel top-ups on the long level to reach the finish accelerating.
    static readonly int[] checkpoints = { 1, 1, 7, 1, 1, 1, 1, 1, 1 };
    static readonly FinishType[] finishes =
    {
        FinishType.tutorial, FinishType.tunnel, FinishType.bunker_standart, FinishType.forest_camp, FinishType.tank,
        FinishType.forest_water, FinishType.plane_an_72, FinishType.tunnel, FinishType.bunker_standart
    };
    static readonly ZombieType[] zombie_order =
    {
        ZombieType.walk, ZombieType.crawl, ZombieType.walk, ZombieType.run, ZombieType.fat, ZombieType.with_barrel
    };

    // The race scenes under the names the map's levels carry, at the build indexes GameScenes gives them.
    public static void Register()
    {
        for (int i = 0; i < GameScenes.RaceScenes.Length; i++)
        {
            string name = GameScenes.RaceScenes[i];
            if (name == "_survive") GameScenes.RegisterRace(name, () => BuildEndless(true));
            else if (name == "_random") GameScenes.RegisterRace(name, () => BuildEndless(false));
            else
            {
                int id = i;
                GameScenes.RegisterRace(name, () => BuildLevel(id));
            }
        }
    }

    // ---- the car prefab

    // Everything CarController takes from a car prefab whose root already has the CarController,
    // Rigidbody, AudioSource and MeshRenderer: the body's collider, the wheels in three upgrade levels, the
    // gun with its muzzle, the nitro with its flame, the armour, the smoke and blood effects, and the
    // driving values. Cars differ a little by index; car 4 has the electro gun, car 5 the flamethrower.
    // Call it before SceneFiller.Fill(controller), which gives the serialized stabSpring its value.
    public static void FillCar(GameObject car, int index)
    {
        Transform t = car.transform;
        t.position = CarStart;
        CarController c = car.GetComponent<CarController>();

        Rigidbody rig = car.GetComponent<Rigidbody>();
        rig.mass = 150f;
        // The body's collider on a child, which ActivateGhost removes, so that a ghost car passes through.
        BoxCollider body = new GameObject("body").AddComponent<BoxCollider>();
        body.transform.SetParent(t, false);
        body.center = new Vector3(0f, 0.15f, 0f);
        body.size = new Vector3(1.6f, 0.7f, 3.8f);
        c.body_material = new Material();
        c.body_material.name = "car_body_" + index;
        car.GetComponent<MeshRenderer>().sharedMaterial = c.body_material;
        c.color_body_garage = Color.white;
        c.color_body_game = new Color(0.9f, 0.9f, 0.85f);

        c.wheelRadius = WheelRadius;
        c.suspensionDistance = 0.2f;
        c.springs = 4000f;
        c.dampers = 400f;
        c.wheelWeight = 3f;
        c.torque = 500f + 40f * index;
        c.max_speed = 110 + 8 * index;
        c.nitro_power = 6f + 0.3f * index;
        c.min_fuel = 900f + 60f * index;
        c.max_fuel = 1500f + 100f * index;
        c.max_ammo = 30 + 2 * index;

        c.wheel_low = Wheels(t, "low");
        c.wheel_middle = Wheels(t, "middle");
        c.wheel_top = Wheels(t, "top");

        c.gun_go = Part(t, "gun", new Vector3(0f, 0.65f, 0.4f), new Vector3(0.3f, 0.3f, 1.2f));
        GameObject muzzle = new GameObject("muzzle");
        muzzle.transform.SetParent(c.gun_go.transform, false);
        muzzle.transform.localPosition = new Vector3(0f, 0f, 0.6f);
        c.gun_effect = muzzle.AddComponent<ParticleEmitter>();
        c.weapon_type = index == 4 ? Weapon.Electro : index == 5 ? Weapon.Fire : Weapon.Cannon;
        if (c.weapon_type == Weapon.Electro) c.electro = Beam(muzzle.transform, "electro");
        if (c.weapon_type == Weapon.Fire) c.fire_laser = Beam(muzzle.transform, "fire_laser");

        c.nitro_go = Part(t, "nitro", new Vector3(0f, 0.35f, -1.9f), new Vector3(0.5f, 0.3f, 0.4f));
        c.nitro_effects_new = new ParticleSystem[] { Effect(c.nitro_go.transform, "nitro_flame", new Vector3(0f, 0f, -0.4f)) };
        c.nitro_effects_new[0].startLifetime = 0.5f;
        c.armor_go = Part(t, "armor", new Vector3(0f, 0f, 2f), new Vector3(1.6f, 0.5f, 0.2f));
        c.armor_rotate = Part(c.armor_go.transform, "armor_saw", new Vector3(0f, -0.5f, 1f), new Vector3(0.2f, 1f, 2f)).transform;
        c.armor_rotate_axis = Vector3.right;

        c.smoke_new = Effect(t, "smoke", new Vector3(0f, -0.1f, -2f));
        c.smoke_damage_low_hp = Effect(t, "smoke_damage", new Vector3(0f, 0.4f, 1.2f)).gameObject;
        c.blood_particle = Effect(t, "blood", new Vector3(0f, 0f, 2f));
        c.damage_label_pivot = new GameObject("damage_label_pivot").transform;
        c.damage_label_pivot.SetParent(t, false);
        c.damage_label_pivot.localPosition = new Vector3(0f, 1.5f, 0f);
        c.lamps_objects = new GameObject[0];
    }

    // Front right, front left, back right, back left, as CarController.WheelsInit takes them.
    static GameObject[] Wheels(Transform car, string level)
    {
        string[] names = { "fr", "fl", "br", "bl" };
        GameObject[] wheels = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            Vector3 place = new Vector3(i % 2 == 0 ? 0.75f : -0.75f, -0.45f, i < 2 ? 1.2f : -1.2f);
            wheels[i] = Part(car, "wheel_" + names[i] + "_" + level, place, new Vector3(0.3f, WheelRadius * 2f, WheelRadius * 2f));
        }
        return wheels;
    }

    static GameObject Part(Transform parent, string name, Vector3 place, Vector3 size)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = place;
        go.transform.localScale = size;
        go.AddComponent<MeshRenderer>();
        return go;
    }

    static ParticleSystem Effect(Transform parent, string name, Vector3 place)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = place;
        return go.AddComponent<ParticleSystem>();
    }

    static F3DLightningEasy Beam(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        F3DLightningEasy beam = go.AddComponent<F3DLightningEasy>();
        beam.lineRenderer = go.AddComponent<LineRenderer>();
        go.SetActive(false);
        return beam;
    }

    // ---- what Main hands to the race (call while _MainData is built: the effects are prefabs)

    public static void FillMain(Main main)
    {
        main.fire_layers = FireLayers;
        main.color_desert_and_forest = new Color(0.8f, 0.7f, 0.5f);
        main.color_city = new Color(0.6f, 0.6f, 0.6f);
        main.color_winter = Color.white;
        main.crashed_car = Mat("crashed_car");
        main.ghost_car = Mat("ghost_car");
        main.gameplay_gui_default = Mat("gameplay_gui_default");
        main.gameplay_gui_anim = Mat("gameplay_gui_anim");

        main.expl_big = Particles("expl_big", true);
        main.expl_very_small_fast = Explosion("expl_very_small_fast");
        main.expl_very_big_fast = Explosion("expl_very_big_fast");
        main.expl_plus_small = Explosion("expl_plus_small");
        main.expl_plus_big = Explosion("expl_plus_big");
        main.bullet_impact_ground = Explosion("bullet_impact_ground");
        main.wheels_dust = Particles("wheels_dust", true);
        main.magnet_effect = Particles("magnet_effect", true);
        main.pumpkin_crush = Particles("pumpkin_crush", false);
        main.wood_box_smoke = Particles("wood_box_smoke", true);
        main.wood_box_smoke.AddComponent<WFX_AutoDestructShuriken>().particle_system = main.wood_box_smoke.GetComponent<ParticleSystem>();

        main.projector = new GameObject("projector");
        main.projector.AddComponent<Projector>().enabled = false;

        GameObject trail = new GameObject("bullet_trail");
        objDestructorTrail trail_script = trail.AddComponent<objDestructorTrail>();
        trail_script.trans = trail.transform;
        trail.SetActive(false);
        main.bullet_trail = trail;

        main.blood_small = Blood("blood_small");
        main.blood_big = Blood("blood_big");
        main.hp_damage_prefab = Hint("hp_damage", HintType.damage);

        main.zombie_parts_array = new GameObject[9];
        for (int i = 0; i < main.zombie_parts_array.Length; i++)
        {
            GameObject parts = new GameObject("zombie_parts_" + i);
            ZombieParts zp = parts.AddComponent<ZombieParts>();
            zp.rigs = new Rigidbody[2];
            for (int j = 0; j < zp.rigs.Length; j++)
            {
                GameObject piece = Part(parts.transform, "piece_" + j, new Vector3(0f, 0.5f + 0.4f * j, 0f), new Vector3(0.3f, 0.3f, 0.3f));
                piece.AddComponent<BoxCollider>();
                zp.rigs[j] = piece.AddComponent<Rigidbody>();
            }
            zp.rigs_for_camera = new Rigidbody[0];
            parts.SetActive(false);
            main.zombie_parts_array[i] = parts;
        }
    }

    static Material Mat(string name)
    {
        Material m = new Material();
        m.name = name;
        return m;
    }

    static GameObject Particles(string name, bool active)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<ParticleSystem>().duration = 1f;
        go.SetActive(active);
        return go;
    }

    // A pooled explosion: hidden until CarController.ShowExplosion plays it, hidden again after it.
    static GameObject Explosion(string name)
    {
        GameObject go = Particles(name, false);
        WFX_AutoDestructShuriken shuriken = go.AddComponent<WFX_AutoDestructShuriken>();
        shuriken.trans = go.transform;
        shuriken.particle_system = go.GetComponent<ParticleSystem>();
        shuriken.OnlyDeactivate = true;
        return go;
    }

    static GameObject Blood(string name)
    {
        GameObject go = new GameObject(name);
        SpriteSheetAnimation sheet = go.AddComponent<SpriteSheetAnimation>();
        sheet.rend = go.AddComponent<MeshRenderer>();
        sheet.trans = go.transform;
        go.SetActive(false);
        return go;
    }

    static objDestructorHints Hint(string name, HintType type)
    {
        GameObject go = new GameObject(name);
        objDestructorHints hint = go.AddComponent<objDestructorHints>();
        hint.type = type;
        hint.tm = go.AddComponent<TextMesh>();
        hint.tm_transform = go.transform;
        hint.timeToDestruct = 1.5f;
        go.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        go.SetActive(false);
        return hint;
    }

    // ---- the hints (one per HintType), under the Menu so that they show over every window

    public static void FillHud(Menu m)
    {
        HintType[] types = (HintType[])Enum.GetValues(typeof(HintType));
        m.hints_instance = new objDestructorHints[types.Length];
        Transform hints = new GameObject("hints").transform;
        hints.SetParent(m.transform, false);
        for (int i = 0; i < types.Length; i++)
        {
            objDestructorHints hint = Hint("hint_" + types[i], types[i]);
            hint.transform.SetParent(hints, false);
            hint.transform.localPosition = new Vector3(0f, 3f - 0.6f * i, 0f);
            m.hints_instance[i] = hint;
        }
    }

    // ---- the levels of the map (0 is the tutorial)

    static void BuildLevel(int id)
    {
        int length = lengths[id];
        MakeCamera();
        // The road goes on past the finish, where the finish scene drives and the car rolls out.
        Ground("road", -30f, length + 1000f);

        // A hill every 120 m: zombies stand on its slopes; from level 1 a ramp before it for jumps (not on the
        // long level 2, where a car would sooner or later land on its roof).
        for (float z = 90f; z < length - 60f; z += 120f)
        {
            if (id > 0 && id != 2) Ramp(null, z - 25f, 12f, 8f);
            Hill(null, z, 8f, 16f);
        }

        // As many as the level's ZombiesKill task counts (GameScenes.BuildMap); from level 3 the tank is one of them.
        // Spread so that a car driven slowly meets each one (on level 1 none stands just past a ramp's edge).
        int zombies = 10 + 5 * id - (id >= 3 ? 1 : 0);
        for (int i = 0; i < zombies; i++)
        {
            float z = 30f + (length - 60f) * i / zombies;
            MakeZombie(zombie_order[i % zombie_order.Length], new Vector3(0f, 4f, z));
        }
        if (id >= 3) MakeZombie(ZombieType.tank, new Vector3(0f, 4f, length * 0.6f));

        for (float z = 55f; z < length - 40f; z += 70f)
        {
            Obstacle("barrel", "barrel", z, 1f);
            Obstacle("wood_box_pack", "wood_box", z + 25f, 1f);
        }
        Obstacle("barrel_big", "barrel_big", length * 0.75f, 1.4f);

        int birds = 3 + id / 3;
        for (int i = 0; i < birds; i++) Bird(length * (i + 1) / (birds + 2f));
        BirdSpawn(length * 0.45f);

        for (int i = 1; i <= checkpoints[id]; i++) MakeCheckpoint(length * i / (checkpoints[id] + 1f));
        MakeFinish(null, finishes[id], length);
    }

    // ---- the survival level and the daily random level: EndlessLevel lays road parts one after another

    static void BuildEndless(bool endless)
    {
        MakeCamera();
        GameObject start = RoadPart("road_start", -30f);
        EndlessLevel level = new GameObject("_EndlessLevel").AddComponent<EndlessLevel>();
        level.is_endless = endless;
        // The survival road grows by three parts each time the car passes the last part's start.
        level.max_parts = endless ? 0 : 20;
        level.spawn_checkpoint = endless ? 2 : 0;
        level.current_part = start;
        level.lvl_settings_parts = new EndlessLevel.LvlSettingParts[4];
        for (int i = 0; i < level.lvl_settings_parts.Length; i++)
            level.lvl_settings_parts[i] = new EndlessLevel.LvlSettingParts { road_material = Mat("road_" + (LvlSetting)i) };

        EngineHost.BuildAsset<GameObject>(null, () =>
        {
            level.parts = new EndlessLevel.Parts[4];
            for (int i = 0; i < level.parts.Length; i++)
            {
                GameObject part = RoadPart("road_part_" + i, 0f);
                for (int h = 0; h <= i % 2; h++) Hill(part.transform, 30f + 60f * h, 6f + 2f * i, 14f);
                if (i >= 2) Ramp(part.transform, 110f, 10f, 8f);
                level.parts[i] = new EndlessLevel.Parts { go = part };
            }
            GameObject special = RoadPart("road_special", 0f);
            Hill(special.transform, 60f, 10f, 16f);
            SpecialRandomPart special_script = special.AddComponent<SpecialRandomPart>();
            special_script.tramplins_for_move = new Transform[0];
            GameObject area = new GameObject("zombies_respawn_area");
            area.transform.SetParent(special.transform, false);
            area.transform.localPosition = new Vector3(0f, 0f, 80f);
            area.transform.localScale = new Vector3(2f, 2f, 40f);
            BoxCollider area_box = area.AddComponent<BoxCollider>();
            area_box.isTrigger = true;
            special_script.zombies_respawn_area = new Collider[] { area_box };
            level.additional_parts = new EndlessLevel.Parts[] { new EndlessLevel.Parts { go = special } };

            level.zombies = new GameObject[zombie_order.Length];
            // zombies[5] is the fat one: EndlessLevel adds it again as the road goes on.
            ZombieType[] types = { ZombieType.walk, ZombieType.crawl, ZombieType.walk, ZombieType.run, ZombieType.with_barrel, ZombieType.fat };
            for (int i = 0; i < types.Length; i++) level.zombies[i] = MakeZombie(types[i], Vector3.zero);
            level.zombie_boss = MakeZombie(ZombieType.tank, Vector3.zero);
            level.zombie_run = MakeZombie(ZombieType.run, Vector3.zero);
            level.sign_zombie_boss = Part(null, "sign_zombie_boss", Vector3.zero, new Vector3(0.1f, 1.5f, 1f));
            level.barrels_boxes = new EndlessLevel.Obstacles[]
            {
                new EndlessLevel.Obstacles { go = Obstacle("barrel", "barrel", 0f, 1f), offset_y = 0f },
                new EndlessLevel.Obstacles { go = Obstacle("wood_box_pack", "wood_box", 0f, 1f), offset_y = 0f },
                new EndlessLevel.Obstacles { go = Obstacle("barrel_big", "barrel_big", 0f, 1.4f), offset_y = 0f },
                new EndlessLevel.Obstacles { go = Obstacle("wood_box_pack", "wood_box_snow", 0f, 1f), offset_y = 0f }
            };
            level.bus = new EndlessLevel.Obstacles { go = Obstacle("bus", "bus", 0f, 3f), offset_y = 0f };
            level.checkpoint = MakeCheckpoint(0f);
            level.finish_go = new GameObject("finish_gate");
            MakeFinish(level.finish_go.transform, FinishType.tunnel, 0f);
            return level.finish_go;
        });

        // Made after the EndlessLevel, so that its first check sees the parts laid out.
        new GameObject("_RoadManager").AddComponent<RoadManager>().road_parts = new Transform[0];
    }

    // A road part: its start at z, the ground from there to the part's length (the start part also
    // reaches back behind the car).
    static GameObject RoadPart(string name, float back)
    {
        GameObject part = new GameObject(name);
        part.AddComponent<MeshRenderer>();
        GameObject ground = Ground("ground", back, PartLength);
        ground.transform.SetParent(part.transform, true);
        return part;
    }

    // ---- pieces

    static void MakeCamera()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().fieldOfView = 60f;
        cam.AddComponent<FlareLayer>().enabled = false;
        // Beside the road looking across it; CarController.LateUpdate keeps it by the car.
        cam.transform.position = new Vector3(10f, 3f, 0f);
        cam.transform.rotation = Quaternion.Euler(10f, -90f, 0f);
    }

    // Road on the ground layer from z to z, its top at y 0.
    public static GameObject Ground(string name, float from, float to)
    {
        GameObject go = new GameObject(name);
        go.layer = GroundLayer;
        go.transform.position = new Vector3(0f, -1f, (from + to) / 2f);
        go.transform.localScale = new Vector3(12f, 2f, to - from);
        go.AddComponent<MeshRenderer>();
        go.AddComponent<BoxCollider>();
        return go;
    }

    // A slab of road rising (angle above 0) or falling from (z, y) over the length.
    static GameObject Slope(Transform parent, string name, float z, float y, float angle, float length)
    {
        Quaternion rotation = Quaternion.Euler(-angle, 0f, 0f);
        Vector3 top = new Vector3(0f, y, z) + rotation * Vector3.forward * (length / 2f);
        GameObject go = new GameObject(name);
        go.layer = GroundLayer;
        go.transform.rotation = rotation;
        go.transform.position = top - rotation * Vector3.up * 0.5f;
        go.transform.localScale = new Vector3(12f, 1f, length);
        go.AddComponent<MeshRenderer>();
        go.AddComponent<BoxCollider>();
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static void Hill(Transform parent, float z, float angle, float length)
    {
        float run = length * Mathf.Cos(angle * Mathf.Deg2Rad);
        float rise = length * Mathf.Sin(angle * Mathf.Deg2Rad);
        Slope(parent, "hill_up", z, 0f, angle, length);
        Slope(parent, "hill_down", z + run, rise, -angle, length);
    }

    // A jump: the car leaves its top edge in the air.
    static void Ramp(Transform parent, float z, float angle, float length)
    {
        Slope(parent, "ramp", z, 0f, angle, length);
    }

    static readonly Dictionary<ZombieType, float> zombie_speeds = new Dictionary<ZombieType, float>
    {
        { ZombieType.walk, 0.3f }, { ZombieType.crawl, 0.15f }, { ZombieType.run, 1.5f },
        { ZombieType.fat, 0.2f }, { ZombieType.tank, 0f }, { ZombieType.with_barrel, 0.3f }
    };

    // A zombie facing the car: its box turns on (and its Zombie script starts) when it comes into the
    // camera's view, and Zombie.SetPosition stands it on the ground below.
    static GameObject MakeZombie(ZombieType type, Vector3 position)
    {
        bool big = type == ZombieType.fat || type == ZombieType.tank;
        GameObject go = new GameObject("zombie_" + type);
        go.tag = "zombie";
        go.layer = ObstacleLayer;
        go.transform.position = position;
        go.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        go.AddComponent<MeshRenderer>();
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.enabled = false;
        box.size = type == ZombieType.tank ? new Vector3(1.6f, 3f, 1.6f) : big ? new Vector3(1.2f, 2f, 1f) : new Vector3(0.8f, 1.8f, 0.8f);
        box.center = new Vector3(0f, box.size.y / 2f, 0f);

        Animation anim = go.AddComponent<Animation>();
        anim.clip = new AnimationClip(type == ZombieType.crawl ? "crawl" : type == ZombieType.run ? "run" : "walk", 1f);
        anim.enabled = false;

        Zombie zombie = go.AddComponent<Zombie>();
        zombie.enabled = false;
        zombie.type = type;
        zombie.anim = anim;
        zombie.ztr = go.transform;
        zombie.speed = zombie_speeds[type];
        zombie.impulse = type == ZombieType.fat ? 0.4f : type == ZombieType.crawl ? 0.1f : 0.2f;
        zombie.health = type == ZombieType.tank ? 3 : 1;
        zombie.is_can_revive = type == ZombieType.tank;

        ZombiePartsAccessor parts = go.AddComponent<ZombiePartsAccessor>();
        parts.zombie = zombie;
        parts.root_obj = go;
        parts.parts_type = type == ZombieType.crawl ? ZombieTypeParts.zombie_crawl_parts
            : type == ZombieType.tank ? ZombieTypeParts.zombie_tank_parts : ZombieTypeParts.zombie_run_parts;
        parts.parts_spawn_pivot = new GameObject("parts_pivot").transform;
        parts.parts_spawn_pivot.SetParent(go.transform, false);
        parts.parts_spawn_pivot.localPosition = new Vector3(0f, 1f, 0f);
        parts.blood_delta_pos = new Vector3(0f, 1f, 0f);

        if (type == ZombieType.with_barrel || type == ZombieType.tank)
        {
            GameObject barrel = Part(go.transform, "barrel", new Vector3(0f, big ? 3.2f : 1.9f, 0.3f), new Vector3(0.6f, 0.8f, 0.6f));
            barrel.tag = "barrel_throw";
            barrel.layer = ObstacleLayer;
            BoxCollider barrel_box = barrel.AddComponent<BoxCollider>();
            barrel_box.enabled = false;
            zombie.barrel = barrel;
            zombie.barrel_trans = barrel.transform;
        }
        if (type == ZombieType.tank)
        {
            parts.barrel_fire = Effect(zombie.barrel_trans, "barrel_fire", Vector3.zero).gameObject;
            parts.barrel_fire.SetActive(false);
        }
        return go;
    }

    // A barrel, box or bus: a trigger box standing on the road at z.
    static GameObject Obstacle(string tag, string name, float z, float height)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.layer = ObstacleLayer;
        go.transform.position = new Vector3(0f, 0f, z);
        go.AddComponent<MeshRenderer>();
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = new Vector3(0f, height / 2f, 0f);
        box.size = new Vector3(0.9f, height, 0.9f);
        return go;
    }

    static GameObject Bird(float z)
    {
        GameObject go = Part(null, "bird", new Vector3(0f, 1.3f, z), new Vector3(0.4f, 0.3f, 0.5f));
        go.tag = "bird";
        go.layer = ObstacleLayer;
        go.AddComponent<BoxCollider>().isTrigger = true;
        return go;
    }

    // A bird that flies up into the road when the car passes the spawn point 15 m before it.
    static void BirdSpawn(float z)
    {
        GameObject bird = Bird(z + 15f);
        bird.SetActive(false);
        GameObject go = new GameObject("bird_spawn");
        go.tag = "bird_spawn";
        go.transform.position = new Vector3(0f, 0f, z);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = new Vector3(0f, 3f, 0f);
        box.size = new Vector3(6f, 6f, 1f);
        DynamicAccessor spawn = go.AddComponent<DynamicAccessor>();
        spawn.obj = bird;
        spawn.rigs = new Rigidbody[0];
    }

    // A gate across the road that tops up fuel, nitro and ammo (the tag CarController refills on).
    static GameObject MakeCheckpoint(float z)
    {
        GameObject go = new GameObject("checkpoint");
        go.tag = "checkpoint_endless";
        go.transform.position = new Vector3(0f, 0f, z);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = new Vector3(0f, 3f, 0f);
        box.size = new Vector3(6f, 7f, 1f);
        Checkpoint checkpoint = go.AddComponent<Checkpoint>();
        checkpoint.turnpike = Part(go.transform, "turnpike", new Vector3(0f, 1.5f, 0f), new Vector3(4f, 0.2f, 0.2f));
        checkpoint.lamp = Part(go.transform, "lamp", new Vector3(2f, 3f, 0f), new Vector3(0.3f, 0.3f, 0.3f));
        checkpoint.lamp.SetActive(false);
        checkpoint.marker = checkpoint.turnpike.GetComponent<Renderer>();
        return go;
    }

    // The trigger named "finish" that CarController.Start looks up (its z is the level's length),
    // and the "finish_stop" trigger after it where the car brakes.
    static void MakeFinish(Transform parent, FinishType type, float z)
    {
        GameObject go = new GameObject("finish");
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(0f, 0f, z);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = new Vector3(0f, 4f, 0f);
        box.size = new Vector3(6f, 9f, 1f);
        go.AddComponent<Finish>().type = type;
        Part(go.transform, "finish_arch", new Vector3(0f, 4f, 0f), new Vector3(5f, 0.3f, 0.3f));

        GameObject stop = new GameObject("finish_stop");
        stop.tag = "finish_stop";
        if (parent != null) stop.transform.SetParent(parent, false);
        stop.transform.localPosition = new Vector3(0f, 0f, z + 15f);
        BoxCollider stop_box = stop.AddComponent<BoxCollider>();
        stop_box.isTrigger = true;
        stop_box.center = new Vector3(0f, 4f, 0f);
        stop_box.size = new Vector3(6f, 9f, 1f);
    }
}
