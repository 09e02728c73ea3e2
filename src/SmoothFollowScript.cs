using System;
using UnityEngine;

[System.Serializable]
public class SmoothFollowScript : MonoBehaviour
{
	public Transform Target;
	public float Distance;
	public float Height;
	public float HeightDamping;
	public float RotationDamping;
	public bool LookAtTarget;
	
	private float wantedRotationAngle;
	private float wantedHeight;
	
	private float currentRotationAngle;
	private float currentHeight;
	
	private Quaternion currentRotation;
	
	void Start()
	{
		// These four assignments override whatever the inspector holds. LookAtTarget keeps its
		// inspector value.
		HeightDamping = 10.0f;
		RotationDamping = 0.1f;
		Distance = 6.0f;
		Height = 6.0f;
		
	}
 
	void FixedUpdate() {
		if (!Target)
			return;
		 
		// Calculate the current rotation angles
		float wantedRotationAngle = Target.eulerAngles.y;
		float wantedHeight = Target.position.y + Height;
		
		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;
		
		// Damp the rotation around the y-axis
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, RotationDamping * Time.deltaTime);
		
		// Damp the height
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, HeightDamping * Time.deltaTime);
		
		// Convert the angle into a rotation
		Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
		
		// Set the position of the transform to the position of the target
		transform.position = Target.position;
		
		// Subtract the height and a certain distance behind, according to the rotation of the target and the distance
		transform.position -= currentRotation * Vector3.forward * Distance;
 
		// Set the height of the transform
		transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
		
		// x is forced to 30 last, so the camera never follows sideways; only height and z track
		// the target.
		transform.position = new Vector3(30, transform.position.y, transform.position.z); 
			
		// Always look at the target
		if (LookAtTarget)  transform.LookAt (Target);
	}	
}
