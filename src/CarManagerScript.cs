using UnityEngine;

/// <summary>
/// Reads the car chosen in SelectCar and leaves only that one of the three player cars active; the
/// other game-scene scripts find the player's car by ChosenCar.
/// </summary>
[System.Serializable]
public class CarManagerScript : MonoBehaviour {
	[System.NonSerialized]
	public
	static string ChosenCar;
	
	[System.NonSerialized]
	public
	static bool Android;
	
	public GameObject Challenger;
	public GameObject Charger;
	public GameObject Salamander;
	
	public virtual void Awake () {
		ChosenCar = PlayerPrefs.GetString("ChosenCar","Charger");
		Android = Application.platform == RuntimePlatform.Android;
		
		Challenger.SetActive(ChosenCar == "Challenger");
		Charger.SetActive(ChosenCar == "Charger");
		Salamander.SetActive(ChosenCar == "Salamander");
	}
}
