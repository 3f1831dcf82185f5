/*
 * Holds one replay row's text, selection marker and its entry.
 */
using UnityEngine;

public class ReplayGUI : MonoBehaviour
{
    public TextMesh r_pos_name;
    public TextMesh r_time;
    public TextMesh r_points;
    public GameObject r_selected;
    public Replay current_replay = null;
}
