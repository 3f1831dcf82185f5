/*
 * Switches which menu window is visible. Show hides any open child window and, unless it is
 * opening as a child, the current window. It then sets the shared menu elements for this window
 * (background dimmer, user panel, donate and starter-pack blocks, garage camera, Adunion4Unity
 * icons, banner), activates the window and records it in the static current, current_child and
 * last_window fields. These statics are shared by every WindowGUI, so order matters: the outgoing
 * window is still in current during the settings and last_window steps, and the per-window work
 * below reads last_window only after it is updated. IntegraCallback_Normal grants a coin or car
 * reward from AdVedioCallBack.integralId.
 */
using UnityEngine;
using System.Collections;

public partial class WindowGUI : MonoBehaviour {

    /* === Графический элемент GUI (окно) в игре === */

    //Ссылка на предыдущее окно (для кнопки НАЗАД)
    public WindowGUI back_window;

    /* === Статические переменные классы === */

    //Ссылка на камеру гаража
    public static Camera camera_garage;
    //Находится ли какое-либо окно в процессе анимирования (WindowSlide)
    public static bool is_slide_any_window;
    //Ссылка на текущее видимое графическое окно
    public static WindowGUI current;
    //Ссылка на текущее видимое дочернее графическое окно
    public static WindowGUI current_child;
    //Ссылка на последнее посещенное графическое окно (для кнопки НАЗАД)
    public static WindowGUI last_window;

    public bool isAnimation; //Анимировать ли это окно?
    public bool isBackground; //Затемнить ли фон, если окно становится видимым?
    public bool isShowUserPanel; //Отображать ли монетки и прочие элементы статуса пользователя
    /// <summary>
    /// Read only in Show: when the outgoing current window has this set, last_window keeps its
    /// older value, so the back button skips over this window.
    /// </summary>
    public bool isDontSaveLastWindow; //Не сохранять это окно как последнее.

    //Первая кнопка экрана, эта кнопка будет активировано при открытии экрана
    public GameObject default_button;

