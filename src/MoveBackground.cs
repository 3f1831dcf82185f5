/*
 * Scrolls background layers along z with a tracked car. Constructor parts tile the track: the
 * first part of each type clones itself up to max_parts copies, each copy takes an index from a
 * shared per-type counter, and parts the car has passed jump max_parts slots ahead. Other parts
 * follow the car scaled by speed. SetTargetTransform clears the counters so later parts number
 * from 1.
 */
using UnityEngine;

public class MoveBackground : MonoBehaviour {
    public MoveType type;
    public float speed;

    public int length = 280;
    public int max_parts = 2;
    int start_offset_z = -20;

    Transform trans;
    public static Transform car_trans;

    public bool is_manual_index;
    public int index;
    public int move_index;
    public bool is_constructor;

    /// <summary>
    /// Parts started per MoveType value, shared by all instances; the count gives each new part its
    /// index.
    /// </summary>
    public static int[] count_parts = new int[4];
    bool already_copypaste;
    bool already_moved;
    Vector3 start_pos;
    Vector3 new_pos;
    bool is_first_part;

    public GameObject additional_object;
    public FloatingObject[] floating_objects;

    bool attach_to_camera;
    bool is_final_scene;
    public static bool is_final_scene_stopper = false;
    float final_scene_stopper_pos_z = 1726.6f;

    void Awake()
    {
        trans = transform;
        start_pos = trans.position;
    }

    void Start()
    {
        count_parts[(int)type]++;

        // Manual parts take index 1 when placed behind the origin, else 2.
        if (is_manual_index)
        {
            if (trans.position.z < 0)
            {
                index = 1;
                is_first_part = true;
            }
            else
            {
                index = 2;
            }
        }
        else
        {
            index = count_parts[(int)type];
            if(count_parts[(int)type] == 1)
            {
                is_first_part = true;
            }
        }

        // On screens wider than 1.8:1 the first part raises max_parts so more copies fill the
        // view.
        if (is_first_part && Main.current_level != null && Main.aspect_ratio > 1.8f)
        {
            if (type == MoveType.mountain && max_parts == 4)
            {
                max_parts=6;
            }
            else if (type == MoveType.backMountain)
            {
                LvlSetting lvl_setting = Main.current_level.is_random_lvl ? (LvlSetting)Main.current_level.GetRandomSetting() : Main.current_level.lvl_setting;
                if (lvl_setting == LvlSetting.LVL_FOREST || lvl_setting == LvlSetting.LVL_WINTER)
                {
                    max_parts = 3;
                }
            }
        }

        Decor();

        if (is_constructor)
        {
            GameObject go = GameObject.Find("finish");
            if (go) {
                Finish finish=go.GetComponent<Finish>();
                if (finish && finish.type == FinishType.space_rocket)
                {
                    is_final_scene = true;
                    is_final_scene_stopper = false;
                }
            }
        }
    }

    public static void SetTargetTransform(Transform tr)
    {
        count_parts = new int[4];
        car_trans = tr;
    }

	void Update () {
        // The skybox follows the camera while the game is over and is released when play resumes.
        if(type == MoveType.skybox)
        {
            if(!attach_to_camera && CarController.is_gameover)
            {
                attach_to_camera = true;
                trans.SetParent(Camera.main.transform);
            }
            else if (attach_to_camera && !CarController.is_gameover)
            {
                attach_to_camera = false;
                trans.SetParent(null);
            }
        }

        if (car_trans != null && !CarController.is_gameover)
        {
            new_pos = trans.position;

            if (is_constructor)
            {
                var is_stopper = is_final_scene && is_final_scene_stopper;
                if (!is_stopper) {
                    // e.g. length 280, index 2, move_index 0, car z 100, speed 0.5 gives -20 + 50
                    // + 280 = 310.
                    new_pos.z = start_offset_z + car_trans.position.z * speed + (index - 1 + move_index) * length;
                }

                if (is_final_scene && !is_final_scene_stopper)
                {
                    // A backMountain part reaching z 1726.6 sets the shared stopper, freezing all
                    // final-scene parts.
                    if (new_pos.z >= final_scene_stopper_pos_z && type == MoveType.backMountain)
                    {
                        is_final_scene_stopper = true;
                    }
                }
            }
            else
            {
                new_pos.z = (car_trans.position.z+start_pos.z+9) * speed;
            }

            trans.position = new_pos;

            if (is_constructor)
            {
                float car_offset = car_trans.position.z - trans.position.z;
                // Only the first part clones, once, making max_parts - 1 copies.
                if (!already_copypaste && is_first_part && count_parts[(int)type] < max_parts)
                {
                    for (int i = 1; i < max_parts; i++)
                    {
                        CreatePart();
                    }
                }
                else if (!already_moved && car_offset > length + 20)
                {
                    // e.g. 2 parts of length 280 jump ahead once the car leads this part by over
                    // 300.
                    already_moved = true;
                    MovePart();
                }
                else if (type == MoveType.backMountain && !already_moved && car_offset < -length * (max_parts - 1) + 18)
                {
                    // With length 280 and 2 parts, a backMountain part steps back once the offset
                    // drops below -262.
                    already_moved = true;
                    MovePartBack();
                }
            }
        }
    }

    void CreatePart()
    {
        already_copypaste = true;
        // Cancels the car term so the copy spawns past the current slot; each copy's Update then
        // repositions it from its own index.
        new_pos.z += length - car_trans.position.z * speed;
        Instantiate(this, new_pos, trans.rotation);
    }

    void MovePart()
    {
        already_moved = true;
        // Shifts the slot by max_parts lengths, past all the other parts.
        move_index += max_parts;

        Decor();

        foreach(var floating_object in floating_objects)
        {
            floating_object.ResetPosition();
        }

        already_moved = false;
    }

    void MovePartBack()
    {
        already_moved = true;
        move_index -= max_parts;
        already_moved = false;
    }

    void Decor()
    {
        if(additional_object != null)
        {
            // Every third slot shows it; e.g. index 2 plus move_index 4 gives 6, so it is active.
            additional_object.SetActive((index + move_index) % 3 == 0);
        }
    }
}
