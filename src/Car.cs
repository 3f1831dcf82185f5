/*
 * Car is a serializable per-model record stored in Main.I.cars and indexed by car id. Its static
 * helpers keep per-car progress in Main's secure prefs under keys of "c" plus the id, with "sd"
 * added for the decal and "hp" for condition. Leaving out car_id uses Main.current_car_id. Car 8
 * is a special case: GetHP always returns min_hp and SetHP ignores it.
 */
using System;
using UnityEngine;

// Машина
[Serializable]
public class Car
{
    public string name;
    public GameObject prefab;
    public int price;
    public float upgrades_koef;
    public int random_lvl_max_parts = 20;
    public int default_hp = 3000;
    public static int min_hp = 20;
    public static int middle_hp = 40;
    public RazlomDifficulty random_razlom_difficulty;

    public bool is_tutorial_car; // доступна в обучении

    public bool is_car_available_cached; // Доступность Car.CurrentAvailable(), но кешированная
    public int last_hp; // Предыдущее значение GetHP перед SetHP

    public static Car Current
    {
        get
        {
            return Main.I.cars[Main.current_car_id];
        }
    }

    public static bool CurrentAvailable(int car_id = -1)
    {
        if (car_id == -1)
            car_id = Main.current_car_id;
        // A car counts as available if it is a tutorial car, its bought flag is nonzero, or
        // Menu.is_all_avaiable is set.
        if (Main.I.cars[car_id].is_tutorial_car ||
            (Main.GET_SecurePlayersPrefs("c" + car_id, 0) != 0) ||
            (Menu.is_all_avaiable))
            return true;
        return false;
    }

    public static void BuyCar(int car_id = -1)
    {
        if (car_id == -1)
            car_id = Main.current_car_id;
        Main.SET_SecurePlayersPrefs("c" + car_id, 1);
        // Updates the cache as well, so it matches the stored flag.
        Main.I.cars[car_id].is_car_available_cached = true;
    }

    public static int GetCurrentDecal(int car_id = -1)
    {
        if (car_id == -1)
            car_id = Main.current_car_id;
        // Returns -1 when no decal has been saved for that car.
        return Main.GET_SecurePlayersPrefs("c" + car_id + "sd", -1);
    }

    public static void SaveDecal(int decal_id)
    {
        Main.SET_SecurePlayersPrefs("c" + Main.current_car_id + "sd", decal_id);
    }

    public static int GetHP(int car_id = -1)
    {
        if (car_id == -1)
            car_id = Main.current_car_id;
        if (car_id == 8)
            return min_hp;
        // A car with no saved value reports 100.
        return Main.GET_SecurePlayersPrefs("c" + car_id + "hp", 100);
    }

    public static void SetHP(int value, int car_id = -1)
    {
        if (car_id == -1)
            car_id = Main.current_car_id;
        if (car_id == 8)
            return;
        // The previous value is kept before overwriting, so callers can compare old and new
        // condition.
        Main.I.cars[car_id].last_hp = GetHP(car_id);
        // Stored within min_hp..100. For example, 150 is saved as 100 and 5 is saved as 20.
        Main.SET_SecurePlayersPrefs("c" + car_id + "hp", Mathf.Clamp(value, min_hp, 100));
    }

    public static int GetLastCarID()
    {
        return Main.GET_SecurePlayersPrefs("car_last_id", 0);
    }

    public static void SetLastCarID(int car_id)
    {
        // An unavailable id is silently ignored, so the stored last car is always one that passed
        // the availability check when saved.
        if (CurrentAvailable(car_id))
            Main.SET_SecurePlayersPrefs("car_last_id", car_id);
    }

    public static int GetLastCarBoughtID()
    {
        return Main.GET_SecurePlayersPrefs("car_last_bought_id", -1);
    }

    public static void SetLastCarBoughtID()
    {
        Main.SET_SecurePlayersPrefs("car_last_bought_id", Main.current_car_id);
    }
}

public class CarPath
{
    public float y;
    public float z;
    public short a = 0;
}
