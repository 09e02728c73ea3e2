/*
 * Finds the scene object named "Car" and its CarScript, then creates one Gasolin instance at
 * height 0.25, tipped -90 degrees about x, and hides it at once; Update does nothing.
 */
using UnityEngine;

[System.Serializable]
public class GasolinPrefabManager : MonoBehaviour {
	private GameObject CarScriptGameObject;
	private CarScript CarScriptComponent;
	private GameObject GasolinPrefab;
	public GameObject Gasolin;
	
	public virtual void Start () {						
		CarScriptGameObject= GameObject.Find ("Car");
		CarScriptComponent=(CarScript)GameObject.Find("Car").GetComponent(typeof(CarScript));			
		GasolinPrefab = (GameObject)Instantiate (Gasolin,new Vector3(0,+0.25f,0), Quaternion.Euler (-90,0,0));	
		GasolinPrefab.SetActive(false);
	}
	
	public virtual void Update () {	
		
	}
}
