/*
 * Moves a pooled trail along the shared fire direction at 80 units per second and hides it after
 * timeToDestruct. PlayTrail resets the timer.
 */
using UnityEngine;

public class objDestructorTrail : MonoBehaviour {
    public float timeToDestruct = 0.4f;
    private float curTime;

    public Transform trans;
    public GameObject explosion;

    public void PlayTrail()
    {
        curTime = 0;
        gameObject.SetActive(true);
    }

    void Update()
    {
        curTime += Time.deltaTime;
        if (curTime > timeToDestruct)
        {
            gameObject.SetActive(false);
        }

        // A zero hit point lets the trail move freely; otherwise it stops advancing once its z
        // reaches the hit point's z.
        if (CarController.hit_point == Vector3.zero || trans.position.z < CarController.hit_point.z)
        {
            trans.Translate((CarController.fire_direction) * 80 * Time.deltaTime);
        }

    }
}
