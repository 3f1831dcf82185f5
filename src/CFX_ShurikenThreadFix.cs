/*
 * On each enable, mutes emission on all child particle systems, then one frame later re-enables
 * emission and restarts them along with their children.
 */
using UnityEngine;
using System.Collections;

//Put this script on a GameObject that is disabled at awake and is enabled afterwards
public class CFX_ShurikenThreadFix : MonoBehaviour {

	ParticleSystem[] systems;
	
	void OnEnable()
	{
		systems = GetComponentsInChildren<ParticleSystem>();
		foreach (var ps in systems) ps.enableEmission = false;
		StartCoroutine("WaitFrame");
	}
	
	IEnumerator WaitFrame()
	{
        yield return null;
		foreach (var ps in systems)
		{
			ps.enableEmission = true;
            ps.Play(true);
		}
	}
}
