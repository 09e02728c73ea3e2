/*
 * Spins the coin at 40 degrees per second and drives its rigidbody along z. In FixedUpdate,
 * Time.deltaTime is the fixed step, so a 0.02 s step gives a speed of 1.4.
 */
using UnityEngine;

[System.Serializable]
public class CoinScript : MonoBehaviour {
	private Rigidbody RigidbodyThis;
	private int RotationSpeed;
	private int VelocityZ;
	
	public virtual void Start () {
		RigidbodyThis = transform.rigidbody;
		RotationSpeed = 40;
		VelocityZ = 70;
	}
	
	public virtual void Update () {
			transform.Rotate(Vector3.up * RotationSpeed * Time.deltaTime);
	}
	
	public virtual void FixedUpdate () {		
			RigidbodyThis.velocity=new Vector3 (0,0,VelocityZ*Time.deltaTime);
	}
}