    //Отобразить окно
    public void Show(bool is_child = false)
    {
        Main.DebugLog("Try to show window_gui: " + this.gameObject.name);

        // Showing the window that is already current returns early, but only when no child window
        // is open; with a child open, the child is closed and this window is shown again.
        if (current == this && current_child == null) return;

        if (current_child != null)
        {
            current_child.Hide();
            current_child = null;
        }
        // A child window is shown on top of current, so current is only hidden for a non-child
        // Show.
        if (current != null && is_child == false) current.Hide();

        //Не показываем затемнение пока не требуется
        if (Menu.I.w_background.activeSelf && !isBackground)
            Menu.I.w_background.SetActive(false);

        //Отобразить UI игрока
        Menu.I.user_panel.SetActive(isShowUserPanel);

        //Если ранее окно с настройками было открыто - отправляем данные в БД сервера
        if (current == Menu.I.w_settings)
        {
            // current is still the outgoing window here, so this runs when settings is left for
            // any other window, including a second Show of settings itself after a child was open.
            Menu.I.Canvas_InputField.SetActive(false);
            if (BridgePHP.I != null) BridgePHP.I.ChangeNickname();
        }

        if (isShowUserPanel)
        {
            Menu.I.grand_total_points_icon.SetActive(this == Menu.I.w_map);
            Menu.I.grand_total_points_label.gameObject.SetActive(this == Menu.I.w_map);

            // On these platforms the donate button and starter pack block are always hidden,
            // whatever the window.
            if (BridgePHP.sn == SN_PLATFORM.PREMIUM || BridgePHP.sn == SN_PLATFORM.PREMIUM_NO_WWW || BridgePHP.sn == SN_PLATFORM.WEBGL_KONG || BridgePHP.sn == SN_PLATFORM.WEBGL_PORTALS || BridgePHP.sn == SN_PLATFORM.PC_INTEL || BridgePHP.sn == SN_PLATFORM.PC_GAMETOP || BridgePHP.sn == SN_PLATFORM.PC_STEAM)
            {
                Menu.I.donate_button.SetActive(false);
                Menu.I.starter_pack_block.SetActive(false);
            }
            else
            {
                bool show_donate_btn = false;

                // With a gamepad, the donate button shows on every window but the map once level 0
                // has points, and the starter pack is never shown; without one, the button needs
                // only the points, and the starter pack shows only in the garage while one of the
                // two pack flags is set.
                if (Menu.IsGamepadAvailable())
                {
                    show_donate_btn = (this != Menu.I.w_map) && Menu.I.levels[0].GetCurrentPoints() > 0;
                    Menu.I.starter_pack_block.SetActive(false);
                }
                else
                {
                    show_donate_btn = Menu.I.levels[0].GetCurrentPoints() > 0;
                    Menu.I.starter_pack_block.SetActive(this == Menu.I.w_garage && (Menu.is_starter_pack || Menu.is_special_pack_2));
                }

                Menu.I.donate_button.SetActive(show_donate_btn);
                if (show_donate_btn) Menu.I.DonateCoinsRewardCheckButton(false);
            }
        }

        //Если камера в гараже найдена
        if (camera_garage == null) camera_garage = Camera.main;
        // On the map the garage camera is switched off and the menu camera clears depth only; on
        // other windows the garage camera renders, and the menu camera clears depth only at high
        // graphics quality, otherwise nothing.
        if (camera_garage != null)
        {
            if (this == Menu.I.w_map)
            {
                camera_garage.enabled = false;
                Menu.I.cam_menu.clearFlags = CameraClearFlags.Depth;
            }
            else
            {
                camera_garage.enabled = true;
                if (Main.GraphicsQuality < GFX.HIGH)
                {
                    //Сбросить настройки камеры
                    Menu.I.cam_menu.clearFlags = CameraClearFlags.Nothing;
                }
                else
                {
                    Menu.I.cam_menu.clearFlags = CameraClearFlags.Depth;
                }
            }
        }


        Debug.Log("+++ gameObject:" + gameObject.name);
        // The ad calls below are chosen by the GameObject's name, not by the Menu.I window fields,
        // so renaming a window object in the scene changes which branch runs.
        Adunion4Unity.Instance.GetIntegralWallInfo();

        if (gameObject.name.Equals("main_menu"))
        {
            Adunion4Unity.Instance.HiddenVideoIcon();
            AdVedioCallBack.Instance.DoDelay("10");
            Adunion4Unity.Instance.ShowDoubleIcon("integral_icon", "20", 75, 10, 255, 142,false);
        }

        if (gameObject.name.Equals("complete"))
        {
            AdVedioCallBack.Instance.DoDelay("12");
            Adunion4Unity.Instance.ShowDoubleIcon("integral_icon", "20", 25, 95, 255, 142, false);
        }

        if (gameObject.name.Equals("exit"))
        {
            Adunion4Unity.Instance.HiddenVideoIcon();
            AdVedioCallBack.Instance.DoDelay("13");
        }

        if (gameObject.name.Equals("map"))
        {
            Adunion4Unity.Instance.HiddenVideoIcon();
            AdVedioCallBack.Instance.DoDelay("15");
            Adunion4Unity.Instance.ShowDoubleIcon("integral_icon", "20", 25, 95, 255, 142, false);
        }

        if (gameObject.name.Equals("garage"))
        {
           
            AdVedioCallBack.Instance.DoDelay("16");
            // garageShow is set true only by the garage window and false only by hp_info and
            // donate, so the other windows leave it unchanged.
            Adunion4Unity.garageShow = true;
        }

        if (gameObject.name.Equals("hp_info") || gameObject.name.Equals("donate"))
        {
            Adunion4Unity.garageShow = false;
            Adunion4Unity.Instance.HiddenVideoIcon();
        }

        if (gameObject.name.Equals("settings") || gameObject.name.Equals("achievements"))
        {
            Adunion4Unity.Instance.HiddenVideoIcon();
        }

        if (gameObject.name.Equals("loader") || gameObject.name.Equals("gameplay_gui"))
        {
            Adunion4Unity.Instance.HiddenVideoIcon();
        }



        //Show gameobject
        gameObject.SetActive(true);

        // last_window gets the window that was current before this call, or null if none was. The
        // garage branch below compares it to w_map.
        if (current == null || !current.isDontSaveLastWindow) last_window = current;
        if (!is_child)
            current = this;
        else
            current_child = this;

        //If need to animate window
        if (isBackground) Menu.I.w_background.SetActive(true);
        if (isAnimation) StartCoroutine(WindowSlide(SlideWindow.Show));

        //Check gamepad
        if (Menu.IsGamepadAvailable()) Menu.I.JoystickLoadBoxColliders(default_button);


        if (this == Menu.I.w_map)
        {
            Menu.is_load_map = false;
            // The map panel is hidden when no level is selected, or with a gamepad before the
            // selected level has had two clicks.
            if (Main.current_level == null || (Menu.IsGamepadAvailable() && Main.current_level_clicks < 2)) Menu.I.HideMapPanel(false);

            //Если окно на котором мы были сохранено, как окно вывода отзыва - присваиваем новое окно вывода.
            Menu.I.w_rate_me.back_window = this;
            // w_adv_zd1 may be unassigned, hence the null check; w_rate_me is assumed set.
            if (Menu.I.w_adv_zd1 != null) Menu.I.w_adv_zd1.back_window = this;

            Menu.I.UpdateMap();
            Menu.I.RefreshCoins();
            Menu.I.CheckSaveWindow();
        }
        else if (this == Menu.I.w_garage)
        {
            Menu.I.GarageBlockBG(false);
            Menu.I.w_rate_me.back_window = this;
            if (Menu.I.w_adv_zd1 != null) Menu.I.w_adv_zd1.back_window = this;

            // Only when arriving from the map is the car chosen by the level's kind. Checks run in
            // order: random, survive (car 7), extreme, halloween, then plain levels. Extreme level
            // id 15 gives car 2, allowed when at least 3 cars exist; plain level 3 gives car 2 and
            // needs at least 3 cars. A level outside these ranges keeps the current car.
            if (last_window == Menu.I.w_map)
            {
                if (Main.current_level.is_random_lvl == true)
                {
                    Main.current_car_id = Main.current_level.GetRandomCar();
                }
                else if (Main.current_level.is_survive == true)
                {
                    Main.current_car_id = 7;
                }
                else if (Main.current_level.is_extreme == true)
                {
                    if (Main.I.cars.Length >= (Main.current_level.id - 12))
                    {
                        Main.current_car_id = Main.current_level.id - 13;
                    }
                }
                else if (Main.current_level.is_halloween == true)
                {
                    if (Main.I.cars.Length >= (Main.current_level.id - 20))
                    {
                        Main.current_car_id = Main.current_level.id - 21;
                    }
                }
                else if (Main.I.cars.Length >= Main.current_level.id && Main.current_level.id > 0)
                    Main.current_car_id = Main.current_level.id - 1;
            }

            Menu.I.RefreshGarage();
            Menu.I.CheckSaveWindow();
        }
        else if (this == Menu.I.w_settings)
        {
            if (!Menu.IsGamepadAvailable())
                Menu.I.Canvas_InputField.SetActive(true);
        }
        else if (this == Menu.I.w_main_menu)
        {
            // CheckSaveWindow runs first and always. The menu music starts only when it returns
            // false, music is on, is_garage is set and the music is not already playing.
            if (!Menu.I.CheckSaveWindow() && Main.isMusic && Menu.is_garage && !SoundScript.MenuMusic.isPlaying)
                SoundScript.PlayMusic(SoundScript.MenuMusic, true);
        }

        // The banner is shown only on these five windows and hidden on every other window shown.
        if (this == Menu.I.w_bad_car ||
            this == Menu.I.w_exit ||
            this == Menu.I.w_fuel_low ||
            this == Menu.I.w_garage_no_money ||
            this == Menu.I.w_item_buy)
        {
            Menu.I.adv_contoller.AdMobShow();
        }
        else
        {
            Menu.I.adv_contoller.AdMobHide();
        }
    }


