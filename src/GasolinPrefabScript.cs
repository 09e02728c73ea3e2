/*
 * Spins an active pickup 100 degrees per second about its z axis in physics steps, and on touching
 * an object named "Car" stops its rigidbody and hides itself.
 */
using UnityEngine;

[System.Serializable]
public class GasolinPrefabScript : MonoBehaviour {

	public virtual void Start () 
	{
		
	}
	
	public virtual void Update ()
	{
		
	}
	
	public virtual void FixedUpdate ()
	{
		if(gameObject.activeInHierarchy)
			transform.Rotate(0*Time.deltaTime, 0*Time.deltaTime, 100*Time.deltaTime);
	}
	
	public virtual void OnCollisionEnter (UnityEngine.Collision other) {		
		if(other.transform.name=="Car"){
			rigidbody.velocity=Vector3.zero;	
			rigidbody.angularVelocity=Vector3.zero;
			gameObject.SetActive(false);
		}
	}
}
