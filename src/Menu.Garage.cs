/*
 * Drives the garage, shop and map screens of the partial Menu class. RefreshGarage is the hub: it
 * decides whether the selected car is buyable, locked, barred by the current level mode or ready
 * to drive. It then sets the arrows, the GO button and the upgrades panel, and draws or animates
 * the car's HP. Coin changes go through AddCoins and DecreaseCoins, which write the secure "co"
 * pref and call back into RefreshGarage or RefreshCoins, which in turn refreshes shop items.
 * Purchased packs are re-applied from secure prefs by CheckDonateItems, and rewarded-video bonuses
 * keep their next-allowed times as DateTime strings in PlayerPrefs, read in RewardsInitOnStart and
 * compared against DateTime.Now.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;

public partial class Menu : MonoBehaviour
{
    /// <summary>
    /// Rebuilds the whole garage view for Main.current_car_id and ends by saving PlayerPrefs, so
    /// any pref changes made during the refresh are persisted. It is also called from AddCoins
    /// while the garage is open, so each coin gain redraws the screen.
    /// </summary>
    public void RefreshGarage()
    {
        Debug.Log("+++ current_car_id:" + Main.current_car_id + "\tavailiable:" + Car.CurrentAvailable());


        Adunion4Unity.Instance.GetIntegralWallInfo();
        Adunion4Unity.Instance.HiddenVideoIcon();

        if (Adunion4Unity.garageShow)
        {
            Adunion4Unity.Instance.ShowDoubleIcon("integral_icon", "20", 98, 20, 255, 142);
        }

        int cars_count = Main.I.cars.Length;

        if (arrow_car_prev != null)
        {
            arrow_car_prev.SetActive(Main.current_car_id != 0);
        }

        if (arrow_car_next != null)
        {
            // The next arrow is shown only while the id is below cars_count - 2. For example, with
            // 10 cars it appears for ids 0 to 7, so id 8 is the last one it leads to.
            arrow_car_next.SetActive(Main.current_car_id < cars_count - 1 - 1);
        }

        if (Main.current_car_id == 0)
        {
            arrow_car_prev.SetActive(false);
        }
        else
        {
            arrow_car_prev.SetActive(true);
        }

        Main.DebugLog("RefreshGarage. is_play_with_ghost: " + CarController.is_play_with_ghost);
        // Clears both hint animations so that only the checks below can turn them back on for this
        // car.
        is_anim_arrow_car_next = is_anim_arrow_car_prev = false;

        arrow_car_prev_ren.material.color = arrow_car_orig_color;
        arrow_car_next_ren.material.color = arrow_car_orig_color;
                
        // Restarts the time base that ShopItemsLightAnimation measures its pulse from.
        Main.start_realtime = Time.realtimeSinceStartup;

        if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.APP_STORE)
        {
            car_take_photo_garage.SetActive(false);
        }
        else
        {
            car_take_photo_garage.SetActive(false);
        }

        capture_video.SetActive(false);
        
        // This branch handles a car that is not yet available. is_buyable means it may be bought
        // now; otherwise it stays locked with a "[x]" hint text.
        if (!Car.CurrentAvailable())
        {
            bool is_buyable = false;
            // A car counts as unlockable when the level whose id equals the car id already has
            // points. For example, car 4 opens for purchase once level 4 has been scored.
            foreach (Level lvl in levels)
            {
                if (lvl.id == Main.current_car_id && lvl.GetCurrentPoints() > 0)
                {
                    is_buyable = true;
                }
            }

            // The video icon appears only for a car whose "carN" pref is 0, that is not car 0, and
            // that Adunion4Unity.ShowIconCar() points at. A pref of 1 switches to the 500-coins
            // icon instead.
            if (PlayerPrefs.GetInt("car" + Main.current_car_id, 0) == 0 && Main.current_car_id > 0 && Adunion4Unity.garageShow == true && Adunion4Unity.ShowIconCar() == Main.current_car_id)
            {
                Adunion4Unity.Instance.ShowVideoIcon();
                Adunion4Unity.coinsIcon = false;
            }
            else if (PlayerPrefs.GetInt("car" + Main.current_car_id, 0) == 1 && Adunion4Unity.garageShow == true)
            {
                Adunion4Unity.Instance.ShowVideoIcon("500coins_icon");
                Adunion4Unity.coinsIcon = true;
            }

            if (!is_buyable)
            {
                // A positive "carN" pref for cars 1 to 8 also allows buying, even without level
                // points.
                if (Main.current_car_id == 1 && PlayerPrefs.GetInt("car1", 0) > 0)
                {
                    is_buyable = true;
                }
                if (Main.current_car_id == 2 && PlayerPrefs.GetInt("car2", 0) > 0)
                {
                    is_buyable = true;
                }
                if (Main.current_car_id == 3 && PlayerPrefs.GetInt("car3", 0) > 0)
                {
                    is_buyable = true;
                }
                if (Main.current_car_id == 4 && PlayerPrefs.GetInt("car4", 0) > 0)
                {
                    is_buyable = true;
                }
                if (Main.current_car_id == 5 && PlayerPrefs.GetInt("car5", 0) > 0)
                {
                    is_buyable = true;
                }
                if (Main.current_car_id == 6 && PlayerPrefs.GetInt("car6", 0) > 0)
                {
                    is_buyable = true;
                }
                if (Main.current_car_id == 7 && PlayerPrefs.GetInt("car7", 0) > 0)
                {
                    is_buyable = true;
                }
                if (Main.current_car_id == 8 && PlayerPrefs.GetInt("car8", 0) > 0)
                {
                    is_buyable = true;
                }
            }

            if (is_buyable)
            {
                car_locked_block.SetActive(true);
                car_buy.SetActive(true);
                car_locked_label.gameObject.SetActive(false);
                car_create_price.text = Car.Current.price.ToString();
                upgrades_panel_main.SetActive(false);
                SetStatusButtonGO(butt_go, false);
                var tc = car_create_price.GetComponent<TextCentering>();
                if (tc != null)
                {
                    tc.Centering();
                }

                // When coins fall short of the price, the prev arrow is animated and
                // is_available_car_buy stays false. In that case the buy button is still drawn
                // white.
                if (GetCoins() < Car.Current.price)
                {
                    is_anim_arrow_car_prev = true;
                    is_available_car_buy = false;
                    car_buy_renderer.material.color = Color.white;
                }
                else
                {
                    is_available_car_buy = true;
                }
                
                if (IsGamepadAvailable() && current_button == null)
                {
                    JoystickSetNextButton(car_buy_renderer.gameObject);
                }
            }
            else
            {
                car_locked_block.SetActive(true);
                car_buy.SetActive(false);

                string car_lock_text = Translate.I.DoTranslate("LOCK_CAR_TEXT");
                car_lock_text = car_lock_text.Replace("[x]", Main.current_car_id.ToString());
                car_locked_label.text = car_lock_text;
                
                car_locked_label.gameObject.SetActive(true);
                upgrades_panel_main.SetActive(false);
                SetStatusButtonGO(butt_go, false);

                if (IsGamepadAvailable() && current_button == null)
                {
                    JoystickSetNextButton(car_buy_renderer.gameObject);
                }
            }
        }
        else if ((CarController.is_play_with_ghost && Main.current_level != null && Main.current_car_id != Main.current_level.id - 1) ||
            (Main.current_level != null && Main.current_level.is_random_lvl && !Main.current_level.is_random_lvl_test && Main.current_car_id != Main.current_level.GetRandomCar()) ||
            (Main.current_level != null && Main.current_level.is_extreme && Main.current_car_id != Main.current_level.id - 13) ||
            (Main.current_level != null && Main.current_level.is_halloween && Main.current_car_id != Main.current_level.id - 21))
        {
            car_locked_block.SetActive(true);
            car_buy.SetActive(false);
            car_locked_label.text = Translate.I.DoTranslate("LOCK_CAR_IN_THIS_MODE");
            car_locked_label.gameObject.SetActive(true);
            upgrades_panel_main.SetActive(true);
            SetStatusButtonGO(butt_go, false);
        }
        else
        {
            // Only this branch enables GO, so a locked or mode-barred car can never start a run.
            car_locked_block.SetActive(false);
            upgrades_panel_main.SetActive(true);
            SetStatusButtonGO(butt_go, true);

            if (IsGamepadAvailable())
            {
                if (current_button == null || !current_button.activeInHierarchy)
                {
                    JoystickSetNextButton(butt_go);
                }
            }
        }

        // Hints toward the car that matches the current level (car id = level.id - 1) when that
        // car is still locked, affordable and the level is not a survive level. For example, on
        // level 4 car 3 is wanted; from car 5 the prev arrow pulses, and from car 1 the next arrow
        // pulses.
        if (Main.current_level != null &&
            Main.current_level.id > 0 &&
            Main.current_level.id - 1 < Main.I.cars.Length &&
            Main.current_car_id != Main.current_level.id - 1 &&
            !Car.CurrentAvailable(Main.current_level.id - 1) &&
            GetCoins() >= Main.I.cars[Main.current_level.id - 1].price &&
            !Main.current_level.is_survive
            )
        {
            if (Main.current_car_id > Main.current_level.id - 1)
            {
                is_anim_arrow_car_prev = true;
            }
            else
            {
                is_anim_arrow_car_next = true;
            }
        }

        RespawnCar();
        RefreshCoins();

        // A drop in HP since last_hp was recorded is animated from the old value down to the new
        // one. is_now_animating_hp stops a second coroutine from starting while one is running. A
        // last_hp of 0 means nothing is recorded, so the current HP is drawn directly.
        int last_hp = Car.Current.last_hp;
        int current_hp = Car.GetHP();

        if ((last_hp != 0 && current_hp < last_hp) && !is_now_animating_hp)
        {
            DrawHP(last_hp);
            StartCoroutine(AnimateHP(last_hp, current_hp, Main.current_car_id));
        }
        else
        {
            DrawHP(current_hp);
        }


        PlayerPrefs.Save();
    }

    /// <summary>
    /// Scales the bar on x by the clamped ratio. For example, 40 of 100 gives a scale of 0.4 ×
    /// car_hp_progress_scale and a colour 40% of the way from red to hp_green_color_old.
    /// Out-of-range values clamp to an empty or full bar, but the text still shows the raw number.
    /// </summary>
    private void DrawHP(int _hp, int max_hp = 100)
    {
        float hp_percent = Mathf.Clamp(_hp / (float)max_hp, 0f, 1f);
        Vector3 scale = car_hp_progress.localScale;
        scale.x = hp_percent * car_hp_progress_scale;
        car_hp_progress.localScale = scale;

        // On Steam the block is hidden, but the bar scale above is still written.
        if (BridgePHP.sn == SN_PLATFORM.PC_STEAM)
        {
            car_hp_block.SetActive(false);
        }
        else
        {
            Color color = Color.Lerp(Color.red, hp_green_color_old, hp_percent);
            car_hp_value.text = _hp + "%";
            car_hp_progress.GetComponent<Renderer>().material.color = car_hp_value.GetComponent<Renderer>().material.color = color;
        }
    }

    /// <summary>
    /// Waits half a second, then lerps the shown HP over about 1.1 s of frame time. Mathf.Lerp
    /// clamps t to 1, so the last 0.1 s holds current_hp. The loop stops early if the player
    /// switches car.
    /// </summary>
    IEnumerator AnimateHP(int last_hp, int current_hp, int car_id)
    {
        is_now_animating_hp = true;
        yield return new WaitForSeconds(0.5f);

        float _time = 0;

        while (_time < 1.1f)
        {
            if (car_id != Main.current_car_id)
            {
                break;
            }

            int _hp = (int)Mathf.Lerp(last_hp, current_hp, _time);
            DrawHP(_hp);

            _time += Time.deltaTime;

            yield return null;
        }

        // Records current_hp as last_hp on the animated car, so the next RefreshGarage sees no
        // drop and draws the value without animating.
        Main.I.cars[car_id].last_hp = current_hp;

        is_now_animating_hp = false;
    }

    /// <summary>
    /// The collider decides whether the button can be clicked. The colour is separate: GO with no
    /// global fuel stays clickable but is shown in inactive_color. Every call also clears the GO
    /// attention state.
    /// </summary>
    public void SetStatusButtonGO(GameObject go, bool is_active)
    {
        go.GetComponent<Collider>().enabled = is_active;

        bool is_set_inactive_color = false;
        if (go == butt_go && Fuel.GetGlobalFuel() <= 0 && is_active)
        {
            is_set_inactive_color = true;
        }

        if (is_active && !is_set_inactive_color)
        {
            go.GetComponent<Renderer>().material.color = Color.white;
        }
        else
        {
            go.GetComponent<Renderer>().material.color = inactive_color;
        }

        is_go_after_attention = false;
        butt_go_attention.SetActive(false);
    }

    public void SetStatusButtonGHOST(bool is_active)
    {
        if (is_active)
        {
            map_go_with_ghost_ren.material.color = Color.white;
            // Restarting start_realtime gives any pulse measured from it a fresh phase when the
            // ghost button becomes active.
            Main.start_realtime = Time.realtimeSinceStartup;
        }
        else
        {
            map_go_with_ghost_ren.material.color = inactive_color;
        }
    }
        
    /// <summary>
    /// The donate window returns to the map when opened from the map, and to the garage otherwise.
    /// On IFREE it opens at once. Other platforms need Purchaser.I, and without it nothing is
    /// shown.
    /// </summary>
    private void DonateShow(GameObject button_go)
    {
        if (WindowGUI.current == w_map)
        {
            w_donate.back_window = WindowGUI.current;
        }
        else
        {
            w_donate.back_window = w_garage;
        }

        if (BridgePHP.sn == SN_PLATFORM.IFREE)
        {
            w_donate.Show();
        }
        else if (Purchaser.I != null)
        {
            Purchaser.I.InitializePurchasing();
            DonateCoinsRewardCheckButton(true);
            w_donate.Show();

            if (!Main.isLogs)
            {
                Main.AnalyticsDonateButtonClick();
            }
        }
    }

    /// <summary>
    /// Needs a DonateItem on the clicked object. Its id is passed to Adunion4Unity.Instance.Pay,
    /// and PayCallBack is registered with AdPayCallback to receive the result.
    /// </summary>
    public void DonateStart(GameObject donate_go)
    {
        DonateItem di = donate_go.GetComponent<DonateItem>();

        if (Purchaser.I != null && di != null)
        {
            Debug.Log("+++ donateId:" + di.id);

            Adunion4Unity.Instance.Pay(di.id);
            AdPayCallback.Instance.SetCallback(PayCallBack);
        }
        else
        {
            Main.DebugLogError("Purchaser.I is not Init!");
        }
    }

    /// <summary>
    /// Re-applies every bought pack from secure prefs. Call it after any purchase so that flags
    /// such as is_adv_show_interstitial, is_coins_doubler and Fuel.is_unlimit match what was
    /// bought.
    /// </summary>
    public void CheckDonateItems()
    {
        if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY)
        {
            // On Google Play, interstitials stay off only if the stored "dis_adv" value equals
            // dis_adv_key_value, which DisableAdv writes. Any other value or a missing key turns
            // them back on.
            if (Main.HAS_KeyPlayersPrefs("dis_adv") && Main.GET_SecurePlayersPrefs("dis_adv", 0) == dis_adv_key_value)
            {
                is_adv_show_interstitial = false;
            }
            else
            {
                is_adv_show_interstitial = true;
            }
        }
        else
        {
            is_adv_show_interstitial = true;
        }

        Main.DebugLog("is_adv_show_interstitial: " + is_adv_show_interstitial);

        foreach (DonateItem di in donate_items)
        {
            di.gameObject.SetActive(false);
        }
        // donate_items is rebuilt each time as the iOS items followed by the Android extras.
        // Because it is replaced rather than appended to, repeated calls don't grow the array.
        DonateItem[] donate_items_all = new DonateItem[donate_items_ios.Length + donate_items_android_additional.Length];
        Array.Copy(donate_items_ios, donate_items_all, donate_items_ios.Length);
        Array.Copy(donate_items_android_additional, 0, donate_items_all, donate_items_ios.Length, donate_items_android_additional.Length);
        donate_items = donate_items_all;

        foreach (DonateItem di in donate_items)
        {
            // Pack 2 is always hidden, and so is pack 1 when it sits on the object named "d1".
            if ((di.name == "d1" && di.id == "donate_pack_1") || di.id == "donate_pack_2")
            {
                di.gameObject.SetActive(false);
            }
            else
            {
                di.gameObject.SetActive(true);
            }
        }

        foreach (GameObject go in donate_remove_ads_levels)
        {
            go.SetActive(false);
        }

        bool is_thanks = false;
        // The purchase flag is read under each item's GameObject name, the same "d2"/"d3"/"d4"
        // keys that DonateFinishVK writes. The loop starts at 1, so the item at index 0 is never
        // marked bought here.
        for (int i = 1; i < donate_items.Length; i++)
        {
            bool is_active = Main.GET_SecurePlayersPrefs(donate_items[i].gameObject.name, 0) == 1;

            if (is_active)
            {
                is_thanks = true;
                donate_items[i].DisableItem();

                switch (donate_items[i].id)
                {
                    case "donate_pack_2":
                        DisableAdv();
                        break;
                    // Each bigger pack includes the smaller ones, so their items are disabled.
                    // Pack 3 covers pack 2, and pack 4 covers 2, 3 and 9 and also adds unlimited
                    // fuel.
                    case "donate_pack_3":
                        DisableAdv();
                        is_coins_doubler = true;

                        foreach (DonateItem di in donate_items)
                        {
                            if (di.id == "donate_pack_2")
                            {
                                di.DisableItem();
                            }
                        }
                        break;
                    case "donate_pack_4":
                        DisableAdv();
                        is_coins_doubler = true;
                        Fuel.is_unlimit = true;

                        if (Fuel.I != null)
                        {
                            // Unlimited fuel fills the tank by 99, cancels the pending "fuel"
                            // local notification and disables the fuel UI.
                            Fuel.I.IncreaseFuel(99);
                            if (MyNotifications.is_active == 1)
                            {
                                MyNotifications.PushLocalDelete("fuel", 3, true);
                            }
                            Fuel.I.FuelDisable();
                        }

                        foreach (DonateItem di in donate_items)
                        {
                            if (di.id == "donate_pack_2" || di.id == "donate_pack_3" || di.id == "donate_pack_9")
                            {
                                di.DisableItem();
                            }
                        }
                        break;
                    case "donate_pack_7":
                    case "donate_pack_8":
                        DisableAdv();
                        foreach (DonateItem di in donate_items)
                        {
                            if (di.id == "donate_pack_2")
                            {
                                di.DisableItem();
                            }
                        }

                        if (donate_items[i].id == "donate_pack_8")
                        {
                            is_magnet_pumpkins = true;
                        }
                        break;
                }
            }
        }

        if (donate_bottom_thanks_label != null && donate_bottom_adv_label != null)
        {
            // Google Play always shows the ads label. Other platforms show the thanks label only
            // when at least one pack was found bought.
            if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY)
            {
                donate_bottom_thanks_label.SetActive(false);
                donate_bottom_adv_label.SetActive(true);
            }
            else
            {
                donate_bottom_thanks_label.SetActive(is_thanks);
                donate_bottom_adv_label.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Turns interstitials off for this session. On Google Play it also stores the key that
    /// CheckDonateItems checks on later runs.
    /// </summary>
    public void DisableAdv()
    {
        is_adv_show_interstitial = false;

        if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY)
        {
            Main.SET_SecurePlayersPrefs("dis_adv", dis_adv_key_value);
        }
    }

    //---------------vk-------------------

    public void OnBalanceChangedVK() 
    {
        BridgePHP.I.StartUser(WWW_MODE.REFRESH_PROFILE);
    }

    /// <summary>
    /// Maps VK purchase ids to rewards. Ids 1 and 5 give coins, and ids 2 to 4 set the "d2" to "d4"
    /// flags, then CheckDonateItems applies their effects. Unknown ids do nothing.
    /// </summary>
    public void DonateFinishVK(int donate_id) 
    {
        switch (donate_id)
        {
            case 1:
                AddCoins(1000, "Purchase", null);
                Main.DebugLog("ProcessPurchase: SUCCESS. Product: 1000");
                break;
            case 5:
                AddCoins(5000, "Purchase", null);
                Main.DebugLog("ProcessPurchase: SUCCESS. Product: 5000");
                break;
            case 2:
                Main.SET_SecurePlayersPrefs("d2", 1);
                Main.DebugLog("ProcessPurchase: SUCCESS. Product: Remove Ads");
                CheckDonateItems();
                break;
            case 3:
                Main.SET_SecurePlayersPrefs("d3", 1);
                Main.DebugLog("ProcessPurchase: SUCCESS. Product: Coins Doubler + Remove Ads");
                CheckDonateItems();
                break;
            case 4:
                Main.SET_SecurePlayersPrefs("d4", 1);
                Main.DebugLog("ProcessPurchase: SUCCESS. Product: Remove Fuel + Coins Doubler + Remove Ads");
                CheckDonateItems();
                break;
        }
    }
    
    //---------------END---------------------

    public int MaxCoins()
    {
        return 99999;
    }

    public static int GetCoins()
    {
        return Main.GET_SecurePlayersPrefs("co");
    }

    /// <summary>
    /// Analytics are sent only when both item_type and item_id are non-null. The total is clamped
    /// to between 0 and MaxCoins.
    /// </summary>
    public void AddCoins(int value, string item_type, string item_id)
    {
        if (item_type != null && item_id != null)
        {
            Main.AnalyticsAddCoins(value, item_type, item_id);
        }

        int coins = Mathf.Clamp(GetCoins() + value, 0, MaxCoins());
        Main.SET_SecurePlayersPrefs("co", coins);

        if (is_garage)
        {
            coins_label.Anim();
            RefreshGarage();
        }
    }

    /// <summary>
    /// Unlike AddCoins, this always reports to analytics. Callers can pass is_refresh_coins = false
    /// to skip the label and shop refresh.
    /// </summary>
    public void DecreaseCoins(int value, string item_type, string item_id, bool is_refresh_coins = true)
    {
        Main.AnalyticsDecreaseCoins(value, item_type, item_id);

        int coins = Mathf.Clamp(GetCoins() - value, 0, MaxCoins());
        Main.SET_SecurePlayersPrefs("co", coins);
        coins_additional_label.Anim(value);

        if (is_refresh_coins)
        {
            RefreshCoins();
        }
    }

    /// <summary>
    /// Caches the reward colliders that the update and visibility methods use, and loads the four
    /// next-allowed times. A missing pref defaults to DateTime.MinValue, meaning the cooldown is
    /// already over.
    /// </summary>
    private void RewardsInitOnStart()
    {
        upgrade_rewarded_car_id = Car.GetLastCarBoughtID();

        coins_rewarded_button_collider = coins_rewarded_button.GetComponent<Collider>();
        donate_coins_rewarded_collider = donate_coins_rewarded.GetComponent<Collider>();

        try
        {
            // The times are parsed from DateTime.ToString() output. If one parse throws, the catch
            // leaves that time and any later ones at their previous values.
            coins_rewarded_next_time = DateTime.Parse(PlayerPrefs.GetString("reward_time", DateTime.MinValue.ToString()));
            donate_coins_rewarded_next_time = DateTime.Parse(PlayerPrefs.GetString("donate_reward_time", DateTime.MinValue.ToString()));
            revive_rewarded_next_time = DateTime.Parse(PlayerPrefs.GetString("revive_reward", DateTime.MinValue.ToString()));
            upgrade_rewarded_next_time = DateTime.Parse(PlayerPrefs.GetString("upgrade_reward", DateTime.MinValue.ToString()));
        }
        catch
        {
            Main.DebugLogError("Problems with RewardsInitOnStart");
        }
    }

    /// <summary>
    /// Compares the time left with now. Under one second re-enables the button, more than that
    /// shows a countdown such as 1h 5m 3s as "1:05:03", and a time already past just re-enables a
    /// disabled button. ts.Hours ignores whole days.
    /// </summary>
    private void CoinsRewardUpdate()
    {
        TimeSpan ts = coins_rewarded_next_time - DateTime.Now;
        if (ts.TotalSeconds >= 0)
        {
            if (coins_rewarded_button_collider != null)
            {
                if (ts.TotalSeconds < 1)
                {
                    if (!coins_rewarded_button_collider.enabled)
                    {
                        CoinsRewardSetLabel();
                        CoinsRewardButtonVisibility(true);
                        // This is the only place in this class that clears
                        // is_already_use_rewarded, allowing CoinsReward to pay again.
                        is_already_use_rewarded = false;
                    }
                }
                else
                {
                    coins_rewarded_label.text = string.Format("{0}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);

                    if (coins_rewarded_button_collider.enabled)
                    {
                        CoinsRewardButtonVisibility(false);
                    }
                }
            }
        }
        else if (coins_rewarded_button_collider != null && !coins_rewarded_button_collider.enabled)
        {
            CoinsRewardButtonVisibility(true);
        }
    }

    public void CoinsRewardSetLabel()
    {
        coins_rewarded_label.text = "+" + coins_rewarded + " " + Translate.I.DoTranslate("TO_REWARD");
    }

    /// <summary>
    /// is_already_use_rewarded stops a second payout before the button has been re-enabled. The
    /// next time is set to now plus zero hours and stored under "reward_time".
    /// </summary>
    public void CoinsReward()
    {
        if (!is_already_use_rewarded)
        {
            is_already_use_rewarded = true;
            coins_rewarded_next_time = DateTime.Now.AddHours(0);
            Main.SET_NormalPlayersPrefsString("reward_time", coins_rewarded_next_time.ToString());
            CoinsRewardButtonVisibility(false);

            complete_coins_label.text += "+" + coins_rewarded;
            AddCoins(coins_rewarded, "Commercial", "CommercialShown");
            SoundScript.PlaySound(SoundScript.Buy);
        }
    }

    public void DonateCoinsReward()
    {
        // Sets and stores the next time under "donate_reward_time", then rechecks the button
        // before crediting the fixed 500 coins.
        donate_coins_rewarded_next_time = DateTime.Now.AddHours(0);
        Main.SET_NormalPlayersPrefsString("donate_reward_time", donate_coins_rewarded_next_time.ToString());
        DonateCoinsRewardCheckButton(true);

        AddCoins(500, "Commercial", "CommercialShown");
        SoundScript.PlaySound(SoundScript.Buy);
    }

    /// <summary>
    /// Shows the countdown while the time is still ahead. Once it has passed, a full recheck runs,
    /// but only while the collider is disabled.
    /// </summary>
    private void DonateCoinsTimer()
    {
        TimeSpan ts = donate_coins_rewarded_next_time - DateTime.Now;
        if (ts.TotalSeconds >= 0)
        {
            donate_coins_rewarded_timer.text = string.Format("{0}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
        }
        else if (donate_coins_rewarded_collider != null && !donate_coins_rewarded_collider.enabled)
        {
            DonateCoinsRewardCheckButton(true);
        }
    }

    /// <summary>
    /// Stores the claim time under "fuel_reward", which FuelRewardCheckButton reads back. It then
    /// adds one fuel and leaves the low-fuel window if that window is open.
    /// </summary>
    public void FuelReward()
    {
        string key_f = "fuel_reward";
        DateTime key_v = DateTime.Now;
        key_v = key_v.AddHours(0);
        Main.SET_NormalPlayersPrefsString(key_f, key_v.ToString());

        Fuel.I.IncreaseFuel(1);

        if (w_fuel_low.gameObject.activeSelf)
        {
            GoToBackWindow();
        }

        rewarded_fuel.SetActive(false);
    }

    //--------- REVIVE

    public bool ReviveCooldown()
    {
        return true;
    }

    public void ReviveSetTime()
    {
        revive_rewarded_next_time = DateTime.Now.AddHours(0);
        Main.SET_NormalPlayersPrefsString("revive_reward", revive_rewarded_next_time.ToString());
    }

    /// <summary>
    /// Needs CarController.I. Hides the revive prompt and ends the run through FinishVoid.
    /// </summary>
    public void ReviveCancel()
    {
        if (CarController.I != null)
        {
            w_revive.Hide();
            CarController.I.FinishVoid();
        }
    }
    //---------END

    //---------UPGRADE

    private bool UpgradeRewardedCooldown()
    {
        // The time has passed when fewer than zero minutes remain. In the editor the cooldown is
        // always treated as over.
        TimeSpan ts = upgrade_rewarded_next_time.Subtract(DateTime.Now);
        if (ts.TotalMinutes < 0 || Application.isEditor)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Records the claim under "upgrade_reward", then calls BuyItem with true.
    /// </summary>
    public void UpgradeReward()
    {
        upgrade_rewarded_next_time = DateTime.Now.AddHours(0);
        Main.SET_NormalPlayersPrefsString("upgrade_reward", upgrade_rewarded_next_time.ToString());

        BuyItem(true);
    }

    /// <summary>
    /// Clears the chosen item and its stored index. Passing true also lets SetUpgradeRewardedItem
    /// pick again.
    /// </summary>
    private void ResetUpgradeRewardedItem(bool reset_init)
    {
        upgrade_rewarded_item = null;
        PlayerPrefs.DeleteKey("rewarded_item_id");

        if (reset_init)
        {
            is_init_upgrade_rewarded = false;
        }
    }

    /// <summary>
    /// Picks at most once per init, and only after the cooldown and when a rewarded ad is
    /// available. The choice is kept under "rewarded_item_id", so the same upgrade is offered
    /// across sessions.
    /// </summary>
    public void SetUpgradeRewardedItem()
    {
        if (is_init_upgrade_rewarded || !UpgradeRewardedCooldown() || !adv_contoller.IsRewardAvailable())
        {
            return;
        }

        Main.DebugLog("SetUpgradeRewardedItem. Current_car: " + upgrade_rewarded_car_id);

        if (upgrade_rewarded_car_id >= 0)
        {
            // Set before any pick, so no retry happens even when no candidate is found, until
            // ResetUpgradeRewardedItem(true).
            is_init_upgrade_rewarded = true;

            int rewarded_item_id = Main.GET_SecurePlayersPrefs("rewarded_item_id", 0);

            // A stored 0 is treated as "none chosen". An item at index 0 is therefore picked
            // afresh each time, while other indexes are reused if they are in range, and
            // out-of-range ones give null.
            if (rewarded_item_id == 0)
            {
                List<int> rewarded_list = new List<int>();

                for (int i = 0; i < shop_items.Length; i++)
                {
                    string item_button_name = shop_items[i].buy_button.name;
                    // Candidates are the "gun", "nit" and "wh" upgrades still at level 0 for
                    // upgrade_rewarded_car_id. One is chosen at random from them.
                    if (item_button_name == "gun" || item_button_name == "nit" || item_button_name == "wh")
                    {
                        int shop_level = shop_items[i].CurrentLvl(upgrade_rewarded_car_id);
                        if (shop_level == 0)
                        {
                            rewarded_list.Add(i);
                        }                        
                    }
                }

                if (rewarded_list.Count > 0)
                {
                    int random_index = new System.Random().Next(rewarded_list.Count);
                    rewarded_item_id = rewarded_list[random_index];
                    upgrade_rewarded_item = shop_items[rewarded_item_id];
                    Main.SET_SecurePlayersPrefs("rewarded_item_id", rewarded_item_id);
                }
            }
            else if (rewarded_item_id >= 0 && rewarded_item_id < shop_items.Length)
            {
                upgrade_rewarded_item = shop_items[rewarded_item_id];
            }
            else
            {
                upgrade_rewarded_item = null;
            }

            Main.DebugLog("Final Rewarded Item: " + (upgrade_rewarded_item != null ? upgrade_rewarded_item.buy_button.name : "NULL"));
        }
    }

    /// <summary>
    /// The fuel reward shows only when a rewarded ad is ready and the "fuel_reward" time has
    /// passed. When it shows, the low-fuel donate button moves 2.06 to the right to make room.
    /// </summary>
    private void FuelRewardCheckButton()
    {
        bool is_show_rewarded_fuel = false;

        if (adv_contoller.IsRewardAvailable())
        {
            string key_f = "fuel_reward";
            DateTime key_v = DateTime.MinValue;
            TimeSpan ts = DateTime.Parse(PlayerPrefs.GetString(key_f, key_v.ToString())) - DateTime.Now;

            if (ts.TotalMinutes < 0)
            {
                is_show_rewarded_fuel = true;
            }
        }

        rewarded_fuel.SetActive(is_show_rewarded_fuel);

        Vector3 temp_pos = donate_button_fuel_low.localPosition;        
        temp_pos.x = is_show_rewarded_fuel ? 2.06f : 0f;
        donate_button_fuel_low.localPosition = temp_pos;
    }

    /// <summary>
    /// Inactive means grey and a disabled collider, so the colour and clickability always change
    /// together.
    /// </summary>
    public void CoinsRewardButtonVisibility(bool is_active)
    {
        Color _color = Color.white;
        if (!is_active)
        {
            _color = Color.grey;
        }

        coins_rewarded_button.GetComponent<Renderer>().material.color = _color;
        coins_rewarded_label.color = _color;
        coins_rewarded_button_collider.enabled = is_active;
    }

    /// <summary>
    /// A full check hides the button and timer and then rebuilds them. The button is clickable only
    /// when the cooldown is over and an ad is ready, and it is shown grey with the timer while the
    /// cooldown runs. The donate attention mark follows is_active on every call.
    /// </summary>
    public void DonateCoinsRewardCheckButton(bool is_full_check = false)
    {
        bool is_active = false;

        if (is_full_check)
        {
            donate_coins_rewarded.SetActive(false);
            donate_coins_rewarded_timer.gameObject.SetActive(false);
        }

        bool is_bonus_label = false;
        TimeSpan ts = donate_coins_rewarded_next_time - DateTime.Now;

        if (ts.TotalMinutes < 0)
        {
            if (adv_contoller.IsRewardAvailable())
            {
                is_active = true;
            }
        }
        else
        {
            is_bonus_label = true;
        }

        if (is_full_check)
        {
            Color _color = Color.white;
            if (!is_active)
            {
                _color = Color.grey;
            }

            donate_coins_rewarded.SetActive(is_active || is_bonus_label);
            donate_coins_rewarded.GetComponent<Renderer>().material.color = _color;
            donate_coins_rewarded_collider.enabled = is_active;
            donate_coins_rewarded_timer.gameObject.SetActive(is_bonus_label);
        }

        donate_button_attention.SetActive(is_active);

        if (is_full_check)
        {
            donate_coins_rewarded_attention.SetActive(is_active);
        }
    }

    /// <summary>
    /// Writes the coin label and recentres it. In the garage it also refreshes shop prices and
    /// progress bars against the new balance.
    /// </summary>
    public void RefreshCoins()
    {
        coins_label.tm.text = GetCoins().ToString();
        var tc = coins_label.GetComponent<TextCentering>();
        if (tc != null)
        {
            tc.Centering();
        }

        if (WindowGUI.current == w_garage)
        {
            RefreshShopItems();
        }
    }

    /// <summary>
    /// Resets start_realtime so the shop pulse restarts in sync. In the garage it settles the
    /// rewarded upgrade before the items redraw, then shows the garage tutorial if it is needed.
    /// </summary>
    public void RefreshShopItems()
    {
        Main.start_realtime = Time.realtimeSinceStartup;

        if (WindowGUI.current == w_garage)
        {
            SetUpgradeRewardedItem();
        }

        foreach (ShopItem si in shop_items)
        {
            int gui_level = si.CurrentLvl();
            si.UpdateProgressBarAndPrice(gui_level);
        }

        Main.DebugLog("RefreshShopItems");

        if (WindowGUI.current == w_garage && IsNeedShowGarageTutorial())
        {
            ShowGarageTutorial();
        }
    }

    /// <summary>
    /// For each flagged item, PingPong over one unit gives k rising from 0 to 1 and back every 2
    /// seconds, blending white toward item_color_anim_3. The hovered item is also scaled by
    /// hover_color_transp. With a gamepad the pulse is off and the item is plain white.
    /// </summary>
    private void ShopItemsLightAnimation()
    {
        foreach (ShopItem si in shop_items)
        {
            if (si.is_need_color_animation)
            {
                if (!IsGamepadAvailable())
                {
                    float k = Mathf.PingPong(Time.realtimeSinceStartup - Main.start_realtime, 1);
                    
                    if (button_hover_ren == si.ren)
                    {
                        si.ren.material.color = Color.Lerp(Color.white * hover_color_transp, item_color_anim_3 * hover_color_transp, k);
                    }
                    else
                    {
                        si.ren.material.color = Color.Lerp(Color.white, item_color_anim_3, k);
                    }
                }
                else
                {
                    si.ren.material.color = Color.white;
                }
            }
        }
    }

    /// <summary>
    /// Updates every level marker and the grand total. With a gamepad, the panel of the current
    /// level refreshes only when current_level_clicks is 2.
    /// </summary>
    public void UpdateMap()
    {
        foreach (Level level in levels)
        {
            if (level == Main.current_level)
            {
                if (!IsGamepadAvailable() || (IsGamepadAvailable() && Main.current_level_clicks == 2))
                {
                    UpdateMapPanel(level);
                }
            }

            level.UpdateParams();

            if (level.id == 3)
            {
                // On IFREE and PC_INTEL, level 3 shows a lock overlay until the full game is
                // unlocked, but only while the level and its cursor are visible.
                if ((BridgePHP.sn == SN_PLATFORM.IFREE || BridgePHP.sn == SN_PLATFORM.PC_INTEL) && !is_unlock_full_game && level.gameObject.activeSelf && level.cursor_trans.gameObject.activeSelf)
                {
                    map_3lvl_locked.SetActive(true);
                }
                else
                {
                    map_3lvl_locked.SetActive(false);
                }
            }
        }

        Main.DebugLog("UpdateMap");
        grand_total_points_label.text = Level.GrandTotalPoints(true).ToString();
    }
}
