/*
 * Plain data holders for server data. BridgeData bundles the player, replays, rating tables and
 * save fields; UserQuery pairs a request mode with its parameters; BridgeError pairs an error name
 * with the mode it belongs to.
 */
using UnityEngine;

public class BridgeData
{
    public Player player;
    public Replay[] replays;
    public Rating[] rating, rating_surv, rating_halloween;
    public string replay_path, save, hash;
    public int[] donate;
}

public class Player
{
    public int id, sid, rnd_key;
    public string name, save_time;
    public int country_id;
}

public class UserQuery
{
    public WWW_MODE mode;
    public object[] param;

    public UserQuery(WWW_MODE _mode, object[] _param)
    {
        mode = _mode;
        param = _param;
    }
}

public class BridgeError
{
    public string name;
    public WWW_MODE mode;

    public BridgeError(string _name, WWW_MODE _mode)
    {
        name = _name;
        mode = _mode;
    }
}
