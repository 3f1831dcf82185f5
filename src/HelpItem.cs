/*
 * Tutorial hint whose completion flag is stored in secure prefs under "h" plus its HelpPage value;
 * only a stored 1 counts as completed.
 */
using UnityEngine;

[System.Serializable]
public class HelpItem
{
	public HelpPage type;
	public GameObject go;
	public GameObject arrow_go;
	public bool is_repeatability;
	public bool is_completed;

	public void SetCompleted()
	{
		is_completed = true;
		Main.SET_SecurePlayersPrefs ("h"+(int)type, 1);
	}

	public void GetCompleted()
	{
		int completed = Main.GET_SecurePlayersPrefs("h"+(int)type, 0);
		if(completed == 1)
			is_completed = true;
		else
			is_completed = false;
	}
}
