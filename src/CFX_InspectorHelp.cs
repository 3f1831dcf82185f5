/*
 * Stores inspector help text; a context-menu command clears its Locked flag.
 */
using UnityEngine;

public class CFX_InspectorHelp : MonoBehaviour {

	public bool Locked = false;

	public string Title;
	public string HelpText;
	public int MsgType;

	[ContextMenu("Unlock editing")]
	void Unlock () {
		Locked = false;
	}
}
