/*
 * Shows one achievement entry. UpdateAchievement checks whether the entry is earned, either from a
 * stored completion flag or from live progress for its AchivType measured against levels, shop
 * items, cars or saved counters, and then sets the visual state through Status. Earning it stores
 * the flag under "a"+id and reports analytics; on Google Play it also unlocks the linked
 * achievement. Counters build up through the static SaveCount and are read back by GetCount, which
 * TranslateTM also uses for a red-to-green progress line.
 */
using UnityEngine;

public class Achievement : MonoBehaviour {

	public AchivType id;
    public bool is_check_in_PlayerPrefs;
    public int count;

    public TextMesh 
        additional_label_stat;    //для отображения статистики, напр., кол-во уничтоженных зомби, возможно, кол-во убитых птиц и т.д.

    public TextMesh title, desc;
    public Transform icon_trans;
    public Renderer circle_ren;

    public bool status;

    public string GPGSID = string.Empty, GCID = string.Empty;

    public static int total_completed = 0;

	void OnEnable () {
		TranslateTM ();
	}

	/// <summary>
	/// An active entry lifts the icon slightly in z (0.2 instead of 0.1) and swaps the circle
	/// material taken from Menu.I.
	/// </summary>
	void Status(bool is_active) {
		status = is_active;
		Vector3 _pos = icon_trans.localPosition;
		_pos.z = is_active ? 0.2f : 0.1f;
		icon_trans.localPosition = _pos;
        if (circle_ren != null)
            circle_ren.material = is_active ? Menu.I.ach_material_active : Menu.I.ach_material_inactive;
	}

	void AchieveObtain () {
        if (BridgePHP.I != null)
        {
            if (GPGSID != string.Empty)
            {
                if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY)
                {
                    BridgePHP.I.UnlockAchievement(GPGSID);
                }
            }
        }

