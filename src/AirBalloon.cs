/*
 * After Activate enlarges the emitter's particles, the balloon sinks at 3 units per second until y
 * reaches 2.5, then rises at 1 unit per second with no limit, while the door swings and a helper
 * collider is enabled.
 */
using UnityEngine;

public class AirBalloon : MonoBehaviour {

	private Transform trans;
	public Animator anim;
	public Transform door_trans;
	public ParticleEmitter emit;
	public bool is_animate, is_move_up;

    public GameObject collider_kostyl;

	void Start () {
		trans = transform;
	}

	public void Activate () {
		is_animate = true;
		emit.minSize = 1.5f;
		emit.maxSize = 2.5f;
	}
	
	void Update () {
		if (is_animate) {
			if (!is_move_up) {
				if (trans.position.y > 2.5f) {
					trans.Translate (-Vector3.up * Time.deltaTime * 3);
				} else {
					is_move_up = true;
				}
			}

			if (is_move_up) {
				trans.Translate (Vector3.up * Time.deltaTime * 1.0f);
			}

            // The door turns only while its z angle is between 1 and 100 degrees.
            if (door_trans.eulerAngles.z > 1)
			if (door_trans.eulerAngles.z < 100) {
				door_trans.Rotate (trans.forward * Time.deltaTime * 50);

                if (collider_kostyl)
                    if (!collider_kostyl.activeSelf) collider_kostyl.SetActive(true);
			}
		}
	}
}
