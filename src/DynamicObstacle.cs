/*
 * Marks a loose part, such as a piece of the wrecked car or of a snowman, as an obstacle that
 * moves by physics.
 */
using UnityEngine;

public class DynamicObstacle : MonoBehaviour
{
}
