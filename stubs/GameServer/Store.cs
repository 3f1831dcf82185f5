// Stand-in for the game's online server: its store of players and results, kept in a JSON file.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
    public class PlayerRecord
    {
        public int id;
        public string sid = "";
        public string name = "";
        public int country_id;
        // The player's sign-in id (Google Play), matched against the friend ids of a replay list.
        public string social_id = "";
        // The player's Facebook id, also matched against the friend ids.
        public string facebook_id = "";
        public string save = "";
        public string save_time = "";
    }

    // One player's best on one level. The replay is the path of the best time, with that race's time and points.
    public class ResultRecord
    {
        public int id;
        public int player_id;
        public int level;
        public int points;
        public int time;
        public int distance;
        public int pumpkins;
        public string replay = "";
        public int replay_time;
        public int replay_points;
    }

    public class Store
    {
        public int next_player_id = 1;
        public int next_result_id = 1;
        public List<PlayerRecord> players = new List<PlayerRecord>();
        public List<ResultRecord> results = new List<ResultRecord>();

        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public static Store Load(string path)
        {
            if (!File.Exists(path)) return new Store();
            return JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options) ?? new Store();
        }

        public void Save(string path)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(folder);
            string temp = path + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(this, options));
            File.Move(temp, path, true);
        }
    }
}
