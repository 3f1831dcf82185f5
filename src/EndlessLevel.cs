/*
 * Builds a road level out of prefab road parts placed end to end along z, and fills each seam and
 * part with razlom pieces, buses, checkpoints, obstacles and zombies. Start picks the visual
 * setting and then calls Generate, which calls itself until max_parts parts exist. In endless
 * mode, Update raises that target by three whenever the car passes the newest part. Every random
 * choice goes through MyRandom. In a normal level it either records each roll into the static
 * random_values list or replays a list loaded from the level, so a saved level rebuilds the same
 * track. The list holds max_parts and the boss flag in its first two slots and then the rolls in
 * call order, and SavePath stores it as a JSON integer array once generation ends.
 */
using JsonFx.Json;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class EndlessLevel : MonoBehaviour
{
    public enum PartDifficulty
    {
        low = 0,
        high = 1
    }

    /// <summary>
    /// Chosen for each razlom seam: yama takes razloms_yama indexed by difficulty, and bombs takes
    /// razlom_bombs. Generate casts the int result of MyRandom(0, 2) to this enum, so the member
    /// order matters.
    /// </summary>
    public enum RazlomType
    {
        yama,
        bombs
    }

    /// <summary>
    /// When true, Start builds nothing and Update adds parts as the car advances. No path is loaded
    /// or recorded in this mode.
    /// </summary>
    public bool is_endless;
    /// <summary>
    /// RespawnZombie interpolates between min_rate_spawn and max_rate_spawn by level progress to
    /// get the number of spawn slots in each part.
    /// </summary>
    public int min_rate_spawn = 30;
    public int max_rate_spawn = 60;
    /// <summary>
    /// Number of parts to build. In a normal level it is overwritten from the car data or the saved
    /// path, and endless mode raises it by 3 for each extension.
    /// </summary>
    public int max_parts = 20;
    /// <summary>
    /// Guards Update so a new endless extension does not start until Generate's recursion reaches
    /// max_parts and clears this flag.
    /// </summary>
    public bool is_endless_already_generating;
    public LvlSetting lvl_setting;
    public LvlSettingParts[] lvl_settings_parts;
    /// <summary>
    /// In endless mode a checkpoint goes at every seam where current_parts is a multiple of this
    /// value; zero or less places none.
    /// </summary>
    public int spawn_checkpoint;
    public Parts[] parts;
    /// <summary>
    /// Special parts; a normal level gets at most one of them.
    /// </summary>
    public Parts[] additional_parts;
    /// <summary>
    /// -1 means no part has been generated yet, so the first Generate call places nothing at the
    /// seam.
    /// </summary>
    private int last_part_id = -1;
    /// <summary>
    /// Distance in z between consecutive part origins; RespawnZombie also scatters its spawns over
    /// this length.
    /// </summary>
    private int part_length = 140;

    // related to pseudo-random parts:
    public RoadManager road_manager;
    private RazlomDifficulty razlom_difficulty;
    /// <summary>
    /// Number of razlom pieces placed so far. In normal levels it is capped at max_parts / 2.5,
    /// rounded.
    /// </summary>
    private float razlom_count;

    //added razlom
    public Razlom[] razloms_yama;
    public Razlom razlom_bombs;
    public GameObject razlom;
    public GameObject[] zombies;
    /// <summary>
    /// Off-screen copies of the zombie prefabs made in Start. zombies is then repointed to them, so
    /// every later spawn clones one of these copies.
    /// </summary>
    public GameObject[] zombies_instances;

    public GameObject zombie_boss;
    /// <summary>
    /// Kept as 0 or 1 rather than bool so it can be stored in random_values at index 1; only 1
    /// allows a boss to spawn.
    /// </summary>
    private int is_can_respawn_zombie_boss;
    public GameObject sign_zombie_boss;
    public GameObject zombie_run;

    public Obstacles[] barrels_boxes;
    public Obstacles bus;
    public GameObject current_part;
    private Transform current_part_trans;
    public int current_parts;
    public GameObject checkpoint;
    public GameObject finish_go;
    /// <summary>
    /// Static count of zombies spawned through InstanceZombie, reset in Start.
    /// </summary>
    public static int count_all_zombies = 0;
    /// <summary>
    /// Set after a trampling group in RespawnZombie so that the next sloped slot may receive a
    /// boss.
    /// </summary>
    private bool is_possible_respawn_boss;
    private bool is_already_special_spawned;
    /// <summary>
    /// Replay cursor into random_values. It starts at 2 because slots 0 and 1 hold max_parts and
    /// the boss flag.
    /// </summary>
    private static int count_random = 2;
    /// <summary>
    /// True when rolls come fresh from UnityEngine.Random (and are recorded); false when they are
    /// replayed from random_values.
    /// </summary>
    private static bool is_random_path = true;
    /// <summary>
    /// Static, so it survives scene loads. Start clears it only when it loads a path for a normal
    /// level.
    /// </summary>
    public static List<int> random_values = new List<int>();

    [Serializable]
    public class Obstacles
    {
        public GameObject go;
        public float offset_y;
    }

    [Serializable]
    public class Parts
    {
        public GameObject go;
        public bool is_yama;
    }

    [Serializable]
    public class LvlSettingParts
    {
        public GameObject sky;
        public GameObject bg_near;
        public GameObject bg_far;
        public Material road_material;

        public GameObject particle_effect;
    }

    [Serializable]
    public class Razlom
    {
        public GameObject prefab;
        public int length;
    }

    private void Start()
    {
        if (current_part == null)
        {
            Main.DebugLogError("Generation Error - OnStart");
            return;
        }

        current_part_trans = current_part.transform;
        // Each zombie prefab is copied 1000 units back along z, and zombies then points at these
        // copies, so InstanceZombie later clones scene objects rather than the assets.
        zombies_instances = new GameObject[zombies.Length];
        for (int idx = 0; idx < zombies.Length; idx++)
        {
            zombies_instances[idx] = Instantiate(zombies[idx],
                zombies[idx].transform.position - Vector3.forward * 1000,
                zombies[idx].transform.rotation);
        }

        zombies = zombies_instances;

        // Static fields outlive scene reloads, so the counter and the replay state are reset here
        // before any MyRandom call.
        count_all_zombies = 0;
        var road_manager_go = GameObject.Find("_RoadManager");
        if (road_manager_go != null)
        {
            road_manager = road_manager_go.GetComponent<RoadManager>();
        }

        is_random_path = true;
        count_random = 2;
        // Получить информацию о пути трассы.
        if (Main.current_level != null && !Main.current_level.is_random_lvl_test && !is_endless)
        {
            int[] saved_path = new int[0];

            try
            {
                // A deserialization failure is logged and leaves an empty path, which falls
                // through to recording mode below.
                saved_path = JsonReader.Deserialize<int[]>(Main.current_level.GetRandomLevelPath());
            }
            catch (System.Exception e)
            {
                Main.DebugLogError("Failed  Deserialize GetRandomLevelPath: " + e.Message);
            }

            if (saved_path == null)
                saved_path = new int[0];

            random_values.Clear();
            foreach (var item in saved_path)
            {
                random_values.Add(item);
            }

            // A non-empty saved path switches MyRandom to replay; an empty one means the level is
            // generated fresh and recorded.
            is_random_path = (random_values.Count == 0);
        }

        // num generation elements with pseudo-random
        if (!is_endless)
        {

            if (Main.current_level != null)
            {
                if (is_random_path)
                {
                    if (Menu.I != null)
                    {
                        foreach (var level in Menu.I.levels)
                        {
                            // A boss is allowed only once level id 3 has points. The flag is then
                            // written into the path, so replays keep the same value.
                            if (level.id == 3 && level.GetCurrentPoints() > 0)
                            {
                                is_can_respawn_zombie_boss = 1;
                                break;
                            }
                        }
                    }

                    if (Main.current_car_id < Main.I.cars.Length)
                    {
                        max_parts = Main.I.cars[Main.current_car_id].random_lvl_max_parts;
                    }

                    // While recording, the max_parts and boss-flag header must be appended before
                    // Generate runs. That way later rolls start at index 2, where count_random
                    // begins reading.
                    if (!Main.current_level.is_random_lvl_test)
                    {
                        random_values.Add(max_parts);
                        random_values.Add(is_can_respawn_zombie_boss);
                    }
                }
                else
                {
                    if (random_values.Count > 0)
                    {
                        // Replay takes the header back from slots 0 and 1.
                        max_parts = random_values[0];
                        is_can_respawn_zombie_boss = random_values[1];
                    }
                    else
                    {
                        Main.DebugLogError("max_parts not loaded.");
                    }
                }

                if (road_manager != null)
                    road_manager.road_parts = new Transform[max_parts + 1];
            }

            if (Main.current_car_id < Main.I.cars.Length)
            {
                razlom_difficulty = Main.I.cars[Main.current_car_id].random_razlom_difficulty;
            }

            SetLvlSetting();
            Main.DebugLog("is_endless: " + is_endless + ", max_parts: " + max_parts + ", is_can_respawn_zombie_boss: " + is_can_respawn_zombie_boss);
            Generate();
            // A normal level is fully built at this point, so the component disables itself and
            // Update never runs for it.
            this.enabled = false;
        }
        else
        {
            // Endless mode always allows the boss and uses normal razlom difficulty; its
            // generation starts from Update.
            is_can_respawn_zombie_boss = 1;
            razlom_difficulty = RazlomDifficulty.normal;
        }
    }

    private void SetCurrentRazlom(RazlomDifficulty type)
    {
        razlom_difficulty = type;
    }

    private void SetLvlSetting()
    {
        // This pick does not go through MyRandom and is not recorded. Outside random-level tests
        // it is replaced by the setting stored on the level, so a saved level reuses its own
        // setting.
        lvl_setting = (LvlSetting)UnityEngine.Random.Range(0, lvl_settings_parts.Length);

        if (Main.current_level != null)
        {
            if (!Main.current_level.is_random_lvl_test)
            {
                lvl_setting = (LvlSetting)Main.current_level.GetRandomSetting();
            }
        }

        if (!is_endless)
        {
            if (lvl_setting == LvlSetting.LVL_FOREST)
            {
                RenderSettings.fog = false;
            }
            else
            {
                RenderSettings.fog = true;
            }

           
            // On ultra graphics the camera's vintage filter and its strength are matched to the
            // chosen setting.
            if (Main.GraphicsQuality == GFX.ULTRA)
            {
                if (Camera.main)
                {
                    var vintage_fast = Camera.main.GetComponent<Colorful.VintageFast>();

                    if (vintage_fast != null)
                    {
                        switch (lvl_setting)
                        {
                            case LvlSetting.LVL_DESERT:
                                vintage_fast.Filter = Colorful.InstragramFilter.F1977;
                                vintage_fast.Amount = 0.4f;
                                break;
                            case LvlSetting.LVL_CITY:
                                vintage_fast.Filter = Colorful.InstragramFilter.Nashville;
                                vintage_fast.Amount = 0.5f;
                                break;
                            case LvlSetting.LVL_FOREST:
                                vintage_fast.Filter = Colorful.InstragramFilter.Valencia;
                                vintage_fast.Amount = 0.8f;
                                break;
                            case LvlSetting.LVL_WINTER:
                                vintage_fast.Filter = Colorful.InstragramFilter.Hudson;
                                vintage_fast.Amount = 0.7f;
                                break;
                        }
                    }
                }

            }


        }

        // The chosen setting's backgrounds and sky are enabled and its particle effect is attached
        // to the camera. Every other setting's scenery is destroyed and its road texture unloaded.
        for (int i = 0; i < lvl_settings_parts.Length; i++)
        {
            if (i == (int)lvl_setting)
            {
                if (lvl_settings_parts[i].bg_near != null)
                {
                    lvl_settings_parts[i].bg_near.SetActive(true);
                }
                if (lvl_settings_parts[i].bg_far != null)
                {
                    lvl_settings_parts[i].bg_far.SetActive(true);
                }
                if (lvl_settings_parts[i].sky != null)
                {
                    lvl_settings_parts[i].sky.SetActive(true);
                }

                if(lvl_settings_parts[i].particle_effect != null && Camera.main != null && Main.GraphicsQuality != GFX.LOW)
                {
                    // The effect prefab's own position is used as an offset in camera space. The
                    // instance is then parented to the camera so it moves with it.
                    var pos = Camera.main.transform.TransformPoint(lvl_settings_parts[i].particle_effect.transform.position);
                    var po_go = Instantiate(lvl_settings_parts[i].particle_effect, pos, Quaternion.identity);
                    po_go.transform.SetParent(Camera.main.transform);
                    po_go.transform.localRotation = lvl_settings_parts[i].particle_effect.transform.rotation;
                }

            }
            else
            {
                if (lvl_settings_parts[i].bg_near != null)
                {
                    Destroy(lvl_settings_parts[i].bg_near);
                }
                if (lvl_settings_parts[i].bg_far != null)
                {
                    Destroy(lvl_settings_parts[i].bg_far);
                }
                if (lvl_settings_parts[i].sky != null)
                {
                    Destroy(lvl_settings_parts[i].sky);
                }


                if (lvl_settings_parts[i].road_material != null)
                {
                    Resources.UnloadAsset(lvl_settings_parts[i].road_material.mainTexture);
                }
            }
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Grows zombies by one slot holding another reference to zombies[5], so later MyRandom(0,
    /// zombies.Length) picks land on that entry more often. zombies needs at least six entries.
    /// Example: 8 entries become 9, and indices 5 and 8 hold the same object.
    /// </summary>
    private void AddFatZombieToArray()
    {
        var new_zombies = new GameObject[zombies.Length + 1];

        for (var i = 0; i < new_zombies.Length; i++)
        {
            if (i < zombies.Length)
            {
                new_zombies[i] = zombies[i];
            }
            else
            {
                new_zombies[i] = zombies[5];
            }
        }

        zombies = new_zombies;
    }

    /// <summary>
    /// Places the next part and whatever goes at its start, then calls itself until current_parts
    /// equals max_parts. Seam content depends on the previous part (last_part_id), checked in this
    /// order: endless checkpoint, finish before the last part, razlom or bus after a yama part, bus
    /// after part ids 21 or 19, otherwise runners or a boss. The number and order of MyRandom calls
    /// must match between recording and replay.
    /// </summary>
    private void Generate()
    {
        var is_end = false;
        var start_pos = current_part.transform.position;
        // start_pos is the seam where the new part begins, 140 units past the current part's
        // origin.
        start_pos.z += part_length;

        //Обстановка 
        if (last_part_id >= 0)
        {
            //чекпоинт
            if (is_endless && spawn_checkpoint > 0 && current_parts % spawn_checkpoint == 0)
            {
                RespawnCheckpoint(checkpoint, start_pos);
            }
            //финиш
            else if (!is_endless && current_parts == max_parts - 1)
            {
                is_end = true;
                RespawnCheckpoint(finish_go, start_pos);
            }
            //ЯМА
            else if (razlom != null && parts[last_part_id].is_yama)
            {

                // A razlom needs a roll above 20 (79 of 100 values) and, in a normal level, the
                // count must be under the cap; for example, max_parts 20 gives at most
                // RoundToInt(8) = 8. Otherwise a bus is placed at the seam.
                if (((!is_endless && razlom_count < Mathf.RoundToInt(max_parts / 2.5f)) || is_endless) && MyRandom(0, 100) > 20)
                {
                    RazlomType type;
                    Razlom current_razlom = null;

                    // Forest and winter settings, and a previous part of id 19, always get bombs.
                    if (lvl_setting == LvlSetting.LVL_FOREST || lvl_setting == LvlSetting.LVL_WINTER || last_part_id == 19)
                    {
                        type = RazlomType.bombs;
                    }
                    else
                    {
                        type = (RazlomType)MyRandom(0, 2);
                    }

                    switch (type)
                    {
                        case RazlomType.bombs:
                            current_razlom = razlom_bombs;
                            break;
                        case RazlomType.yama:
                            if (razloms_yama.Length > (int)razlom_difficulty)
                            {
                                current_razlom = razloms_yama[(int)razlom_difficulty];
                            }
                            else
                            {
                                Main.DebugLogError("yama not loaded.");
                            }
                            break;
                        default:
                            break;
                    }

                    if(current_razlom != null)
                    {
                        var go = Instantiate(current_razlom.prefab, start_pos, Quaternion.identity);
                        go.transform.SetParent(current_part_trans);
                        // Pushes the new part's start past the razlom, so the gap is inserted
                        // ahead of the next part instead of overlapping it.
                        start_pos.z += current_razlom.length;
                        razlom_count++;

                        if(type == RazlomType.bombs)
                        {
                            var rrb = go.GetComponent<RazlomRoadBombs>();
                            if(rrb != null)
                            {
                                // Bomb layout follows the car's razlom difficulty, and the piece
                                // takes the setting's road material.
                                rrb.RespawnBombs(razlom_difficulty);
                            }

                            if ((int)lvl_setting < lvl_settings_parts.Length)
                            {
                                go.GetComponent<Renderer>().material = lvl_settings_parts[(int)lvl_setting].road_material;
                            }
                        }
                    }
                    else
                    {
                        Main.DebugLogError("current_razlom is null!");
                    }
                }
                else
                {
                    var new_pos = start_pos + Vector3.up * bus.offset_y;
                    // Obstacles are centred on x = 0 and raised by their own offset_y.
                    new_pos.x = 0;
                    Instantiate(bus.go, new_pos, bus.go.transform.rotation);
                }

            }
            else if (last_part_id == 21 || last_part_id == 19)
            {
                var new_pos = start_pos + Vector3.up * bus.offset_y;
                new_pos.x = 0;
                Instantiate(bus.go, new_pos, bus.go.transform.rotation);
            }
            //Зомби бегун
            else
            {
                // RespawnZombieBoss places a boss when one is allowed and the ground is level;
                // otherwise it places a group of runners.
                RespawnZombieBoss(start_pos, zombie_run);
            }
        }

        var has_special_part = false;
        GameObject current_go;

        // Карта
        if (!is_endless && !is_already_special_spawned && current_parts > 4 && current_parts < max_parts - 1 && MyRandom(0, 100) > 60)
        {
            has_special_part = true;
            is_already_special_spawned = true;
            current_go = additional_parts[MyRandom(0, additional_parts.Length)].go;
            // last_part_id is set to 0, so the next seam is decided from parts[0].is_yama and
            // GetRandomPart rejects only id 0 as a repeat.
            last_part_id = 0;
        }
        else
        {
            var part_id = GetRandomPart();
            last_part_id = part_id;
            current_go = parts[part_id].go;
        }
        
        // On the first call current_part is still the scene's starting part, so it gets the
        // setting's road material here.
        if (current_parts == 0 && (int)lvl_setting < lvl_settings_parts.Length)
        {
            current_part.GetComponent<Renderer>().material = lvl_settings_parts[(int)lvl_setting].road_material;
        }

        if (!is_endless)
        {
            // From the third generated part on, the previous part is deactivated before it is
            // replaced as current_part.
            if (current_parts >= 2)
            {
                current_part.SetActive(false);
            }
        }

        current_part = Instantiate(current_go, start_pos, Quaternion.identity);

        if (has_special_part)
        {
            // Special part instances are forced active whatever their prefab's active state.
            current_part.SetActive(true);
        }

        current_part_trans = current_part.transform;
        current_parts++;

        if (!is_endless)
        {
            // Each name gains a prefix of current_parts + 1; for example, the third generated part
            // becomes 4_ followed by its name. road_parts stores it at index current_parts.
            current_part.name = (current_parts + 1) + "_" + current_part.name;
            if (road_manager != null)
                road_manager.road_parts[current_parts] = current_part_trans;
        }

        // Part id 3 keeps its own material; every other part takes the setting's road material
        // when one exists.
        if ((int)lvl_setting < lvl_settings_parts.Length && last_part_id != 3 && lvl_settings_parts[(int)lvl_setting].road_material != null)
        {
            current_part.GetComponent<Renderer>().material = lvl_settings_parts[(int)lvl_setting].road_material;
        }

        //фаты в массив
        if (current_parts % (max_parts / 3) == 0)
        {
            AddFatZombieToArray();
        }


        // зомби

        if (!is_end)
        {
            if (has_special_part)
            {
                var special_part = current_part.GetComponent<SpecialRandomPart>();

                if (special_part != null)
                {
                    special_part.MoveTramplins(razlom_difficulty);
                    RespawnZombieOnSpecialPart(special_part.zombies_respawn_area);
                }
            }
            else
            {
                RespawnZombie(start_pos);
            }
        }


        //регенерация
        if (current_parts < max_parts)
            Generate();
        else
        {
            is_endless_already_generating = false;

            if (!is_endless)
            {
                SavePath();
            }
        }
    }

    // Сохранить информацию о пути трассы
    private void SavePath()
    {
        if (Main.current_level != null && !Main.current_level.is_random_lvl_test)
        {
            var random_levl_values = random_values;

            if (random_levl_values.Count > 0)
            {

                StringBuilder arrayData = new StringBuilder("[");

                for (int i = 0; i < random_levl_values.Count; i++)
                {
                    if (i > 0)
                    {
                        arrayData.Append(",");
                    }

                    arrayData.Append(random_levl_values[i]);
                }

                arrayData.Append("]");
                string serializedArray = arrayData.ToString();
                Main.current_level.SetRandomLevelPath(serializedArray);
            }
        }
    }

    //ЗАМЕНА РАНДОМА
    private int MyRandom(int _min, int _max)
    {
        var result = 0;

        if (is_random_path)
        {
            result = UnityEngine.Random.Range(_min, _max);
            if (!is_endless)
            {
                if (Main.current_level != null && !Main.current_level.is_random_lvl_test)
                    random_values.Add(result);
            }

        }
        else
        {
            if (count_random < random_values.Count)
            {
                result = random_values[count_random];
                count_random++;
            }
            else
            {
                Main.DebugLogError("random error!!");
            }
        }

        return result;
    }

    /// <summary>
    /// Works in hundredths. For example, MyRandom(1f, 3.5f) draws an int from 100 to 349, say 237,
    /// records 237 and returns 2.37; replay divides the stored int by 100 the same way.
    /// </summary>
    private float MyRandom(float _min, float _max)
    {
        var result = 0f;

        if (is_random_path)
        {
            result = UnityEngine.Random.Range((int)(_min * 100), (int)(_max * 100));
            if (!is_endless)
            {
                if (Main.current_level != null && !Main.current_level.is_random_lvl_test)
                    random_values.Add((int)result);
            }

        }
        else
        {
            if (count_random < random_values.Count)
            {
                result = random_values[count_random];
                count_random++;
            }
            else
            {
                Main.DebugLogError("random error!!");
            }
        }

        return result / 100;
    }


    /// <summary>
    /// Rolls up to 10 times, rejecting a repeat of last_part_id, id 3 outside the desert, and id 19
    /// or the last index in forest or city. If all 10 rolls are rejected, the tenth is returned
    /// anyway. Every roll uses one MyRandom value, so replay also reproduces the rejections.
    /// </summary>
    private int GetRandomPart()
    {
        var id = 1;

        for (var i = 0; i < 10; i++)
        {
            id = MyRandom(0, parts.Length);

            if (last_part_id == id ||
                (id == 3 && lvl_setting != LvlSetting.LVL_DESERT) ||
                ((id == 19 || id == parts.Length - 1) &&
                                (lvl_setting == LvlSetting.LVL_FOREST ||
                                            lvl_setting == LvlSetting.LVL_CITY)))
                continue;

            return id;
        }

        return id;
    }

    private void RespawnCheckpoint(GameObject go, Vector3 start_pos)
    {
        // x comes from the checkpoint prefab even when finish_go is placed; y is fixed at -0.45
        // and z is the seam.
        var new_pos = checkpoint.transform.position;
        new_pos.y = -0.45f;
        new_pos.z = start_pos.z;

        if (go != null)
        {
            Instantiate(go, new_pos, go.transform.rotation);
        }
    }

    /// <summary>
    /// Walks the part in slots starting 10 units after the seam and casts a ray down at each one to
    /// place an obstacle, a trampling group, a boss or a single zombie. With 20 parts and
    /// current_parts 10, Lerp(30, 60, 0.5) = 45, so spacing is 110 / 45 ≈ 2.44 and there are about
    /// 45 slots, each jittered by up to ±0.98. How many MyRandom calls happen depends on the
    /// raycast hits, so replay stays aligned only if the same ground is hit.
    /// </summary>
    private void RespawnZombie(Vector3 start_pos)
    {
        var start_blank = 10;
        var rate = (int)Mathf.Lerp(min_rate_spawn, max_rate_spawn, current_parts / (float)max_parts);
        float length = (part_length - start_blank * 3);
        var repeat_lenght = length / rate;
        var last_respawn = 0;
        var min_repeat_obs = 5;
        is_possible_respawn_boss = false;

        //РАЗМЕЩЕНИЕ ПРЕПЯТСТВИЙ
        RaycastHit hit;
        var count_respawn_boss = 0;
        var max_respawn_boss = 2;
        //препядствия

        for (var i = 0; i < (int)(length / repeat_lenght); i++)
        {
            var ray_pos = new Vector3(MyRandom(-0.4f, 0.65f), 15,
                start_pos.z + start_blank + repeat_lenght * i
                                    + MyRandom(-repeat_lenght / 2.5f, repeat_lenght / 2.5f));


            if (Physics.Raycast(ray_pos, -Vector3.up, out hit, 30, 1 << (int)PhysicsLayer.Ground))
            {
                var angle = Vector3.Angle(hit.normal, Vector3.up);

                // Slopes over 20 degrees get nothing.
                if (angle > 20)
                {
                    continue;
                }
                //бочка или ящик
                else if (angle < 4 && i - last_respawn > min_repeat_obs)
                {
                    // Outside winter the last two barrels_boxes entries are excluded.
                    var max_length = lvl_setting == LvlSetting.LVL_WINTER ? barrels_boxes.Length : barrels_boxes.Length - 2;
                    var random_obs = MyRandom(0, max_length);
                    var new_pos = hit.point + Vector3.up * barrels_boxes[random_obs].offset_y;
                    new_pos.x = 0;

                    Instantiate(barrels_boxes[random_obs].go, new_pos, barrels_boxes[random_obs].go.transform.rotation);
                    last_respawn = i;
                    i = i + 4;
                }
                //объект
                else
                {
                    // MyRandom(0, 100) > 60 holds for 39 of 100 values.
                    var trambling = (MyRandom(0, 100) > 60);
                    //тремблинги
                    if (trambling)
                    {
                        RaycastHit hit_trambling;
                        // Places 3 to 6 zombies, each 1 to 3.5 units further along z. The group
                        // stops early at the first missing ground or any slope of 40 degrees or
                        // more.
                        var random_count = MyRandom(3, 7);
                        var dist = 0f;
                        for (int j = 0; j < random_count; j++)
                        {
                            var zombie_random = MyRandom(0, zombies.Length);
                            dist += MyRandom(1f, 3.5f);
                            var ray_pos_trambling = new Vector3(MyRandom(-0.4f, 0.65f), hit.point.y + 7,
                                hit.point.z + dist);

                            if (Physics.Raycast(ray_pos_trambling, -Vector3.up, out hit_trambling, 30, 1 << (int)PhysicsLayer.Ground))
                            {
                                var angle_trambling = Vector3.Angle(hit_trambling.normal, Vector3.up);

                                if (angle_trambling < 40)
                                {
                                    InstanceZombie(zombies[zombie_random], hit_trambling.point + Vector3.up * 2,
                                        zombies[zombie_random].transform.rotation);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        // Skips the slots the group covers and lets the next suitable slot take a
                        // boss.
                        i = i + random_count + 6;
                        is_possible_respawn_boss = true;

                    }
                    //Босса на препятствие
                    else if (is_possible_respawn_boss && last_part_id != 3 && count_respawn_boss < max_respawn_boss)
                    {
                        if (RespawnZombieBoss(hit.point, zombies[5]))
                        {
                            count_respawn_boss++;
                            i = i + 4;
                        }
                        is_possible_respawn_boss = false;
                    }
                    //На рандомное препятствие
                    else
                    {
                        var zombie_random = MyRandom(0, zombies.Length);
                        InstanceZombie(zombies[zombie_random], hit.point + Vector3.up * 4,
                            zombies[zombie_random].transform.rotation);

                        is_possible_respawn_boss = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each non-null area collider, samples up to 30 slots 3 units apart, from the bounds' min
    /// z while still below max z. A random zombie is dropped wherever the ray finds ground, and the
    /// area's object is then destroyed.
    /// </summary>
    public void RespawnZombieOnSpecialPart(Collider[] respawn_areas)
    {
        RaycastHit hit;

        for (var i = 0; i < respawn_areas.Length; i++)
        {
            if (respawn_areas[i] != null)
            {
                var min_b = respawn_areas[i].bounds.min;
                var max_b = respawn_areas[i].bounds.max;
                var rate = 3;

                for (var j = 0; j < 30; j++)
                {
                    if (min_b.z + rate * j < max_b.z)
                    {
                        var ray_pos = new Vector3(MyRandom(-0.4f, 0.65f), 15,
                            min_b.z + rate * j + MyRandom(-rate / 3f, rate / 3f));

                        if (Physics.Raycast(ray_pos, -Vector3.up, out hit, 30, 1 << (int)PhysicsLayer.Ground))
                        {
                            var zombie_random = MyRandom(0, zombies.Length);
                            InstanceZombie(zombies[zombie_random], hit.point + Vector3.up * 4,
                                zombies[zombie_random].transform.rotation);
                        }
                    }
                    else
                    {
                        break;
                    }
                }

                Destroy(respawn_areas[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Checks the ground at x = 0 at pos.z and at 5, 10 and 15 units back. If any hit differs in
    /// height from the first by more than 0.5, the spot is not free. The result reports only this
    /// flatness check, not whether a boss was spawned.
    /// </summary>
    private bool RespawnZombieBoss(Vector3 pos, GameObject alternative_zombie)
    {
        var free_place = true;
        var first_ground_y = 0f;
        var pos_for_sign = Vector3.zero;

        for (int i = 0; i < 4; i++)
        {
            var new_pos = new Vector3(0, 15, pos.z - 5 * i);

            RaycastHit hit;
            if (Physics.Raycast(new_pos, -Vector3.up, out hit, 30, 1 << (int)PhysicsLayer.Ground))
            {
                if (i == 0)
                {
                    // A missed ray is skipped; if the first ray misses, first_ground_y stays 0 and
                    // later hits are compared with 0.
                    first_ground_y = hit.point.y;
                }
                else if (first_ground_y - hit.point.y > 0.5f || first_ground_y - hit.point.y < -0.5f)
                {
                    free_place = false;
                    break;
                }

                if (i == 3)
                {
                    pos_for_sign = hit.point;
                }

            }
        }

        var z_offset = 0.2f;
        var new_boss_pos = new Vector3(0, pos.y + 5, pos.z + z_offset);
        // The sign goes at the hit 15 units back; if that ray missed, pos_for_sign is still the
        // zero vector.
        var new_sign_pos = new Vector3(2.5f, pos_for_sign.y - 0.5f, pos_for_sign.z);

        if (is_can_respawn_zombie_boss == 1 && free_place)
        {
            InstanceZombie(zombie_boss, new_boss_pos, zombie_boss.transform.rotation);
            GameObject new_sign = Instantiate(sign_zombie_boss, new_sign_pos,
                sign_zombie_boss.transform.rotation);

            new_sign.transform.SetParent(current_part_trans);
        }
        else if (alternative_zombie == zombie_run)
        {
            // Places 1 to 3 runners at x 0.4, each 1 to 2.5 units further along z than the last.
            for (int i = 0, run_zombies_count = MyRandom(1, 4); i < run_zombies_count; i++)
            {
                new_boss_pos.z = new_boss_pos.z + MyRandom(1f, 2.5f);
                new_boss_pos.x = 0.4f;
                InstanceZombie(alternative_zombie, new_boss_pos, alternative_zombie.transform.rotation);
            }
        }
        else
        {
            InstanceZombie(alternative_zombie, new_boss_pos, alternative_zombie.transform.rotation);
        }

        return free_place;
    }

    /// <summary>
    /// Parents each zombie to the current part, so it becomes inactive when the part is
    /// deactivated. Counts it in count_all_zombies and calls SetPosition(true) through its
    /// accessor; boss instances are also allowed to revive.
    /// </summary>
    private void InstanceZombie(GameObject _prefab, Vector3 _pos, Quaternion _rot)
    {

        var zombie = Instantiate(_prefab, _pos, _rot, current_part_trans);
        count_all_zombies++;

        if (zombie != null)
        {
            var parts_accessor = zombie.GetComponent<ZombiePartsAccessor>();
            if (parts_accessor != null)
            {
                parts_accessor.zombie.SetPosition(true);

                if (_prefab == zombie_boss)
                {
                    parts_accessor.zombie.is_can_revive = true;
                }
            }
        }
    }

    /// <summary>
    /// Endless only: when the car's z passes the newest part's origin, max_parts grows by 3 and
    /// Generate builds three more parts. The flag blocks re-entry until that recursion finishes.
    /// </summary>
    private void Update()
    {
        //ЭНДЛЕСС
        if (is_endless && CarController.I != null && CarController.I.mytrans != null)
        {
            if (!is_endless_already_generating)
            {
                if (current_part_trans.position.z - CarController.I.mytrans.position.z < 0)
                {
                    is_endless_already_generating = true;
                    max_parts += 3;
                    Generate();
                }
            }
        }

    }

}
