/*
 * Once the player car's z passes the finish_stop marker, the barge moves along its forward axis at
 * 2 units per second, swings its door while the door's z angle is between 260 and 360 degrees, and
 * enables a helper collider once.
 */
using UnityEngine;

public class Barge : MonoBehaviour {

	private Transform trans;
	public Transform 
		door_trans,						//для открытия двери
		finish_stop;					//координаты остановки у финиша

    public GameObject collider_kostyl;
	
	private float timer;
	
	private bool is_animate;			//флаг для активации анимации

	void Start () {
		trans = transform;
	}

	void Update () {
		//Condition for barge activating
		if (!is_animate && CarController.I != null) {
			// Activation is one-way; is_animate is never cleared, so this check stops after the
			// first pass.
			if (CarController.I.mytrans.position.z > finish_stop.position.z) {
				is_animate = true;
			}
		}

		//Animation part
		if (is_animate) {
			trans.Translate (trans.forward * 2 * Time.deltaTime, Space.World);

            if (door_trans.eulerAngles.z < 360)
                if (door_trans.eulerAngles.z > 260)
                {
                    door_trans.Rotate(trans.forward * 30 * Time.deltaTime);
                }

            if (collider_kostyl)
                if (!collider_kostyl.activeSelf)
                {
                    if (CarController.I != null)
                    {
                        Vector3 _col_pos_kostyl = collider_kostyl.transform.position;
                        // Before it is first enabled, the collider is moved to 3 units behind the
                        // car in z, keeping its other coordinates.
                        _col_pos_kostyl.z = CarController.I.mytrans.position.z - 3;
                        collider_kostyl.transform.position = _col_pos_kostyl;
                    }

                    collider_kostyl.SetActive(true);
                }
		}
	}
}
