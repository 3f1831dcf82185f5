/*
 * Spins the object each frame, vector giving degrees per second per axis.
 */
using UnityEngine;

public class RotateObj : MonoBehaviour 
{
	Transform trans;
	public Vector3 vector;
	
	void Start()  
	{	
		trans = transform;
		
	}
	
	void Update() 
	{
		trans.Rotate(vector.x*Time.deltaTime,vector.y*Time.deltaTime,vector.z*Time.deltaTime);
	}
}
