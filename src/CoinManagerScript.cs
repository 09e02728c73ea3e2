/*
 * Places one reusable coin ahead of the player's car in one of three lanes on a timer, and awards
 * it when the car comes close. Start finds the car named by CarManagerScript.ChosenCar, creates
 * the single coin instance and fills the lane list. Update then moves that same instance forward
 * of the car every interval and checks the pickup distance each frame, adding to the car's
 * NumberOfCoinsGathered.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CoinManagerScript : MonoBehaviour {
	public GameObject Coin;
	private GameObject InstantiatedCoin;
	private List<float> ListOfLanes = new List<float>();
	private GameObject CarScriptGameObject;
	private CarScript CarScriptComponent;
	public AudioSource CoinPickupAudioSource;
	private int RandomIndex;
	private GameObject ChosenCarPrefab;
	private int ChosenLaneIndex;
	/// <summary>
	/// The coin is placed this many units ahead of the car along z.
	/// </summary>
	private int ActivationDistance = 40;
	private float PassingCloseDistance = 2.5f;
	private float DistanceToCar;
	private int DistanceAfterComputerCarsDisappear = 20;
	private List<GameObject> ListOfActiveCarPrefabs = new List<GameObject>();
	private float MinDistanceToOtherCar = 6;
	private int InstantiatingInterval = 10;
	private float PreviousTimePointWhenInstantiated;
	private int Level;
	
	public virtual void Start () {	
		// Update reads CarScriptGameObject and CarScriptComponent every frame, so ChosenCar must
		// equal one of these three names and a scene object with that exact name must exist.
		if (CarManagerScript.ChosenCar == "Challenger") {
			CarScriptGameObject= GameObject.Find ("Challenger");
			CarScriptComponent=(CarScript)GameObject.Find("Challenger").GetComponent(typeof(CarScript));
		} else if (CarManagerScript.ChosenCar == "Charger") {
			CarScriptGameObject= GameObject.Find ("Charger");
			CarScriptComponent=(CarScript)GameObject.Find("Charger").GetComponent(typeof(CarScript));
		} else if (CarManagerScript.ChosenCar == "Salamander") {
			CarScriptGameObject= GameObject.Find ("Salamander");
			CarScriptComponent=(CarScript)GameObject.Find("Salamander").GetComponent(typeof(CarScript));
		}
		// Created once; each later spawn moves and reactivates this instance, and a pickup only
		// deactivates it.
		InstantiatedCoin = (GameObject)Instantiate (Coin, new Vector3 (0,1,0), Quaternion.Euler (0,0,0));
		ListOfLanes.Add (25.6f);
		ListOfLanes.Add (30);
		ListOfLanes.Add (34.7f);
	}
	
	public virtual void Update () {		
		// Instantiate coins		
		if ( CarScriptComponent.Level == 0 && ((Time.time - PreviousTimePointWhenInstantiated) > InstantiatingInterval) ) {		
			InstantiatedCoin.SetActive (true);
			PreviousTimePointWhenInstantiated = Time.time;
			ChosenLaneIndex = Random.Range (0, ListOfLanes.Count);
			Vector3 InstantiatedPosition=new Vector3 (0,0,0);
			if (ChosenLaneIndex == 0) {
				// The outer lanes are pulled toward the middle. Lane 0 lands between
				// 25.6*1.015≈25.98 and 25.6*1.03≈26.37, and lane 2 between 34.7*0.97≈33.66 and
				// 34.7*0.985≈34.18. Lane 1 may shift up to 3% either way.
				InstantiatedPosition = new Vector3 (ListOfLanes[ChosenLaneIndex]*Random.Range(1.015f,1.03f), 0.5f, CarScriptGameObject.transform.position.z + ActivationDistance);
				InstantiatedCoin.transform.position = InstantiatedPosition;
			} else if (ChosenLaneIndex == 1) {
				InstantiatedPosition = new Vector3 (ListOfLanes[ChosenLaneIndex]*Random.Range(0.97f,1.03f), 0.5f, CarScriptGameObject.transform.position.z + ActivationDistance);
				InstantiatedCoin.transform.position = InstantiatedPosition;
			} else if (ChosenLaneIndex == 2) {
				InstantiatedPosition = new Vector3 (ListOfLanes[ChosenLaneIndex]*Random.Range(0.97f,0.985f), 0.5f, CarScriptGameObject.transform.position.z + ActivationDistance);
				InstantiatedCoin.transform.position = InstantiatedPosition;
			}
		}
		
		// A squared distance under 2 means within about 1.41 units. The active check stops a
		// hidden coin from being counted again on later frames.
		if (Vector3.SqrMagnitude(InstantiatedCoin.transform.position-CarScriptGameObject.transform.position)<2 && InstantiatedCoin.activeInHierarchy) {	
			if(CoinPickupAudioSource!=null && PlayerPrefs.GetInt("SFX", 1)!=0 && CoinPickupAudioSource.isPlaying==false)
				CoinPickupAudioSource.Play ();
			InstantiatedCoin.SetActive (false);
			CarScriptComponent.NumberOfCoinsGathered+=1;
		}
	}
}
