/// <summary>
/// Serializable replay leaderboard entry: rank, ids, name, time, points and recorded path.
/// </summary>
[System.Serializable]
public class Replay
{
    public int pos;
    public int id;
    public int user_id;
    public string name;
    public int time;
    public int points;
    public string path;
}
