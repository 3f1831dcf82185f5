/*
 * Asset holding strings; Main.LoadMainMenu reads scrt as the preference hash secret.
 */
using UnityEngine;

public class MainMenu : ScriptableObject
{
	public string scrt;
	public string gggl;
}
