/*
 * Spins its object about its own up axis at 25 degrees per second.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RotateCarScript : MonoBehaviour
{
	
	private int RotationSpeed = 25;

	void Update () 
	{
		transform.Rotate(Vector3.up*RotationSpeed*Time.deltaTime);	
	}
	
}
