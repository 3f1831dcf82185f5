/*
 * Explosion() activates the assigned expl object, making it appear in the scene.
 */
using UnityEngine;

public class BusDestroy : MonoBehaviour {
		public GameObject expl;

		public void Explosion() {
			expl.SetActive(true);
		}

}
