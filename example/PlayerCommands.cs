// Turns a player's typed commands into touches, keys and frames, and reads the screen back.
// Every tap goes the way a finger does: a touch on the button's screen point, taken by
// Menu.Update's raycast (or CarController.Controls for held race buttons).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Each command drives the game frame by frame through EngineHost and answers with text; Program
/// passes it one input line at a time and stops reading once QuitAsked is set.
/// </summary>
public static class PlayerCommands
{
    // Seconds of frames after a command, for the game to react.
    public static float ReactSeconds = 0.5f;
    /// <summary>
    /// Only the quit command sets this. Program's read loop checks it before each line, and skips
    /// its own EngineHost.Quit when it is set, so the engine is quit once.
    /// </summary>
    public static bool QuitAsked;

    /// <summary>
    /// The first word picks the command and the second is its main argument. A blank line or one
    /// starting with # gives the empty string, for which Program prints nothing.
    /// </summary>
    public static string Do(string line)
    {
        // RemoveEmptyEntries folds runs of spaces, so "tap  NAME" with two spaces still gives two
        // parts.
        string[] parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0 || parts[0].StartsWith("#")) return string.Empty;
        string arg = parts.Length > 1 ? parts[1] : null;
        float seconds;
        switch (parts[0])
        {
            case "tap":
                int nth;
                if (arg == null) return "usage: tap NAME [N]";
                // A third part that is not a number falls back to 1, the first button of that
                // name; "tap NAME 3" presses the third.
                return Touch(arg, 0f, parts.Length > 2 && int.TryParse(parts[2], out nth) ? nth : 1);
            case "hold":
                if (arg == null || parts.Length < 3 || !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    return "usage: hold NAME SECONDS";
                // A hold is a Touch with holdSeconds of frames between press and release, and no
                // ReactSeconds wait afterwards.
                return Touch(arg, seconds);
            case "tilt":
                // The phone held tilted sideways (Input.acceleration.x, right is above 0) for that time.
                float tilt;
                if (arg == null || parts.Length < 3 || !float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out tilt)
                    || !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    return "usage: tilt X SECONDS";
                // The tilt lasts only for this run and is reset to zero afterwards, so later
                // commands start level.
                EngineHost.Acceleration = new Vector3(tilt, 0f, 0f);
                EngineHost.RunSeconds(seconds);
                EngineHost.Acceleration = Vector3.zero;
                return "tilted " + tilt.ToString(CultureInfo.InvariantCulture) + " for " + seconds.ToString(CultureInfo.InvariantCulture) + " s";
            case "key":
                KeyCode key;
                // Enum.TryParse is told to ignore case, so "escape" and "Escape" give the same
                // KeyCode; a missing argument prints "unknown key: " with nothing after it.
                if (arg == null || !Enum.TryParse(arg, true, out key)) return "unknown key: " + arg;
                // The key is down for a single Step, then up while ReactSeconds of frames let the
                // game react.
                EngineHost.SetKey(key, true);
                EngineHost.Step();
                EngineHost.SetKey(key, false);
                EngineHost.RunSeconds(ReactSeconds);
                return "pressed " + key;
            case "wait":
                if (arg == null || !float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return "usage: wait SECONDS";
                EngineHost.RunSeconds(seconds);
                return "waited " + seconds.ToString(CultureInfo.InvariantCulture) + " s";
            case "show":
                return Show();
            case "prefs":
                if (arg == null) return "usage: prefs KEY";
                return Prefs(arg);
            case "type":
                if (arg == null) return "usage: type TEXT";
                // Takes the rest of the trimmed line after the command word, so spaces inside the
                // text survive, which parts[1] alone would cut off.
                return Type(line.Trim().Substring(parts[0].Length).Trim());
            case "notifications":
                return Notifications();
            case "ads":
                return Ads();
            case "icon":
                // A finger on the ad SDK's video icon, which it draws over the game.
                if (Adunion4Unity.HostVideoIcon == null) return "no video icon shown";
                Adunion4Unity.HostTapVideoIcon = true;
                EngineHost.RunSeconds(ReactSeconds);
                return "tapped the video icon";
            case "quit":
                QuitAsked = true;
                EngineHost.Quit();
                return "bye";
            default:
                return "unknown command: " + parts[0] + " (commands: tap, hold, tilt, key, wait, show, prefs, type, notifications, ads, icon, quit)";
        }
    }

    // The active button of that name (or "parent/name"), pressed where it shows on the screen.
    static string Touch(string name, float holdSeconds, int nth = 1)
    {
        // FindButton only returns active, enabled colliders on the menu layer, so a hidden or
        // locked button gives null here.
        Collider button = FindButton(name, nth);
        if (button == null) return "no active button named " + name + " (hidden, locked or not in this window)";
        Vector2 point;
        if (!ScreenPoint(button.bounds.center, out point)) return name + " is off the screen";
        RaycastHit hit;
        Camera cam = Menu.I.cam_menu;
        // Casts the ray a real touch at that point would cast, up to 40 units, on
        // Menu.raycastLayers. If another collider is hit first, the touch would land on it, so the
        // command refuses. A miss lets the touch go ahead.
        if (Physics.Raycast(cam.ScreenPointToRay(point), out hit, 40, (int)Menu.I.raycastLayers) && hit.collider != button)
            return name + " is covered by " + hit.collider.name;
        // Began and Ended each get their own Step, so the game sees the press and the release in
        // separate frames.
        EngineHost.SetTouch(0, point, TouchPhase.Began);
        EngineHost.Step();
        if (holdSeconds > 0f) EngineHost.RunSeconds(holdSeconds);
        EngineHost.SetTouch(0, point, TouchPhase.Ended);
        EngineHost.Step();
        // Only a tap waits ReactSeconds; a hold has already run frames while held.
        if (holdSeconds <= 0f) EngineHost.RunSeconds(ReactSeconds);
        return (holdSeconds > 0f ? "held " : "tapped ") + name;
    }

    // Types into the input field on the screen and ends the edit, as a phone keyboard's done key does.
    static string Type(string text)
    {
        // Only the first InputField found is used: the loop returns on its first pass, either with
        // the text entered or with a note that the field cannot be edited.
        foreach (UnityEngine.UI.InputField field in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.InputField>())
        {
            if (!field.interactable) return field.name + " cannot be edited now";
            field.text = text;
            // Setting text does not raise onEndEdit, so it is invoked here with the same text to
            // end the edit.
            field.onEndEdit.Invoke(text);
            EngineHost.RunSeconds(ReactSeconds);
            return "typed " + text + " into " + field.name;
        }
        return "no input field on the screen";
    }

    // The nth (from 1) active button of that name, as lines of a list share one name.
    static Collider FindButton(string name, int nth = 1)
    {
        string parent = null;
        // Splits at the last slash: "shop/lvl_1" gives parent "shop" and name "lvl_1". A name
        // without a slash matches under any parent.
        int slash = name.LastIndexOf('/');
        if (slash >= 0)
        {
            parent = name.Substring(0, slash);
            name = name.Substring(slash + 1);
        }
        if (Menu.I == null) return null;
        // GetComponentsInChildren without includeInactive skips inactive objects, and the enabled
        // check drops disabled colliders.
        foreach (Collider c in Menu.I.GetComponentsInChildren<Collider>())
        {
            if (!c.enabled || c.gameObject.layer != GameScenes.MenuLayer || c.name != name) continue;
            if (parent != null && (c.transform.parent == null || c.transform.parent.name != parent)) continue;
            // Counts nth down over the matches. With nth 2, the first match drops it to 1 and is
            // skipped; the second drops it to 0 and is returned. An nth of 0 or below returns the
            // first match.
            if (--nth > 0) continue;
            return c;
        }
        return null;
    }

    // The inverse of the orthographic cam_menu's ScreenPointToRay.
    static bool ScreenPoint(Vector3 world, out Vector2 point)
    {
        Camera cam = Menu.I.cam_menu;
        // Moves the point into the camera's own frame. The orthographic half-height, and the
        // half-width (that times the aspect), scale it to -1..1, which is then shifted to 0..1.
        // Depth is ignored. Example: orthographicSize 5 on 1600x800 gives half-width 10, so local
        // (5, -2.5) gives vx 0.75, vy 0.25 and the point (1200, 200).
        Vector3 local = Quaternion.Inverse(cam.transform.rotation) * (world - cam.transform.position);
        float aspect = (float)Screen.width / Screen.height;
        float vx = (local.x / (cam.orthographicSize * aspect) + 1f) / 2f;
        float vy = (local.y / cam.orthographicSize + 1f) / 2f;
        point = new Vector2(vx * Screen.width, vy * Screen.height);
        // True only inside the screen, edges included; the point is set even when false.
        return vx >= 0f && vx <= 1f && vy >= 0f && vy <= 1f;
    }

    public static string Show()
    {
        StringBuilder s = new StringBuilder();
        WindowGUI current = WindowGUI.current, child = WindowGUI.current_child;
        s.Append("window: ").Append(current != null ? current.name : "-");
        s.Append("  child: ").Append(child != null ? child.name : "-").Append('\n');
        List<string> texts = new List<string>();
        List<string> buttons = new List<string>();
        // Looks at the current window, its child and the Menu's user panel; a null or inactive one
        // is skipped. A text or button counts only if its point is on the screen.
        foreach (Component w in new Component[] { current, child, Menu.I != null ? Menu.I.user_panel.transform : null })
        {
            if (w == null || !w.gameObject.activeInHierarchy) continue;
            foreach (TextMesh tm in w.GetComponentsInChildren<TextMesh>())
            {
                Vector2 point;
                // A text not directly under the window gets its parent's name as a prefix. Line
                // breaks become spaces, so each text stays on one line.
                if (!string.IsNullOrEmpty(tm.text) && ScreenPoint(tm.transform.position, out point)) texts.Add((tm.transform.parent != w.transform ? tm.transform.parent.name + "/" : "") + tm.name + "=\"" + tm.text.Replace("\r", "").Replace("\n", " ") + "\"");
            }
            foreach (Collider c in w.GetComponentsInChildren<Collider>())
            {
                Vector2 point;
                // Buttons named lvl_1 get their parent's name in front, since several share the
                // name. This is the parent/name form FindButton takes, so a listed name can be
                // passed to tap.
                if (c.enabled && c.gameObject.layer == GameScenes.MenuLayer && ScreenPoint(c.bounds.center, out point)) buttons.Add((c.name == "lvl_1" ? c.transform.parent.name + "/lvl_1" : c.name) + Lamp(c.transform));
            }
        }
        if (Menu.I != null && Menu.I.Canvas_InputField.activeInHierarchy)
            foreach (UnityEngine.UI.InputField field in Menu.I.Canvas_InputField.GetComponentsInChildren<UnityEngine.UI.InputField>()) texts.Add(field.name + "=[" + field.text + "]");
        if (Menu.I != null)
            foreach (objDestructorHints hint in Menu.I.hints_instance)
                if (hint != null && hint.gameObject.activeInHierarchy && !string.IsNullOrEmpty(hint.tm.text)) texts.Add("hint=\"" + hint.tm.text + "\"");
        s.Append("texts: ").Append(string.Join("; ", texts)).Append('\n');
        s.Append("buttons: ").Append(string.Join(" ", buttons)).Append('\n');
        string level = Main.current_level != null ? Main.current_level.name + " (" + Main.current_level.scene_id + ")" : "-";
        // A current_car_id at or past the end of the cars array shows "-" instead of indexing past
        // it.
        string car = Main.I != null && Main.current_car_id < Main.I.cars.Length ? Main.current_car_id + " " + Main.I.cars[Main.current_car_id].name : "-";
        s.Append("coins: ").Append(Menu.I != null ? Menu.GetCoins().ToString() : "-");
        s.Append("  fuel: ").Append(Fuel.I != null ? Fuel.GetGlobalFuel() + "/" + Fuel.fuel_max : "-");
        s.Append("  level: ").Append(level).Append("  car: ").Append(car);
        s.Append("  scene: ").Append(SceneManager.GetActiveScene().name);
        // The survival and random levels: how many road parts EndlessLevel has laid.
        foreach (EndlessLevel road in UnityEngine.Object.FindObjectsOfType<EndlessLevel>())
            s.Append("\nroad parts: ").Append(road.current_parts).Append("  car at z ").Append(CarController.I != null ? Mathf.RoundToInt(CarController.I.mytrans.position.z) : 0);
        // In a race: the car's place and pitch (nose up is above 0), the HUD's fuel and nitro bars, and
        // on the complete window the stars it lights.
        if (CarController.I != null && !Menu.is_garage && Menu.I != null)
        {
            Transform body = CarController.I.mytrans;
            // Atan2 of the forward vector's y over its z gives the nose angle in degrees: forward
            // (0, 0.5, 0.866) gives 30, nose up.
            s.Append("\nrace: z ").Append(Mathf.RoundToInt(body.position.z)).Append("  pitch ").Append((int)Math.Round(Math.Atan2(body.forward.y, body.forward.z) * 180.0 / Math.PI));
            // Each bar's x scale times 100, rounded: a scale of 0.426 prints 43%.
            s.Append("  fuel ").Append(Mathf.RoundToInt(100f * Menu.I.fuel_bar.localScale.x)).Append("%  nitro ").Append(Mathf.RoundToInt(100f * Menu.I.nitro_bar.localScale.x)).Append('%');
            if (Menu.I.complete_stars_block.activeInHierarchy)
                s.Append("  stars ").Append(Array.FindAll(Menu.I.complete_stars, star => star.material.color == Menu.I.color_red_text).Length).Append("/3");
        }
        return s.ToString();
    }

    // The state a toggle's lamp shows, by its material's name.
    static string Lamp(Transform button)
    {
        // Only direct children are searched. The first child named lamp with a shared material
        // gives that material's name in parentheses; otherwise nothing is appended to the button.
        foreach (Transform child in button)
        {
            Renderer lamp = child.GetComponent<Renderer>();
            if (child.name == "lamp" && lamp != null && lamp.sharedMaterial != null) return "(" + lamp.sharedMaterial.name + ")";
        }
        return string.Empty;
    }

    // The reminders scheduled on the phone (the notifications plug-in's list), each with the game's key.
    static string Notifications()
    {
        List<string> lines = new List<string>();
        foreach (Area730.Notifications.Notification n in Area730.Notifications.AndroidNotifications.HostScheduled)
        {
            string key = "?";
            // The key is the game's name for the reminder whose android_id equals the scheduled
            // ID. If several match, the last one wins; if none match, "?" stays.
            foreach (KeyValuePair<string, MyNotifications.MyNotif> pair in MyNotifications.active_notifications)
                if (pair.Value.android_id == n.ID) key = pair.Key;
            // TotalDays is cut to whole days, and Hours and Minutes are the remainder: 1.5 days
            // prints 1d 12h 0m. A reminder already due prints negative parts.
            TimeSpan due = n.DueTime - DateTime.Now;
            lines.Add(key + ": " + n + " (in " + (int)due.TotalDays + "d " + due.Hours + "h " + due.Minutes + "m)");
        }
        return lines.Count == 0 ? "no reminders scheduled" : string.Join("\n", lines);
    }

    // What the phone's ad and store SDKs did since the last look (their records are taken), and the
    // ad icons they draw.
    static string Ads()
    {
        // Each record list is printed under the name at the same index in sdks, so the two arrays
        // must stay in step.
        List<string>[] records = { Adunion4Unity.HostLog, ChartboostSDK.Chartboost.HostLog, UnityEngine.Advertisements.Advertisement.HostLog, UnityEngine.Purchasing.UnityPurchasing.HostLog };
        string[] sdks = { "adunion", "chartboost", "unity ads", "store" };
        List<string> lines = new List<string>();
        for (int i = 0; i < records.Length; i++)
        {
            foreach (string line in records[i]) lines.Add(sdks[i] + ": " + line);
            // Clearing after printing means the next ads command shows only what came later.
            records[i].Clear();
        }
        lines.Add("icons: video " + (Adunion4Unity.HostVideoIcon ?? "-") + ", offer " + (Adunion4Unity.HostDoubleIcon ?? "-"));
        return string.Join("\n", lines);
    }

    // A saved value; secure keys (those with a "_hash") are read through Main's checked getter.
    static string Prefs(string key)
    {
        if (!PlayerPrefs.HasKey(key)) return key + ": (not saved)";
        // A key with a matching key_hash entry is read through Main.GET_SecurePlayersPrefs, with 0
        // as the default.
        if (PlayerPrefs.HasKey(key + "_hash")) return key + " = " + Main.GET_SecurePlayersPrefs(key, 0) + " (secure)";
        string text = PlayerPrefs.GetString(key, null);
        // If GetString gives null, the value is shown as an int instead.
        return key + " = " + (text ?? PlayerPrefs.GetInt(key).ToString());
    }
}