		// Once this flag is stored, UpdateAchievement always takes its first branch and no longer
		// re-checks the conditions.
		Main.SET_SecurePlayersPrefs ("a" + (int)id, 1);
		Main.AnalyticsAchComplete ((int)id);
		Status (true);
	}

	public void UpdateAchievement () {
		// If the entry is already earned, this only shows the active state and, for counter-based
		// entries, refreshes the stat label.
		if (Main.GET_SecurePlayersPrefs ("a" + (int)id, 0) == 1) {
			Status (true);

            if (is_check_in_PlayerPrefs)
            {
                int cur_val = GetCount((int)id);

                if (additional_label_stat != null)
                    additional_label_stat.text = cur_val.ToString();
            }

		} else {
			switch (id) {
			case AchivType.ZOMBIES_KILL: //zombies kill
            case AchivType.FLIPS: //flips
            case AchivType.BIRDS_KILL: //birds kill
            case AchivType.WIN_GHOST: //win ghost
            case AchivType.CRASH_CAR: //car crash
            case AchivType.RANDOM_RACES: //random races
                if (is_check_in_PlayerPrefs)
                {
                    int cur_val = GetCount((int)id);

                    if (additional_label_stat != null)
                        additional_label_stat.text = cur_val.ToString();

                    // A count of zero means there is no threshold, so the entry shows its stat and
                    // its status is left unchanged.
                    if (count != 0)
                    {
                        if (cur_val >= count) AchieveObtain();
                        else Status(false);
                    }
                }
				break;
			case AchivType.FIRST_LVL: //First complete from level
				// Only the level with id 0 is checked; any points on it count as completion.
				foreach (Level _lvl in Menu.I.levels) {
					if (_lvl.id == 0) {
                        if (_lvl.GetCurrentPoints() > 0)
						    AchieveObtain ();
					    else Status(false);
					}
				}
				break;
			case AchivType.ANY_LVL_3_STARS: //3 stars on any level
                bool _possible = false;
				foreach (Level _lvl in Menu.I.levels) {
                    // Random levels are excluded, and the loop stops at the first other level that
                    // has points and 3 stars.
                    if (!_lvl.is_random_lvl && _lvl.GetCurrentPoints() > 0 && _lvl.GetCurrentStars(false) == 3)
                    {
                        _possible = true;
                        break;
                    }
				}
				if (_possible) AchieveObtain (); else Status(false);
				break;
			case AchivType.ALL_LVLS:
			case AchivType.ALL_STARS:
				bool _pos_all = true, _pos_all_3s = true;
				foreach (Level _lvl in Menu.I.levels) {
					// Levels 1 to 8 form the checked set. One unplayed level fails both checks and
					// ends the loop, while a level below 3 stars fails only ALL_STARS.
					if (_lvl.id > 0 && _lvl.id <= 8) {
                        if (_lvl.GetCurrentPoints() == 0) { _pos_all = false; _pos_all_3s = false; break; }
                        if (_lvl.GetCurrentStars(false) != 3) { _pos_all_3s = false; }
					}
				}

				if ((id == AchivType.ALL_LVLS && _pos_all) || (id == AchivType.ALL_STARS && _pos_all_3s)) AchieveObtain (); else Status(false);
				break;

			case AchivType.GRAND_TOTAL_POINTS: //grand total points
				if (Level.GrandTotalPoints (false) >= count) {
					AchieveObtain ();
				} else {
					Status(false);
				}

				break;
			case AchivType.UPGRADE_ALL_CARS: //all cars is upgraded
                bool _all_cars = true;
                // Every non-decal item must be at max level on every non-tutorial car. The inner
                // break only leaves the car loop, so later items are still scanned but cannot set
                // the flag back to true.
                foreach (ShopItem _item in Menu.I.shop_items)
                {
                    if (_item.is_decal) continue;

                    for (int c = 0; c < Main.I.cars.Length; c++)
                    {
                        Car _car = Main.I.cars[c];
                        if (_car.is_tutorial_car) continue;

                        if (_item.CurrentLvl(c) < _item.MaxLvl())
                        {
                            _all_cars = false;
                            break;
                        }
                    }
                }

                if (_all_cars) AchieveObtain(); else Status(false);

				break;
			case AchivType.DECAL_TUNING: //decal is tuned
                bool _decal_tuning = false;
                foreach (ShopItem _item in Menu.I.shop_items)
                {
                    if (!_item.is_decal) continue;

                    // Any decal item at level 1 on any car counts.
                    for (int c = 0; c < Main.I.cars.Length; c++)
                        if (_item.CurrentLvl(c) == 1)
                        {
                            _decal_tuning = true;
                            break;
                        }
                }

                if (_decal_tuning) AchieveObtain(); else Status(false);
				break;
			case AchivType.SURVIVE_DISTANCE: //survive
				foreach (Level _lvl in Menu.I.levels) {
					if (_lvl.is_survive) {
                        if (_lvl.GetDistance() >= count)
                        {
                            AchieveObtain();
                            break;
                        }
                        else Status(false);
                    }
				}
				break;
			}
		}
	}

    public static void SaveCount(int ach_id, int additional_value)
    {
        // Adding zero returns early without touching storage.
        if (additional_value == 0) return;
        int cur_val = GetCount(ach_id);
        // Counters are kept under "a"+id+"c", apart from the completion flag "a"+id; for example,
        // id 3 with 5 stored plus 2 writes 7 to "a3c".
        Main.SET_SecurePlayersPrefs("a" + ach_id + "c", cur_val + additional_value);
    }

    public static int GetCount(int ach_id)
    {
        int cur_val = 0;

        // Three types read progress from live data instead of a stored counter: survive distance
        // (the last survive level wins), total points, and stars summed over levels 1 to 8, where
        // eight levels at 3 stars give 24.
        if (ach_id == (int)AchivType.SURVIVE_DISTANCE)
            foreach (Level _lvl in Menu.I.levels)
            {
                if (_lvl.is_survive)
                {
                    cur_val = _lvl.GetDistance();
                }
            }
        else if (ach_id == (int)AchivType.GRAND_TOTAL_POINTS)
        {
            cur_val = Level.GrandTotalPoints(false);
        }
        else if (ach_id == (int)AchivType.ALL_STARS)
        {
            foreach (Level _lvl in Menu.I.levels)
            {
                if (_lvl.id > 0 && _lvl.id <= 8)
                {
                    cur_val += _lvl.GetCurrentStars(false);
                }
            }
        }
        else cur_val = Main.GET_SecurePlayersPrefs("a" + ach_id + "c", 0);

        return cur_val;
    }

	public void TranslateTM () {
		if (Translate.I!=null) {
			if (title!=null) {
				title.text = Translate.I.DoTranslate ("ACH_" + id.ToString());
			}

			if (desc!=null) {
				string _text = Translate.I.DoTranslate ("ACH_" + id.ToString() + "_DESC");

                int cur_val = GetCount((int)id);
                // For example, 5 of 10 gives 0.5, halfway from red to green; the progress line is
                // only appended when count is nonzero.
                float _proportion = Mathf.Clamp((float)cur_val / (float)count, 0, 1);

                Color _c = Color.Lerp(Color.red, Menu.I.green_color_achievement, _proportion);
                string _color = Main.ColorToHex(_c);

				if (count != 0) {
					// The "[x]" placeholder in the translated description becomes the target
					// count.
					_text = _text.Replace ("[x]", count.ToString ());
                    _text += "\n" + "<color=#" + _color + ">" + cur_val + "</color>/" + count;
				}

				Main.SetText (desc, _text, 4);
			}
		}
	}
}
