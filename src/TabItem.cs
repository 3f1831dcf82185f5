/*
 * Marks a menu tab object with an integer id for other code to read.
 */
using UnityEngine;

public class TabItem : MonoBehaviour
{
	public int id;
}
