/*
 * Fills the field with the player's name and locks it for 0.3 seconds after it is shown. After
 * that it is editable only if the player's id is not 0. IsEndEdit raises a flag for other code to
 * read.
 */
using UnityEngine;

public class InputNickname : MonoBehaviour {
	public UnityEngine.UI.InputField input;
	public bool is_end_edit;
	private float enable_time;
	
	void OnEnable ()
	{
		enable_time = Time.time;
		is_end_edit = false;
		input.text = BridgePHP.player.name;
		input.interactable = false;
	}
	
	void Update ()
	{
		if (!input.interactable && enable_time != 0f && Time.time - enable_time > 0.3f)
		{
			input.interactable = BridgePHP.player.id != 0;
		}
	}
	
	public void IsEndEdit()
	{
		is_end_edit = true;
	}
}
