/*
 * Serializable icon renderer and text mesh shown for one level goal.
 */
using UnityEngine;

[System.Serializable]
public class LevelTaskGUI
{
	public Renderer icon;
	public TextMesh text;
}