    //Скрыть окно, уменьшением прозрачности до 0
    public void Hide()
    {
        // Deactivates at once, with no fade or slide, and leaves current and current_child
        // unchanged; Show clears current_child itself after hiding it.
        gameObject.SetActive(false);
    }

    //Горизонтальное/вертикальное анимирование видимости/скрытия окна
    public IEnumerator WindowSlide(SlideWindow type)
    {
        // Nothing in this method sets the flag; it is only cleared at the end.
        if (is_slide_any_window) yield break;

        float final_pos_y = 0;
        // The window stops lower when a loaded banner takes more than 12 percent of the height:
        // complete at 0.35 and pause at 0.15, plus 0.1 when the aspect ratio is above 2 (complete
        // then ends at 0.45). Any other window ends at 0.
        if (Menu.is_adv_show_interstitial)
        {
            if (MyAdvertising.AdmobIsAdvLoaded && MyAdvertising.AdmobPercentHeight > 12)
            {
                if (this == Menu.I.w_complete)
                    final_pos_y = 0.35f;
                else if (this == Menu.I.w_pause)
                    final_pos_y = 0.15f;

                if (Main.aspect_ratio > 2f) final_pos_y += 0.1f;
            }
        }

        // Overrides any value set above, so the donate window with the rewarded block visible
        // always ends at 0.25.
        if (this == Menu.I.w_donate && Menu.I.donate_coins_rewarded.activeSelf)
            final_pos_y = 0.25f;

        float t = 0f;
        Transform trans = transform;
        Vector3 pos = trans.position;
        // Show starts at y 12 and Hide at y 0, and both ease to final_pos_y.
        pos.y = type == SlideWindow.Show ? 12 : 0;
        float initY = pos.y;
        trans.position = pos;

        float anim_length = 0.4f;
        // Uses real time, so the slide also runs while Time.timeScale is 0. For example, 0.1 s
        // after the start t = 1 - 0.3 / 0.4 = 0.25.
        float anim_end_time = Time.realtimeSinceStartup + anim_length;
        while (Time.realtimeSinceStartup < anim_end_time)
        {
            t = 1f - (anim_end_time - Time.realtimeSinceStartup) / anim_length;
            pos.y = Main.easeOutExpo(initY, final_pos_y, t);
            trans.position = pos;
            yield return null;
        }

        // The loop can exit with t just below 1, so the final position is set exactly.
        pos.y = final_pos_y;
        trans.position = pos;

        is_slide_any_window = false;

    }

