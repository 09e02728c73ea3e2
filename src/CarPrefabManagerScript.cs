/*
 * Keeps a fixed pool of nine computer-driven traffic cars around the player's car, spawning them
 * into three lanes and counting the ones the player overtakes. Start finds the player car named by
 * CarManagerScript.ChosenCar, creates one instance of each assigned prefab and switches them all
 * off. Each Update derives a spawn spacing and interval from the player's score and speed, and may
 * switch one inactive car on in a random lane 40 units ahead, writing its lane and lane-change
 * settings into its CarPrefabScript. It then switches off cars that are too far behind or ahead
 * and updates each car's passed flag. Whether a pool car is in use is read only from its active
 * state, so the working lists are rebuilt from activeInHierarchy instead of being kept across
 * frames.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CarPrefabManagerScript : MonoBehaviour
{
	/// <summary>
	/// Filled once in Start with one instance of each of the nine public prefabs; cars are reused
	/// by toggling them active and inactive, and no more are created later.
	/// </summary>
	private List<GameObject> ListOfCarPrefabs = new List<GameObject>();

	/// <summary>
	/// Rebuilt from scratch every Update, holding the pool cars whose activeInHierarchy is false at
	/// that moment; spawn picks come only from here.
	/// </summary>
	private List<GameObject> ListOfNotActiveCarPrefabs = new List<GameObject>();

	/// <summary>
	/// World x coordinates of the three lanes; the index into this list is what gets stored in a
	/// spawned car's CarPrefabScript.LaneIndex.
	/// </summary>
	private List<float> ListOfLanes = new List<float>();

	private GameObject CarScriptGameObject;

	private CarScript CarScriptComponent;

	private float AmountOfCarPrefabs;

	public GameObject Crusier;

	public GameObject Crusier2;

	public GameObject Lightning;

	public GameObject Lightning2;

	public GameObject Lightning3;

	public GameObject Panther;

	public GameObject Raptor;

	public GameObject Limo;

	public GameObject Thunderbolt;

	private GameObject InstantiatedCrusier;

	private GameObject InstantiatedCrusier2;

	private GameObject InstantiatedLightning;

	private GameObject InstantiatedLightning2;

	private GameObject InstantiatedLightning3;

	private GameObject InstantiatedPanther;

	private GameObject InstantiatedRaptor;

	private GameObject InstantiatedLimo;

	private GameObject InstantiatedThunderbolt;

	private CarPrefabScript CrusierScript;

	private CarPrefabScript Crusier2Script;

	private CarPrefabScript LightningScript;

	private CarPrefabScript Lightning2Script;

	private CarPrefabScript Lightning3Script;

	private CarPrefabScript PantherScript;

	private CarPrefabScript RaptorScript;

	private CarPrefabScript LimoScript;

	private CarPrefabScript ThunderboltScript;

	private int RandomIndex;

	private GameObject ChosenCarPrefab;

	private int ChosenLaneIndex;

	private int ActivationDistance;

	private float PassingCloseDistance;

	private float DistanceToCar;

	private int DistanceAfterComputerCarsDisappear;

	/// <summary>
	/// Snapshot of the active pool cars, filled only on a frame that spawns, and used for the
	/// spacing check around the new spawn point.
	/// </summary>
	private List<GameObject> ListOfActiveCarPrefabs = new List<GameObject>();

	/// <summary>
	/// Both values are overwritten at the top of every Update from the player's score and doubled
	/// when the player is slow, so they carry nothing between frames.
	/// </summary>
	private float MinDistanceToOtherCar;

	private int ActivatingInterval;

	private float LaneChangingWaitingTimeMin;

	private float LaneChangingWaitingTimeMax;

	/// <summary>
	/// Time.time of the last spawn attempt; because it starts at zero, the first attempt waits
	/// until the game has run longer than ActivatingInterval seconds.
	/// </summary>
	private float PreviousTimePointWhenInstantiated;

	private int Level;

	/// <summary>
	/// Update depends on one of the three name branches below setting CarScriptGameObject and
	/// CarScriptComponent; with any other ChosenCar value both stay null.
	/// </summary>
	public virtual void Start()
	{
		if (CarManagerScript.ChosenCar == "Challenger")
		{
			CarScriptGameObject = GameObject.Find("Challenger");
			CarScriptComponent = (CarScript)GameObject.Find("Challenger").GetComponent(typeof(CarScript));
		}
		else if (CarManagerScript.ChosenCar == "Charger")
		{
			CarScriptGameObject = GameObject.Find("Charger");
			CarScriptComponent = (CarScript)GameObject.Find("Charger").GetComponent(typeof(CarScript));
		}
		else if (CarManagerScript.ChosenCar == "Salamander")
		{
			CarScriptGameObject = GameObject.Find("Salamander");
			CarScriptComponent = (CarScript)GameObject.Find("Salamander").GetComponent(typeof(CarScript));
		}
		// Every pool car is created at the same point (0, 1, 0) and switched off right after; its
		// real position is only set when Update spawns it.
		InstantiatedCrusier = (GameObject)Instantiate(Crusier, new Vector3(0f, 1f, 0f), Quaternion.Euler(0f, 0f, 0f));
		CrusierScript = (CarPrefabScript)InstantiatedCrusier.GetComponent(typeof(CarPrefabScript));
		InstantiatedCrusier2 = (GameObject)Instantiate(Crusier2, new Vector3(0f, 1f, 0f), Quaternion.Euler(0f, 0f, 0f));
		Crusier2Script = (CarPrefabScript)InstantiatedCrusier2.GetComponent(typeof(CarPrefabScript));
		InstantiatedLightning = (GameObject)Instantiate(Lightning, new Vector3(0f, 1f, 0f), Quaternion.Euler(0f, 0f, 0f));
		LightningScript = (CarPrefabScript)InstantiatedLightning.GetComponent(typeof(CarPrefabScript));
		InstantiatedLightning2 = (GameObject)Instantiate(Lightning2, new Vector3(0f, 1f, 0f), Quaternion.Euler(0f, 0f, 0f));
		Lightning2Script = (CarPrefabScript)InstantiatedLightning2.GetComponent(typeof(CarPrefabScript));
		InstantiatedLightning3 = (GameObject)Instantiate(Lightning3, new Vector3(0f, 1f, 0f), Quaternion.Euler(0f, 0f, 0f));
		Lightning3Script = (CarPrefabScript)InstantiatedLightning3.GetComponent(typeof(CarPrefabScript));
		InstantiatedPanther = (GameObject)Instantiate(Panther, new Vector3(0f, 1f, 0f), Quaternion.Euler(0f, 0f, 0f));
		PantherScript = (CarPrefabScript)InstantiatedPanther.GetComponent(typeof(CarPrefabScript));
		InstantiatedRaptor = (GameObject)Instantiate(Raptor, new Vector3(0f, 1f, 0f), Quaternion.Euler(0f, 0f, 0f));
		RaptorScript = (CarPrefabScript)InstantiatedRaptor.GetComponent(typeof(CarPrefabScript));
		InstantiatedLimo = (GameObject)Instantiate(Limo, new Vector3(0f, 1f, 0f), Quaternion.Euler(0f, 0f, 0f));
		LimoScript = (CarPrefabScript)InstantiatedLimo.GetComponent(typeof(CarPrefabScript));
		InstantiatedThunderbolt = (GameObject)Instantiate(Thunderbolt, new Vector3(0f, 1f, 0f), Quaternion.Euler(0f, 0f, 0f));
		ThunderboltScript = (CarPrefabScript)InstantiatedThunderbolt.GetComponent(typeof(CarPrefabScript));
		ListOfCarPrefabs.Add(InstantiatedCrusier);
		ListOfCarPrefabs.Add(InstantiatedCrusier2);
		ListOfCarPrefabs.Add(InstantiatedLightning);
		ListOfCarPrefabs.Add(InstantiatedLightning2);
		ListOfCarPrefabs.Add(InstantiatedLightning3);
		ListOfCarPrefabs.Add(InstantiatedPanther);
		ListOfCarPrefabs.Add(InstantiatedRaptor);
		ListOfCarPrefabs.Add(InstantiatedLimo);
		ListOfCarPrefabs.Add(InstantiatedThunderbolt);
		foreach (GameObject carPrefab in ListOfCarPrefabs) {
			carPrefab.SetActive(false);
		}
		// Lane 1 sits 4.4 units above lane 0 in x, and lane 2 sits 4.7 units above lane 1.
		ListOfLanes.Add(25.6f);
		ListOfLanes.Add(30f);
		ListOfLanes.Add(34.7f);
		LaneChangingWaitingTimeMin = 1f;
		LaneChangingWaitingTimeMax = 2f;
		// Cars behind the player are switched off beyond 20 units, while new cars appear 40 units
		// ahead in z, and cars ahead are removed beyond 50.
		DistanceAfterComputerCarsDisappear = 20;
		ActivationDistance = 40;
		PassingCloseDistance = 2.5f;
	}

	public virtual void Update()
	{
		// Score tiers are checked top to bottom: below 5000 gives a spacing of 4 and a 3 second
		// interval and leaves MaxSpeed as it is, while each higher tier shortens the interval and
		// sets the player's MaxSpeed.
		if (CarScriptComponent.Score < 5000)
		{
			MinDistanceToOtherCar = 4f;
			ActivatingInterval = 3;
		}
		else if (CarScriptComponent.Score >= 5000 && CarScriptComponent.Score < 11000)
		{
			MinDistanceToOtherCar = 3.5f;
			// The cast truncates 2.5 to 2, so this tier spawns on the same 2 second interval as
			// the next one.
			ActivatingInterval = (int)2.5f;
			CarScriptComponent.MaxSpeed = 105;
		}
		else if (CarScriptComponent.Score >= 11000 && CarScriptComponent.Score < 24000)
		{
			MinDistanceToOtherCar = 3f;
			ActivatingInterval = 2;
			CarScriptComponent.MaxSpeed = 105;
		}
		else
		{
			MinDistanceToOtherCar = 3f;
			ActivatingInterval = 1;
			CarScriptComponent.MaxSpeed = 110;
		}
		// Below speed 90 both values double; for example, score 3000 at speed 80 gives a spacing
		// of 8 and a 6 second interval, so slow driving thins out traffic.
		if (CarScriptComponent.CurrentSpeed < 90f)
		{
			MinDistanceToOtherCar *= 2f;
			ActivatingInterval *= 2;
		}
		ListOfNotActiveCarPrefabs.Clear();
		foreach (GameObject carPrefab in ListOfCarPrefabs)
		{
			if (!carPrefab.activeInHierarchy)
			{
				ListOfNotActiveCarPrefabs.Add(carPrefab);
			}
		}
		// Spawning happens only while the player's Level is 0 and once more than
		// ActivatingInterval seconds have passed since the last attempt.
		if (CarScriptComponent.Level == 0 && Time.time - PreviousTimePointWhenInstantiated > ActivatingInterval)
		{
			if (ListOfNotActiveCarPrefabs.Count != 0)
			{
				// The timestamp is taken before the spacing check, so a spawn that is later
				// rejected still costs a full interval.
				PreviousTimePointWhenInstantiated = Time.time;
				// Random.Range with ints excludes the upper bound, so this index is always valid
				// for the non-empty list, and the lane index below lands in 0 to 2.
				RandomIndex = UnityEngine.Random.Range(0, ListOfNotActiveCarPrefabs.Count);
				ChosenCarPrefab = ListOfNotActiveCarPrefabs[RandomIndex];
				ChosenCarPrefab.SetActive(true);
				ChosenLaneIndex = UnityEngine.Random.Range(0, ListOfLanes.Count);
				CarPrefabScript carPrefabScript = (CarPrefabScript)ChosenCarPrefab.GetComponent("CarPrefabScript");
				carPrefabScript.LaneIndex = ChosenLaneIndex;
				// The lane-change state is reset on every spawn because the instance is reused and
				// may still hold values from its previous run.
				carPrefabScript.ChosenForLaneChanging = false;
				carPrefabScript.SetLeftOrRight = false;
				// About one spawn in three is marked for a lane change, with a wait drawn between
				// 1 and 2 seconds, counted from now.
				if (UnityEngine.Random.value < 0.333f)
				{
					carPrefabScript.ChosenForLaneChanging = true;
					carPrefabScript.LaneChangingWaitingTime = UnityEngine.Random.Range(LaneChangingWaitingTimeMin, LaneChangingWaitingTimeMax);
					carPrefabScript.LaneChangingWaitingStartTime = Time.time;
				}
				// This list is rebuilt after the chosen car was switched on, so it also holds the
				// chosen car, still at its old position; the distance checks below skip it.
				ListOfActiveCarPrefabs.Clear();
				foreach (GameObject carPrefab in ListOfCarPrefabs)
				{
					if (carPrefab.activeInHierarchy)
					{
						ListOfActiveCarPrefabs.Add(carPrefab);
					}
				}
				Vector3 spawnPosition;
				if (ChosenLaneIndex == 0)
				{
					// Lane 0's x is scaled by 1.015 to 1.02, which gives about 25.98 to 26.11, so
					// this lane only shifts toward the middle one; z is 40 ahead of the player.
					spawnPosition = new Vector3(ListOfLanes[ChosenLaneIndex] * UnityEngine.Random.Range(1.015f, 1.02f), 0.1f, CarScriptGameObject.transform.position.z + ActivationDistance);
					foreach (GameObject activeCar in ListOfActiveCarPrefabs) {
						// If any other active car is closer than MinDistanceToOtherCar to the spawn
						// point, the chosen car goes back to inactive. The position below is still
						// written, so it is used the next time the car is picked.
						if (activeCar != ChosenCarPrefab && Vector3.Magnitude(spawnPosition - activeCar.transform.position) < MinDistanceToOtherCar)
						{
							ChosenCarPrefab.SetActive(false);
							break;
						}
					}
					ChosenCarPrefab.transform.position = spawnPosition;
				}
				else if (ChosenLaneIndex == 1)
				{
					// The middle lane varies both ways: 30 times 0.98 to 1.02 gives 29.4 to 30.6.
					spawnPosition = new Vector3(ListOfLanes[ChosenLaneIndex] * UnityEngine.Random.Range(0.98f, 1.02f), 0.1f, CarScriptGameObject.transform.position.z + ActivationDistance);
					foreach (GameObject activeCar in ListOfActiveCarPrefabs)
					{
						if (activeCar != ChosenCarPrefab && Vector3.Magnitude(spawnPosition - activeCar.transform.position) < MinDistanceToOtherCar)
						{
							ChosenCarPrefab.SetActive(false);
							break;
						}
					}
					ChosenCarPrefab.transform.position = spawnPosition;
				}
				else if (ChosenLaneIndex == 2)
				{
					// Lane 2 is scaled by 0.98 to 0.985, about 34.01 to 34.18, so it too shifts
					// only toward the middle.
					spawnPosition = new Vector3(ListOfLanes[ChosenLaneIndex] * UnityEngine.Random.Range(0.98f, 0.985f), 0.1f, CarScriptGameObject.transform.position.z + ActivationDistance);
					foreach (GameObject activeCar in ListOfActiveCarPrefabs)
					{
						if (activeCar != ChosenCarPrefab && Vector3.Magnitude(spawnPosition - activeCar.transform.position) < MinDistanceToOtherCar)
						{
							ChosenCarPrefab.SetActive(false);
							break;
						}
					}
					ChosenCarPrefab.transform.position = spawnPosition;
				}
			}
		}
		// The despawn pass covers every pool car, including one just spawned, and measures full 3D
		// distance: the limit is 20 units behind the player and 50 ahead; a car level with the
		// player in z is never removed here.
		foreach (GameObject carPrefab in ListOfCarPrefabs)
		{
			if (carPrefab.activeInHierarchy)
			{
				DistanceToCar = Vector3.Magnitude(CarScriptGameObject.transform.position - carPrefab.transform.position);
				if (DistanceToCar > DistanceAfterComputerCarsDisappear && carPrefab.transform.position.z < CarScriptGameObject.transform.position.z)
				{
					carPrefab.SetActive(false);
				}
				else if (DistanceToCar > 50f && carPrefab.transform.position.z > CarScriptGameObject.transform.position.z)
				{
					carPrefab.SetActive(false);
				}
			}
		}
		// Each of the nine blocks below counts a car once, when its z falls behind the player's;
		// the flag stops repeat counts on later frames, and once the car is inactive the flag
		// clears and its Speed returns to MaxSpeed for its next spawn.
		if (InstantiatedCrusier.activeInHierarchy)
		{
			if (InstantiatedCrusier.transform.position.z < CarScriptGameObject.transform.position.z)
			{
				if (!CrusierScript.ThisCarIsPassed)
				{
					CrusierScript.ThisCarIsPassed = true;
					CarScriptComponent.NumberOfCarsPassed += 1;
				}
			}
		}
		else
		{
			// A car switched off by the despawn pass in this same frame is reset here straight
			// away; a car removed while still ahead of the player is never counted as passed.
			CrusierScript.ThisCarIsPassed = false;
			CrusierScript.Speed = CrusierScript.MaxSpeed;
		}
		if (InstantiatedCrusier2.activeInHierarchy)
		{
			if (InstantiatedCrusier2.transform.position.z < CarScriptGameObject.transform.position.z)
			{
				if (!Crusier2Script.ThisCarIsPassed)
				{
					Crusier2Script.ThisCarIsPassed = true;
					CarScriptComponent.NumberOfCarsPassed += 1;
				}
			}
		}
		else
		{
			Crusier2Script.ThisCarIsPassed = false;
			Crusier2Script.Speed = Crusier2Script.MaxSpeed;
		}
		if (InstantiatedLightning.activeInHierarchy)
		{
			if (InstantiatedLightning.transform.position.z < CarScriptGameObject.transform.position.z)
			{
				if (!LightningScript.ThisCarIsPassed)
				{
					LightningScript.ThisCarIsPassed = true;
					CarScriptComponent.NumberOfCarsPassed += 1;
				}
			}
		}
		else
		{
			LightningScript.ThisCarIsPassed = false;
			LightningScript.Speed = LightningScript.MaxSpeed;
		}
		if (InstantiatedLightning2.activeInHierarchy)
		{
			if (InstantiatedLightning2.transform.position.z < CarScriptGameObject.transform.position.z)
			{
				if (!Lightning2Script.ThisCarIsPassed)
				{
					Lightning2Script.ThisCarIsPassed = true;
					CarScriptComponent.NumberOfCarsPassed += 1;
				}
			}
		}
		else
		{
			Lightning2Script.ThisCarIsPassed = false;
			Lightning2Script.Speed = Lightning2Script.MaxSpeed;
		}
		if (InstantiatedLightning3.activeInHierarchy)
		{
			if (InstantiatedLightning3.transform.position.z < CarScriptGameObject.transform.position.z)
			{
				if (!Lightning3Script.ThisCarIsPassed)
				{
					Lightning3Script.ThisCarIsPassed = true;
					CarScriptComponent.NumberOfCarsPassed += 1;
				}
			}
		}
		else
		{
			Lightning3Script.ThisCarIsPassed = false;
			Lightning3Script.Speed = Lightning3Script.MaxSpeed;
		}
		if (InstantiatedPanther.activeInHierarchy)
		{
			if (InstantiatedPanther.transform.position.z < CarScriptGameObject.transform.position.z)
			{
				if (!PantherScript.ThisCarIsPassed)
				{
					PantherScript.ThisCarIsPassed = true;
					CarScriptComponent.NumberOfCarsPassed += 1;
				}
			}
		}
		else
		{
			PantherScript.ThisCarIsPassed = false;
			PantherScript.Speed = PantherScript.MaxSpeed;
		}
		if (InstantiatedRaptor.activeInHierarchy)
		{
			if (InstantiatedRaptor.transform.position.z < CarScriptGameObject.transform.position.z)
			{
				if (!RaptorScript.ThisCarIsPassed)
				{
					RaptorScript.ThisCarIsPassed = true;
					CarScriptComponent.NumberOfCarsPassed += 1;
				}
			}
		}
		else
		{
			RaptorScript.ThisCarIsPassed = false;
			RaptorScript.Speed = RaptorScript.MaxSpeed;
		}
		if (InstantiatedLimo.activeInHierarchy)
		{
			if (InstantiatedLimo.transform.position.z < CarScriptGameObject.transform.position.z)
			{
				if (!LimoScript.ThisCarIsPassed)
				{
					LimoScript.ThisCarIsPassed = true;
					CarScriptComponent.NumberOfCarsPassed += 1;
				}
			}
		}
		else
		{
			LimoScript.ThisCarIsPassed = false;
			LimoScript.Speed = LimoScript.MaxSpeed;
		}
		if (InstantiatedThunderbolt.activeInHierarchy)
		{
			if (InstantiatedThunderbolt.transform.position.z < CarScriptGameObject.transform.position.z)
			{
				if (!ThunderboltScript.ThisCarIsPassed)
				{
					ThunderboltScript.ThisCarIsPassed = true;
					CarScriptComponent.NumberOfCarsPassed += 1;
				}
			}
		}
		else
		{
			ThunderboltScript.ThisCarIsPassed = false;
			ThunderboltScript.Speed = ThunderboltScript.MaxSpeed;
		}
	}

	public virtual void FixedUpdate()
	{
	}

	public virtual void Main()
	{
	}
}
