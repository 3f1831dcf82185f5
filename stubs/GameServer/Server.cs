// Stand-in for the game's online server: a small HTTP server on 127.0.0.1 that answers BridgePHP's
// requests from its own store (a JSON file). Each request is a form POST to http://127.0.0.1:<port>/<mode>
// (login, refresh_profile, save_results, load_rating, load_halloween_rating, load_replays,
// load_replay_path) carrying the player's sid; the answer is a JSON object in the shape of the game's
// BridgeData. A request without a sid, or for an unknown mode or replay, is answered with an HTTP error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServer
{
    public class Server
    {
        // Rows in a rating table or replay list; the asking player's own row is added below them when
        // it falls outside.
        public const int TableLimit = 100;
        public const int SurvivalTableLimit = 10;
        public const int NameLimit = 20;

        // Rating tabs, in the order of the game's leaderboards: grand total points (story levels 0..8),
        // zombies killed, birds killed, survival distance, flips. The counters come from the cloud save.
        public const int TabGrandTotal = 0, TabZombies = 1, TabBirds = 2, TabSurvival = 3, TabFlips = 4;
        private static readonly string[] tab_save_keys = { null, "a1c", "a3c", null, "a2c" };

        private static readonly JsonSerializerOptions json_options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly HttpListener listener = new HttpListener();
        private readonly string store_path;
        private Store store;
        private Task loop;

        public int Port { get; private set; }

        public Server(int port, string store_path)
        {
            Port = port;
            this.store_path = store_path;
        }

        public void Start()
        {
            store = Store.Load(store_path);
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            loop = Task.Run(Loop);
        }

        public void Stop()
        {
            listener.Stop();
            listener.Close();
            loop.Wait();
        }

        private async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    break;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            int status;
            string body;
            try
            {
                Dictionary<string, string> form = ReadForm(context.Request);
                string mode = context.Request.Url.AbsolutePath.Trim('/');
                lock (store)
                {
                    body = Answer(mode, form, out status);
                    if (status == 200) store.Save(store_path);
                }
            }
            catch (Exception e)
            {
                status = 500;
                body = Error(e.Message);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        // Form fields of a url-encoded body, with the query string's fields too.
        private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            string text = request.Url.Query.TrimStart('?');
            if (request.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    text += "&" + reader.ReadToEnd();
            }
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }

        // The answer to one request, as JSON text, and its HTTP status.
        public string Answer(string mode, Dictionary<string, string> form, out int status)
        {
            status = 400;
            string sid = Field(form, "sid");
            if (sid == "") return Error("no sid");

            PlayerRecord player = FindOrSignUp(sid, Field(form, "social_id"));
            if (Field(form, "facebook_id") != "") player.facebook_id = Field(form, "facebook_id");
            Dictionary<string, object> answer = new Dictionary<string, object>();
            switch (mode)
            {
                case "login":
                    if (player.country_id == 0) player.country_id = Number(form, "country");
                    answer["player"] = PlayerAnswer(player);
                    answer["save"] = player.save;
                    break;

                case "refresh_profile":
                    string name = Field(form, "name").Trim();
                    if (name.Length > NameLimit) name = name.Substring(0, NameLimit);
                    if (name.Length > 0) player.name = name;
                    answer["player"] = PlayerAnswer(player);
                    answer["save"] = player.save;
                    break;

                case "save_results":
                    if (form.ContainsKey("level"))
                    {
                        ResultRecord result = FindOrAddResult(player, Number(form, "level"));
                        KeepBest(result, form);
                        if (form.ContainsKey("distance"))
                            answer["rating_surv"] = Rating(TabSurvival, 0, player, SurvivalTableLimit);
                    }
                    string save = Field(form, "save");
                    if (save != "")
                    {
                        if (player.save == "" || Field(form, "save_lower") == "1" || Progress(save) >= Progress(player.save))
                        {
                            player.save = save;
                            player.save_time = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm");
                        }
                        else
                        {
                            // The server's save holds more progress: it is sent back for the player to choose.
                            answer["save"] = player.save;
                        }
                    }
                    answer["player"] = PlayerAnswer(player);
                    break;

                case "load_rating":
                    int tab = Number(form, "tab");
                    if (tab < 0 || tab > TabFlips) return Error("unknown tab");
                    answer["rating"] = Rating(tab, Number(form, "segment"), player, TableLimit);
                    break;

                case "load_halloween_rating":
                    answer["rating_halloween"] = HalloweenRating(Number(form, "level"), player);
                    break;

                case "load_replays":
                    answer["replays"] = Replays(Number(form, "level"), form.ContainsKey("friends") ? Field(form, "friends") : null, player);
                    break;

                case "load_replay_path":
                    int replay_id = Number(form, "replay");
                    ResultRecord replay = store.results.FirstOrDefault(r => r.id == replay_id && r.replay != "");
                    if (replay == null)
                    {
                        status = 404;
                        return Error("unknown replay");
                    }
                    answer["replay_path"] = replay.replay;
                    break;

                default:
                    status = 404;
                    return Error("unknown mode");
            }
            status = 200;
            return JsonSerializer.Serialize(answer, json_options);
        }

        private static string Error(string text)
        {
            return JsonSerializer.Serialize(new Dictionary<string, string> { { "error", text } });
        }

        private static string Field(Dictionary<string, string> form, string key)
        {
            string value;
            return form.TryGetValue(key, out value) ? value : "";
        }

        private static int Number(Dictionary<string, string> form, string key)
        {
            int value;
            return int.TryParse(Field(form, key), out value) ? value : 0;
        }

        // The player signed in with this sign-in id (on any device), else the device's player; a sid
        // seen for the first time signs up a new player. A sign-in id is linked to the player that
        // first sends it.
        private PlayerRecord FindOrSignUp(string sid, string social_id)
        {
            PlayerRecord player = social_id == "" ? null : store.players.FirstOrDefault(p => p.social_id == social_id);
            if (player != null) return player;
            player = store.players.FirstOrDefault(p => p.sid == sid);
            if (player == null)
            {
                player = new PlayerRecord { id = store.next_player_id++, sid = sid };
                player.name = "Player " + player.id;
                store.players.Add(player);
            }
            if (social_id != "" && player.social_id == "") player.social_id = social_id;
            return player;
        }

        private static Dictionary<string, object> PlayerAnswer(PlayerRecord player)
        {
            return new Dictionary<string, object>
            {
                { "id", player.id }, { "name", player.name }, { "country_id", player.country_id }, { "save_time", player.save_time }
            };
        }

        private ResultRecord FindOrAddResult(PlayerRecord player, int level)
        {
            ResultRecord result = store.results.FirstOrDefault(r => r.player_id == player.id && r.level == level);
            if (result == null)
            {
                result = new ResultRecord { id = store.next_result_id++, player_id = player.id, level = level };
                store.results.Add(result);
            }
            return result;
        }

        // Keeps the most points, distance and pumpkins and the shortest time; a replay path replaces the
        // kept one only when its race was faster.
        private static void KeepBest(ResultRecord result, Dictionary<string, string> form)
        {
            result.points = Math.Max(result.points, Number(form, "points"));
            result.distance = Math.Max(result.distance, Number(form, "distance"));
            result.pumpkins = Math.Max(result.pumpkins, Number(form, "pumpkins"));
            int time = Number(form, "time");
            if (time > 0 && (result.time == 0 || time < result.time)) result.time = time;

            string replay = Field(form, "replay");
            int replay_time = Number(form, "replay_time");
            if (replay != "" && replay_time > 0 && (result.replay_time == 0 || replay_time < result.replay_time))
            {
                result.replay = replay;
                result.replay_time = replay_time;
                result.replay_points = Number(form, "replay_points");
            }
        }

        private static Dictionary<string, int> SaveValues(string save)
        {
            if (string.IsNullOrEmpty(save)) return new Dictionary<string, int>();
            try
            {
                return JsonSerializer.Deserialize<Dictionary<string, int>>(save) ?? new Dictionary<string, int>();
            }
            catch (JsonException)
            {
                return new Dictionary<string, int>();
            }
        }

        // A save's progress is its zombie kill count, the number the game's save window compares.
        private static int Progress(string save)
        {
            int value;
            return SaveValues(save).TryGetValue("a1c", out value) ? value : 0;
        }

        private int TabValue(PlayerRecord player, int tab)
        {
            Dictionary<string, int> save = SaveValues(player.save);
            int value;
            switch (tab)
            {
                case TabGrandTotal:
                    int sum = 0;
                    for (int level = 0; level <= 8; level++)
                    {
                        ResultRecord result = store.results.FirstOrDefault(r => r.player_id == player.id && r.level == level);
                        save.TryGetValue("l" + level, out value);
                        sum += Math.Max(value, result == null ? 0 : result.points);
                    }
                    return sum;
                case TabSurvival:
                    return store.results.Where(r => r.player_id == player.id).Select(r => r.distance).DefaultIfEmpty(0).Max();
                default:
                    return save.TryGetValue(tab_save_keys[tab], out value) ? value : 0;
            }
        }

        // A rating table: players with a value above 0, most first (ties by id), world or the asking
        // player's country, with positions; the asking player's row is added when outside the first rows.
        public List<Dictionary<string, object>> Rating(int tab, int segment, PlayerRecord asking, int limit)
        {
            var rows = store.players
                .Where(p => segment == 0 || (asking.country_id != 0 && p.country_id == asking.country_id))
                .Select(p => new { p, value = TabValue(p, tab) })
                .Where(r => r.value > 0 || r.p == asking)
                .OrderByDescending(r => r.value).ThenBy(r => r.p.id)
                .ToList();
            List<Dictionary<string, object>> table = new List<Dictionary<string, object>>();
            for (int i = 0; i < rows.Count; i++)
            {
                if (i < limit || rows[i].p == asking)
                    table.Add(RatingRow(i + 1, rows[i].p, rows[i].value, 0));
            }
            return table;
        }

        private static Dictionary<string, object> RatingRow(int pos, PlayerRecord player, int points, int pumpkins)
        {
            return new Dictionary<string, object>
            {
                { "pos", pos }, { "id", player.id }, { "name", player.name }, { "country_id", player.country_id },
                { "points", points }, { "pumpkins", pumpkins }
            };
        }

        // A halloween level's table: most pumpkins first, then most points.
        public List<Dictionary<string, object>> HalloweenRating(int level, PlayerRecord asking)
        {
            var rows = store.results
                .Where(r => r.level == level && (r.pumpkins > 0 || r.points > 0))
                .OrderByDescending(r => r.pumpkins).ThenByDescending(r => r.points).ThenBy(r => r.player_id)
                .ToList();
            List<Dictionary<string, object>> table = new List<Dictionary<string, object>>();
            for (int i = 0; i < rows.Count; i++)
            {
                if (i < TableLimit || rows[i].player_id == asking.id)
                {
                    PlayerRecord player = store.players.First(p => p.id == rows[i].player_id);
                    table.Add(RatingRow(i + 1, player, rows[i].points, rows[i].pumpkins));
                }
            }
            return table;
        }

        // A level's replays, fastest first: everyone's, or the asking player's and those of the players
        // whose sign-in or Facebook id is in the comma-separated friend ids. Paths are sent by load_replay_path.
        public List<Dictionary<string, object>> Replays(int level, string friends, PlayerRecord asking)
        {
            HashSet<string> friend_ids = friends == null ? null
                : new HashSet<string>(friends.Split(',').Select(s => s.Trim()).Where(s => s != ""));
            var rows = store.results
                .Where(r => r.level == level && r.replay != "")
                .Select(r => new { r, p = store.players.First(p => p.id == r.player_id) })
                .Where(x => friend_ids == null || x.p == asking || (x.p.social_id != "" && friend_ids.Contains(x.p.social_id))
                    || (x.p.facebook_id != "" && friend_ids.Contains(x.p.facebook_id)))
                .OrderBy(x => x.r.replay_time).ThenBy(x => x.r.id)
                .ToList();
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            for (int i = 0; i < rows.Count; i++)
            {
                if (i < TableLimit || rows[i].p == asking)
                {
                    list.Add(new Dictionary<string, object>
                    {
                        { "pos", i + 1 }, { "id", rows[i].r.id }, { "user_id", rows[i].p.id }, { "name", rows[i].p.name },
                        { "time", rows[i].r.replay_time }, { "points", rows[i].r.replay_points }
                    });
                }
            }
            return list;
        }
    }
}