    public void IntegraCallback_Normal()
    {
        // A first value of 1 adds the second value to the saved coins. Any other first value
        // unlocks car first value + 2. For example, 2 writes "car4" with the second value, sets
        // "c4" to 1, selects car 4 and toasts the Speedy name. Values other than 2, 3 and 4 all
        // get the Justice name in the toast.
        if (AdVedioCallBack.integralId[0] == 1)
        {
            Main.SET_SecurePlayersPrefs("co", Menu.GetCoins() + AdVedioCallBack.integralId[1]);
            Adunion4Unity.Instance.Toast("Congratulation! Get coin reward:" + AdVedioCallBack.integralId[1]);
        }
        else
        {
            string carName;

            switch (AdVedioCallBack.integralId[0])
            {
                case 2:
                    carName = "Speedy";
                    break;
                case 3:
                    carName = "Electric";
                    break;
                case 4:
                    carName = "Butcher";
                    break;
                default:
                    carName = "Justice";
                    break;
            }
            Debug.Log("+++ the integralId id:" + AdVedioCallBack.integralId[0] + " value:" + AdVedioCallBack.integralId[1]);
            PlayerPrefs.SetInt("car" + (AdVedioCallBack.integralId[0] + 2).ToString(), AdVedioCallBack.integralId[1]);//加新car到car list里
            Main.SET_SecurePlayersPrefs("c" + (AdVedioCallBack.integralId[0] + 2).ToString(),1);//设置车的可用状态
            Main.current_car_id = AdVedioCallBack.integralId[0] + 2;//car的种类
            Adunion4Unity.Instance.Toast("Congratulation! Unlock the  new car:" + carName);
        }
    }

}
