/*
 * What happens when the car destroys this object (CarController.ActivateSelfEffect): obj_type is
 * the explosion shown at obj_type_delta_pos from the hit, trans is detached, obj is shown, rigs
 * are blown apart with force, destroy_additional_obj is destroyed, and is_destroy_self destroys
 * the object itself. is_can_revive lets a bomb that wrecks the car allow a revive.
 */
using UnityEngine;

public class DynamicAccessor : MonoBehaviour
{
	public ObjectPullType obj_type;
	public Vector3 obj_type_delta_pos;
	public Transform trans;
	public GameObject obj;
	public Rigidbody[] rigs;
	public float force = 1f;
	public GameObject destroy_additional_obj;
	public bool is_destroy_self;
	public bool is_can_revive;
}
