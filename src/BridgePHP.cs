/*
 * The game's bridge to its online server. StartUser queues a request (a WWW_MODE with its
 * parameters) and the queue runs one request at a time as a coroutine: a form POST to server_url
 * plus the mode's name in lower case, carrying the player's sid and sign-in ids. While it runs,
 * is_loading is true and Menu spins www_global_loading. The JSON answer is read into BridgeData
 * and each mode hands its part on: LOGIN and REFRESH_PROFILE the player and the server's cloud
 * save, SAVE_RESULTS the survival table, LOAD_RATING, LOAD_HALLOWEEN_RATING and LOAD_REPLAYS
 * their tables, LOAD_REPLAY_PATH the chosen replay's path. A failed request becomes a BridgeError
 * whose hint (ERROR_INTERNET when the server could not be reached, ERROR_UNKNOWN otherwise) is
 * shown where the mode's answer would be. Sign-in, achievements and leaderboards go through
 * Social, sign-out through the Google Play games plug-in; country ids map to two-letter codes
 * from Resources/countries.txt.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Scripts;
using GooglePlayGames;

public class BridgePHP : MonoBehaviour
{
    public static BridgePHP I;
    public static SN_PLATFORM sn = SN_PLATFORM.GOOGLE_PLAY;

    public static Player player = new Player();
    public static string sid = string.Empty;
    public static string auth_key = string.Empty;
    /// <summary>
    /// Comma-separated sign-in ids of the player's friends, sent with Facebook's for a friends replay list.
    /// </summary>
    public static string sid_ids = string.Empty;
    public static bool is_loading = false;

    /// <summary>
    /// The server's cloud save and its time, kept while the save window lets the player choose.
    /// </summary>
    public static string save_json = string.Empty, save_time = string.Empty;
    public static Dictionary<string, int> save_keys_and_values = new Dictionary<string, int>();
    public static bool is_need_sync_save_progress = false;
    public static bool is_can_save_lower_progress_to_server = false;

    public string server_url = "http://127.0.0.1:8085/";
    public Transform www_global_loading;

    private Queue<UserQuery> queries = new Queue<UserQuery>();
    private static Dictionary<int, string> countries;
    private Dictionary<int, Texture2D> flags = new Dictionary<int, Texture2D>();

    const int max_table_rows = 10;

    void Awake()
    {
        I = this;
    }

    void Start()
    {
        if (sid == string.Empty)
            sid = Main.GetDeviceUniqueID();

        if (sn == SN_PLATFORM.GOOGLE_PLAY)
            SocialLogin();

        StartUser(WWW_MODE.LOGIN);
    }

    public void StartUser(WWW_MODE mode, object[] param = null)
    {
        queries.Enqueue(new UserQuery(mode, param ?? new object[0]));
        if (!is_loading)
            StartCoroutine(RunQueries());
    }

    IEnumerator RunQueries()
    {
        is_loading = true;
        while (queries.Count > 0)
            yield return StartCoroutine(RunQuery(queries.Dequeue()));
        is_loading = false;
    }

    IEnumerator RunQuery(UserQuery query)
    {
        object[] p = query.param;
        string sent_replay = string.Empty, sent_save = string.Empty;

        WWWForm form = new WWWForm();
        form.AddField("sid", sid);
        form.AddField("social_id", Social.localUser.authenticated ? Social.localUser.id : string.Empty);
        form.AddField("facebook_id", PlayerPrefs.GetString("facebook_id", string.Empty));
        switch (query.mode)
        {
            case WWW_MODE.LOGIN:
                form.AddField("country", GetCountryIDFromRegion());
                break;
            case WWW_MODE.REFRESH_PROFILE:
                if (p.Length > 0)
                    form.AddField("name", (string)p[0]);
                break;
            case WWW_MODE.SAVE_RESULTS:
                if (p.Length > 0)
                {
                    Level lvl = (Level)p[0];
                    form.AddField("level", lvl.id);
                    if (p.Length == 3)
                    {
                        form.AddField("points", Convert.ToInt32(p[1]));
                        form.AddField("time", Convert.ToInt32(p[2]));
                    }
                    else if (p.Length == 2)
                        form.AddField("distance", Convert.ToInt32(p[1]));
                    if (lvl.is_halloween)
                        form.AddField("pumpkins", lvl.GetPumpkins());
                    if (lvl.HasReplayPathTEMP())
                    {
                        sent_replay = lvl.GetReplayPathTEMP();
                        form.AddField("replay", sent_replay);
                        form.AddField("replay_time", lvl.GetRaceTime());
                        form.AddField("replay_points", lvl.GetReplayPointsTEMP());
                    }
                }
                sent_save = Menu.I.GETSaves();
                form.AddField("save", sent_save);
                form.AddField("save_lower", is_can_save_lower_progress_to_server ? 1 : 0);
                break;
            case WWW_MODE.LOAD_RATING:
                form.AddField("tab", (int)p[0]);
                form.AddField("segment", (int)p[1]);
                break;
            case WWW_MODE.LOAD_HALLOWEEN_RATING:
                form.AddField("level", ((Level)p[0]).id);
                break;
            case WWW_MODE.LOAD_REPLAYS:
                form.AddField("level", ((Level)p[0]).id);
                if (p.Length > 1)
                {
                    string friends = FacebookController.friends_ids;
                    if (sid_ids != string.Empty)
                        friends = friends == string.Empty ? sid_ids : friends + "," + sid_ids;
                    form.AddField("friends", friends);
                }
                break;
            case WWW_MODE.LOAD_REPLAY_PATH:
                form.AddField("replay", (int)p[0]);
                break;
        }

        WWW www = new WWW(server_url + query.mode.ToString().ToLower(), form);
        yield return www;

        BridgeData data = null;
        if (!String.IsNullOrEmpty(www.error))
        {
            // A status line means the server answered, with an error.
            Main.DebugLogError("BridgePHP " + query.mode + ": " + www.error);
            ShowError(new BridgeError(www.responseHeaders.ContainsKey("STATUS") ? "ERROR_UNKNOWN" : "ERROR_INTERNET", query.mode));
            yield break;
        }
        try
        {
            data = JsonFx.Json.JsonReader.Deserialize<BridgeData>(www.text);
        }
        catch (Exception _e)
        {
            Main.DebugLogError("BridgePHP " + query.mode + ": " + _e.Message);
        }
        if (data == null)
        {
            ShowError(new BridgeError("ERROR_UNKNOWN", query.mode));
            yield break;
        }

        switch (query.mode)
        {
            case WWW_MODE.LOGIN:
            case WWW_MODE.REFRESH_PROFILE:
                FillProfile(data);
                if (data.donate != null)
                    foreach (int donate_id in data.donate)
                        Menu.I.DonateFinishVK(donate_id);
                break;
            case WWW_MODE.SAVE_RESULTS:
                PlayerPrefs.SetString("synced_save", sent_save);
                FillProfile(data);
                is_can_save_lower_progress_to_server = false;
                if (sent_replay != string.Empty && ((Level)p[0]).GetReplayPathTEMP() == sent_replay)
                {
                    ((Level)p[0]).DeleteReplayPathTEMP();
                    ((Level)p[0]).DeleteReplayPointsTEMP();
                }
                if (data.rating_surv != null)
                {
                    Menu.I.rating_surv_error_label.text = string.Empty;
                    FillRatingLabels(data.rating_surv, Menu.I.rating_surv_pos, Menu.I.rating_surv_name, Menu.I.rating_surv_points, null);
                }
                break;
            case WWW_MODE.LOAD_RATING:
                if (RatingController.I != null)
                    RatingController.I.LoadRatingFromWWW((int)p[0], (int)p[1], data.rating ?? new Rating[0]);
                break;
            case WWW_MODE.LOAD_HALLOWEEN_RATING:
                Level halloween_lvl = (Level)p[0];
                halloween_lvl.halloween_rating = data.rating_halloween ?? new Rating[0];
                halloween_lvl.halloween_rating_next_time_loading = Time.time + 60f;
                FillHalloweenRating(halloween_lvl.halloween_rating, Main.current_level == halloween_lvl);
                break;
            case WWW_MODE.LOAD_REPLAYS:
                if (ReplayController.I != null)
                    ReplayController.I.LoadReplayFromWWW((Level)p[0], data.replays ?? new Replay[0], p.Length > 1);
                break;
            case WWW_MODE.LOAD_REPLAY_PATH:
                Replay replay = ReplayController.current_replay;
                if (replay != null && replay.id == (int)p[0] && !String.IsNullOrEmpty(data.replay_path))
                {
                    replay.path = data.replay_path;
                    Menu.I.replay_error_label_2.text = string.Empty;
                    Menu.I.SetStatusButtonGHOST(true);
                }
                break;
        }
    }

    /// <summary>
    /// Takes the player from the answer. A server save that differs from the device's and from the
    /// save this device last sent or chose ("synced_save") is kept for the save window, which
    /// Menu.CheckSaveWindow shows when the next menu window opens.
    /// </summary>
    void FillProfile(BridgeData data)
    {
        if (data.player != null)
            player = data.player;

        if (!String.IsNullOrEmpty(data.save) && data.save != Menu.I.GETSaves() && data.save != PlayerPrefs.GetString("synced_save", string.Empty))
        {
            save_json = data.save;
            save_time = player.save_time;
            is_need_sync_save_progress = true;
            StartCoroutine(KeepChosenSave(data.save));
        }
    }

    /// <summary>
    /// Once the save window's choice is made (Menu.SETSaves, which first deletes every saved value when
    /// the server's save is chosen), the offered save is remembered as synced.
    /// </summary>
    IEnumerator KeepChosenSave(string save)
    {
        while (is_need_sync_save_progress)
            yield return null;
        PlayerPrefs.SetString("synced_save", save);
    }

    /// <summary>
    /// The mode's error label gets the hint text, and the hint is shown as a big hint.
    /// </summary>
    void ShowError(BridgeError error)
    {
        string text = Translate.I.DoTranslate(error.name);
        switch (error.mode)
        {
            case WWW_MODE.LOAD_RATING:
                RatingController.is_loading = false;
                if (RatingController.I != null)
                    RatingController.I.error_label.text = text;
                break;
            case WWW_MODE.LOAD_REPLAYS:
            case WWW_MODE.LOAD_REPLAY_PATH:
                Menu.I.replay_error_label_2.text = text;
                break;
            case WWW_MODE.LOAD_HALLOWEEN_RATING:
                Menu.I.halloween_error_label_1.text = text;
                break;
            case WWW_MODE.SAVE_RESULTS:
                Menu.I.rating_surv_error_label.text = text;
                break;
        }

        if (CarController.I != null)
        {
            Main.allow_to_show_hint_on_gameover = true;
            CarController.I.ShowHint(text, HintType.big, false, false);
        }
        else if (Menu.I.hints_instance.Length > (int)HintType.big && Menu.I.hints_instance[(int)HintType.big] != null)
        {
            Menu.I.hints_instance[(int)HintType.big].tm.text = text.ToUpper();
            Menu.I.hints_instance[(int)HintType.big].Animate();
        }
    }

    public void FillHalloweenRating(Rating[] rat, bool is_show)
    {
        FillRatingLabels(rat, Menu.I.rating_halloween_pos, Menu.I.rating_halloween_name, Menu.I.rating_halloween_points, Menu.I.rating_halloween_pumpkins);
        Menu.I.halloween_error_label_1.text = string.Empty;
        Menu.I.rating_halloween_block.SetActive(is_show && rat.Length > 0);
    }

    /// <summary>
    /// One line a row: the first rows and the player's own row, which is highlighted.
    /// </summary>
    void FillRatingLabels(Rating[] rat, TextMesh pos_tm, TextMesh name_tm, TextMesh points_tm, TextMesh pumpkins_tm)
    {
        string pos = string.Empty, names = string.Empty, points = string.Empty, pumpkins = string.Empty;
        for (int i = 0; i < rat.Length; i++)
        {
            bool is_player = player.id != 0 && player.id == rat[i].id;
            if (i >= max_table_rows && !is_player)
                continue;

            string hilight_start = string.Empty, hilight_end = "\n";
            if (is_player)
            {
                hilight_start = "<color=" + RatingController.orange_color + ">";
                hilight_end = "</color>\n";
            }
            pos += hilight_start + rat[i].pos + hilight_end;
            names += hilight_start + rat[i].name + hilight_end;
            points += hilight_start + rat[i].points + hilight_end;
            pumpkins += hilight_start + rat[i].pumpkins + hilight_end;
        }
        pos_tm.text = pos;
        name_tm.text = names;
        points_tm.text = points;
        if (pumpkins_tm != null)
            pumpkins_tm.text = pumpkins;
    }

    public void ChangeNickname()
    {
        foreach (InputNickname nickname in Menu.I.Canvas_InputField.GetComponentsInChildren<InputNickname>(true))
        {
            if (nickname.is_end_edit && player.id != 0 && nickname.input.text != player.name)
            {
                nickname.is_end_edit = false;
                StartUser(WWW_MODE.REFRESH_PROFILE, new object[] { nickname.input.text });
            }
        }
    }

    public void SocialLogin()
    {
        Social.localUser.Authenticate(success =>
        {
            Main.DebugLog("SocialLogin: " + success);
            if (Menu.I != null)
                Menu.I.GooglePlayServiceToggle(false);
            // Links the sign-in to the profile that is already logged in.
            if (success && player.id != 0)
                StartUser(WWW_MODE.REFRESH_PROFILE);
        });
    }

    public void GooglePlaySignOut()
    {
        PlayGamesPlatform.Instance.SignOut();
        if (Menu.I != null)
            Menu.I.GooglePlayServiceToggle(false);
    }

    public void UnlockAchievement(string id)
    {
        Social.ReportProgress(id, 100.0, success => Main.DebugLog("UnlockAchievement " + id + ": " + success));
    }

    public void SyncAchievements()
    {
        foreach (Achievement ach in Menu.I.achievements)
        {
            if (ach.status && ach.GPGSID != string.Empty)
                UnlockAchievement(ach.GPGSID);
        }
    }

    /// <summary>
    /// Reports every leaderboard; the survival distance only when a survival race gives one.
    /// </summary>
    public void ReportScoreAll(int distance)
    {
        ReportScore(Level.GrandTotalPoints(false), GPGS.leaderboard_grand_total);
        ReportScore(Achievement.GetCount((int)AchivType.ZOMBIES_KILL), GPGS.leaderboard_zombies_killed);
        ReportScore(Achievement.GetCount((int)AchivType.BIRDS_KILL), GPGS.leaderboard_birds_killed);
        ReportScore(Achievement.GetCount((int)AchivType.FLIPS), GPGS.leaderboard_flips);
        if (distance > 0)
            ReportScore(distance, GPGS.leaderboard_survival);
    }

    void ReportScore(long score, string board)
    {
        Social.ReportScore(score, board, success => Main.DebugLog("ReportScore " + board + " " + score + ": " + success));
    }

    /// <summary>
    /// The two-letter code of a country id, or an empty string for an unknown id (0 is unknown).
    /// </summary>
    public static string GetCountryNameFromID(int id)
    {
        LoadCountries();
        string name;
        return countries.TryGetValue(id, out name) ? name : string.Empty;
    }

    /// <summary>
    /// The flag registered as Resources "Flags/<code>", or a blank texture named by the code.
    /// </summary>
    public Texture2D GetCountryTextureFromID(int id)
    {
        Texture2D flag;
        if (!flags.TryGetValue(id, out flag))
        {
            string code = GetCountryNameFromID(id);
            flag = Resources.Load("Flags/" + code) as Texture2D;
            if (flag == null)
            {
                flag = new Texture2D(2, 2);
                flag.name = code;
            }
            flags[id] = flag;
        }
        return flag;
    }

    /// <summary>
    /// The device's country, from the region of its culture ("de-DE" gives DE); 0 when it names none.
    /// </summary>
    static int GetCountryIDFromRegion()
    {
        string culture = CultureInfo.CurrentCulture.Name;
        int dash = culture.LastIndexOf('-');
        string code = dash < 0 ? string.Empty : culture.Substring(dash + 1).ToUpper();
        LoadCountries();
        foreach (var pair in countries)
        {
            if (pair.Value == code)
                return pair.Key;
        }
        return 0;
    }

    /// <summary>
    /// Lines "id;code" of Resources/countries.txt.
    /// </summary>
    static void LoadCountries()
    {
        if (countries != null)
            return;
        countries = new Dictionary<int, string>();
        TextAsset table = (TextAsset)Resources.Load("countries");
        foreach (string line in table.text.Split('\n'))
        {
            string[] parts = line.Trim().Split(';');
            if (parts.Length == 2)
                countries[int.Parse(parts[0])] = parts[1];
        }
    }
}
