/*
 * Lists replays for the current level, either for all players or for social friends, and lets the
 * player pick one as a ghost. Each list is cached on the Level and reused for 60 seconds;
 * otherwise BridgePHP is asked to load it, and the response comes back through LoadReplayFromWWW,
 * which caches it and redraws. The friends path runs as a coroutine that first waits up to fifteen
 * seconds for a Facebook friend list request to finish before asking for friend replays.
 * FillReplayPanel builds one ReplayGUI row per visible entry, scrolled so the player's own entry
 * stays on screen. SelectReplay stores the clicked entry in the static current_replay and requests
 * its path when it has none.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class ReplayController : MonoBehaviour
{
    public static ReplayController I = null;

    Replay[] replay;
    public static Replay current_replay;
    public static ReplayType replay_type;
	public static bool is_loading = false;
	
	bool is_friends_replay = false;
	public static WWW wwwReplay;

    /// <summary>
    /// Separator between values in the string built by GenerateJsonPath; any reader must split on
    /// the same character.
    /// </summary>
    public const char split_char = 'i';
    
    void Start()
    {
		I = this;
    }

    public string GenerateJsonPath()
    {
        // Writes y and z rounded to two decimals plus a for every recorded point, all joined by
        // split_char with no trailing separator; example: y 1.234, z 5.678, a 3 gives
        // "1.23i5.68i3".
        var sb = new System.Text.StringBuilder(string.Empty);
        for (int i = 0; i < SplineController.path_recording.Count; i++)
        {
            sb.Append(Mathf.Round(SplineController.path_recording[i].y * 100f) / 100f);
            sb.Append(split_char);
            sb.Append(Mathf.Round(SplineController.path_recording[i].z * 100f) / 100f);
            sb.Append(split_char);
            sb.Append(SplineController.path_recording[i].a);
            if (i < SplineController.path_recording.Count - 1)
                sb.Append(split_char);
        }
        return sb.ToString();
    }

    //By game mode
    public void LoadReplay(Level lvl)
    {
		// Uses the cached list unless there is none or its 60-second reuse window set in
		// LoadReplayFromWWW has passed.
		if (lvl.replay == null || Time.time > lvl.replay_next_time_loading)
        {
			is_friends_replay = false;
            BridgePHP.I.StartUser(WWW_MODE.LOAD_REPLAYS, new object[] { lvl });
        }
        else
        {
            replay = lvl.replay;
			// A cached list is drawn only if the level is still the one being shown.
			if (Main.current_level != null && Main.current_level == lvl)
                FillReplayPanel();
        }
    }
	
    //By facebook friends
    public void LoadReplayFriendsStart()
    {
        Menu.I.LoadingCircle(false);
        // Stops any running friends coroutine so only one waits on social loads at a time.
        if (friends_coroutine != null)
            StopCoroutine(friends_coroutine);
        is_friends_coroutine_working = false;
        if (Main.current_level != null)
        {
            friends_coroutine = LoadReplayFriends(Main.current_level);
            StartCoroutine(friends_coroutine);
        }
    }

    public IEnumerator friends_coroutine;
    public static bool is_friends_coroutine_working;

    IEnumerator LoadReplayFriends(Level lvl)
    {
        is_friends_coroutine_working = true;

        if (lvl.replay_friends == null || Time.time > lvl.replay_next_time_loading_friends)
        {
            var delay = new WaitForSeconds(1);
            int timePassed = 0;
            int maxtimePassed = 15;

            // Reset here and compared with the number of social requests started below; with no
            // Facebook request the target is zero and the wait loop ends at once.
            loaded_social_count = 0;

            int max_loaded_social_count = 0;

            bool is_facebook_login = FacebookCombo.isSessionValid();
            if (Time.time > FacebookController.friends_ids_next_loading
				&& is_facebook_login)
			{
                max_loaded_social_count++;
                Menu.I.facebook_controller.GetFriends();
			}

            // Polls once a second for up to 15 seconds, showing the loading circle until every
            // started request is counted.
            while (timePassed < maxtimePassed)
            {
                bool is_all_loadings = 
                    loaded_social_count == max_loaded_social_count;

                Menu.I.LoadingCircle(!is_all_loadings);

                if (is_all_loadings)
                    break;

                yield return delay;
                timePassed++;
            }

            Menu.I.LoadingCircle(false);

            //Load friends only if LINK SocialNetwork is true
            if (
                (is_facebook_login && FacebookController.friends_ids != string.Empty) 
                || (Social.localUser.authenticated && BridgePHP.sid_ids != string.Empty))
            {
                is_friends_replay = true;
                BridgePHP.I.StartUser(WWW_MODE.LOAD_REPLAYS, new object[] { lvl, "is_friends_facebook_or_gpgs/gc" });
            }
            else 
            if (is_facebook_login && FacebookController.friends_ids == string.Empty && BridgePHP.sid_ids == string.Empty
                && Menu.I.replay_text_invite_friends != null)
				Menu.I.replay_text_invite_friends.SetActive(true);
        }
        else
        {
            replay = lvl.replay_friends;
			if (Main.current_level != null && Main.current_level == lvl)
                FillReplayPanel();
        }
        // Cleared on every path through the coroutine, including the cached one.
        is_friends_coroutine_working = false;
    }

    public void LoadReplayFromWWW(Level lvl, Replay[] replays, bool is_friends_replay)
    {
		if (is_friends_replay)
		{
            lvl.replay_friends = replays;
			// 30 × 2 gives a 60-second window during which LoadReplay and the friends coroutine
			// reuse this list.
			lvl.replay_next_time_loading_friends = Time.time + 30f * 2;
		}
		else
		{
            lvl.replay = replays;
			lvl.replay_next_time_loading = Time.time + 30f * 2;
		}
		
		// Shown only on the tab that asked for it, as the player may have switched tabs or levels meanwhile.
		if (Main.current_level != null && Main.current_level == lvl && Menu.replay_is_friends == is_friends_replay)
		{
			replay = replays;
			FillReplayPanel();
		}
    }

    public void ChangeReplayTab(bool is_friend)
    {
        Menu.replay_is_friends = is_friend;

        Menu.I.replay_tab_friends_bg.SetActive(Menu.replay_is_friends);
        Menu.I.replay_tab_all_bg.SetActive(!Menu.replay_is_friends);

        //coming_soon
        if (Menu.I.replay_facebook_login != null)
            Menu.I.replay_facebook_login.SetActive(false);
        if (Menu.I.replay_text_invite_friends != null)
            Menu.I.replay_text_invite_friends.SetActive(false);
        if (Menu.I.replay_coming_soon != null)
            Menu.I.replay_coming_soon.SetActive(false);

        if (is_friend)
        {
            CleanReplayPanel();

            // The login prompt is shown only when there is no valid Facebook session.
            Menu.I.replay_facebook_login.SetActive(
                !FacebookCombo.isSessionValid());

            LoadReplayFriendsStart();
        }
        else
        {
            if (Main.current_level != null)
                LoadReplay(Main.current_level);
        }

        // The ghost button stays off until SelectReplay finds a replay with a path.
        Menu.I.SetStatusButtonGHOST(false);
    }

    public void CleanReplayPanel()
    {
        foreach (Transform t in Menu.I.replay_lines_container.transform)
        {
            GameObject.Destroy(t.gameObject);
        }
    }

    private void FillReplayPanel()
    {  
        CleanReplayPanel();
        
        Menu.I.replay_title.SetActive(true);

        Menu.I.replay_panel.SetActive(true);

        const float step = 0.6f;
        const float replay_text_low_offset = 0.565f;

        var renderer = Menu.I.lvl_panel_replay_bg.GetComponent<Renderer>();
        float upperPart = renderer.bounds.size.y - step;

        // Rows that fit the background height: example, height 4 gives (4 − 0.6) / 0.565 ≈ 6.0, so
        // six rows.
        int maxCount = Mathf.Clamp(replay.Length, 
			0, (int)(upperPart / replay_text_low_offset));

        int player_pos = 0;
        int start_pos = 0;

        // ищем позицию юзера в replay
        for (int i = 0; i < replay.Length; i++)
        {
            if (BridgePHP.player.id == replay[i].user_id)
            {
                // Example: player at index 9 (position 10) with six rows gives start_pos 4, so
                // rows 4 to 9 show with the player last; the last match wins.
                player_pos = i + 1;
                if (player_pos > maxCount)
                {
                    start_pos = player_pos - maxCount;
                }
            }
        }

        //Склёпываем GUI линеечки рекордов
        int counter = 0;
        for (int i = start_pos; i < maxCount + start_pos; i++)
        {
            if (i < replay.Length)
            {
                float offsetY = 0.8f;
                float rise = 0.55f;
                // Each row sits 0.55 units below the previous one, starting 0.8 below the
                // container.
                var linePoint = Instantiate(Menu.I.replay_line_gui,
                    Menu.I.replay_lines_container.transform.TransformPoint(
                    Menu.I.replay_line_gui.transform.position.x,
                    -offsetY - (rise * counter), 0), Quaternion.identity);
                
                linePoint.name = "replay_line_gui";
                linePoint.transform.SetParent(Menu.I.replay_lines_container.transform);

                var linePointGUI = linePoint.GetComponent<ReplayGUI>();
                if (linePointGUI != null)
                {
                    string hilight_start = string.Empty, hilight_end = string.Empty;
                    if (BridgePHP.player.id != 0 && BridgePHP.player.id == replay[i].user_id)
                    {
						hilight_start = "<color=" + RatingController.orange_color + ">";
                        hilight_end = "</color>";
                    }

                    string input_name = replay[i].pos + ".  " + replay[i].name;
                    // Names of 17 characters or more, counting the rank prefix, are cut to 17 and
                    // followed by "..".
                    input_name = (input_name.Length >= 17) ? input_name.Substring(0, 17) + ".." : input_name;

                    linePointGUI.r_pos_name.text = hilight_start + input_name + hilight_end;
                    linePointGUI.r_points.text = hilight_start + replay[i].points + hilight_end;

                    linePointGUI.r_time.text =  hilight_start + 
                        string.Format("{0}:{1:00.00}", ((int)(replay[i].time / 100f) / 60), (replay[i].time / 100f) % 60) + hilight_end;
                    
                    linePointGUI.current_replay = replay[i];
                }
                counter++;
            }
        }

        // Called once all rows for this list are built.
        Menu.I.JoystickLoadBoxColliders(null);
    }

    public void SelectReplay(GameObject click_go)
    {
		// Clicks are ignored while BridgePHP is loading.
		if (BridgePHP.is_loading)
			return;
		
        var linePointGUI = click_go.GetComponent<ReplayGUI>();
        if (linePointGUI != null)
        {
            if (linePointGUI.current_replay != null)
            {
               current_replay = linePointGUI.current_replay;

                // A replay without a path is fetched first; the ghost button stays off until then.
                if (current_replay.path == null || current_replay.path == string.Empty)
                {
                    Menu.I.SetStatusButtonGHOST(false);
                    BridgePHP.I.StartUser(WWW_MODE.LOAD_REPLAY_PATH, new object[] { current_replay.id });
                }
                else
                {
                    Menu.I.replay_error_label_2.text = string.Empty;

					Menu.I.SetStatusButtonGHOST(true);
                }

				Main.DebugLog("Selected replay: " + linePointGUI.r_pos_name.text);
            }
            else
            {
                Main.DebugLogError("Not selected replay!");
            }
        }

        //make selected
        var replay_lines = Menu.I.replay_lines_container.GetComponentsInChildren<ReplayGUI>();
        foreach (var item in replay_lines)
        {
            if (item)
            {
                if (current_replay == item.current_replay)
                {
                    bool is_player_replay = BridgePHP.player.id != 0 && BridgePHP.player.id == current_replay.user_id;

                    var selected_r = item.r_selected.GetComponent<Renderer>();
                    if (selected_r != null)
                        selected_r.sharedMaterial.color = is_player_replay ? Color.grey : Color.white;
                    item.r_selected.SetActive(true);
                }
                else
                    item.r_selected.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Counts finished social loads for the friends coroutine's wait loop.
    /// </summary>
    public static int loaded_social_count = 0;
}
