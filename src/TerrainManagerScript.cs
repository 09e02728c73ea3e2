/*
 * Keeps terrain ahead of the chosen car by leapfrogging tiles forward along z as it drives. Two
 * counters track two interleaved chains whose slots are 200 units apart, offset by 100 from each
 * other. When the car enters a chain's trigger window, that chain's tile jumps to the next slot
 * and its counter rises. Past TerrainSwitchInt moves, the first chain uses Terrain3 once and then
 * Terrain5, and the second chain uses Terrain4.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TerrainManagerScript : MonoBehaviour
{
	public GameObject Terrain1;
	public GameObject Terrain2;
	public GameObject Terrain3;
	public GameObject Terrain4;
	public GameObject Terrain5;
	
	private float Terrain1Multiplier;
	private float Terrain2Multiplier;
	
	private GameObject CarScriptGameObject;	
	private CarScript CarScriptComponent;	
	
	private int TerrainSwitchInt;
	
	void Start () 
	{	
		Terrain1Multiplier = 0;
		Terrain2Multiplier = 0;
		
		// CarManagerScript.ChosenCar must name one of the three cars, or CarScriptGameObject stays
		// unset for Update.
		if(CarManagerScript.ChosenCar=="Challenger")
		{
			CarScriptGameObject = GameObject.Find("Challenger");
			CarScriptComponent = (CarScript)GameObject.Find ("Challenger").GetComponent(typeof(CarScript));
		}			
		
		else if(CarManagerScript.ChosenCar=="Charger")
		{
			CarScriptGameObject = GameObject.Find("Charger");
			CarScriptComponent = (CarScript)GameObject.Find ("Charger").GetComponent(typeof(CarScript));
		}
		
		else if(CarManagerScript.ChosenCar=="Salamander")
		{
			CarScriptGameObject = GameObject.Find("Salamander");
			CarScriptComponent = (CarScript)GameObject.Find ("Salamander").GetComponent(typeof(CarScript));
		}
		
		TerrainSwitchInt = 15;
		
	}
	
	void Update ()  {
		
		// At count m, the first chain triggers when the car's z is between 150+200m and 350+200m,
		// and it moves the tile to 200+200m. At m 0, z 150 places Terrain1 at 200; at m 1, z 350
		// places it at 400. Only one step happens per frame.
		if (Terrain1Multiplier < TerrainSwitchInt)
		{
		
			if(CarScriptGameObject.transform.position.z >= (150 + Terrain1Multiplier*200))
			{			
				if(CarScriptGameObject.transform.position.z <= (350 + Terrain1Multiplier*200))
				{
					Terrain1.transform.position = new Vector3 (Terrain1.transform.position.x , Terrain1.transform.position.y, (200 + Terrain1Multiplier*200));
		
					Terrain1Multiplier += 1;
				}
			}
		}
		
		else if(Terrain1Multiplier == TerrainSwitchInt)
		{
			
			
			// At m 15 the window starts at z 3150 and Terrain3 goes to 3200; this branch runs
			// once, since m then exceeds 15.
			if(CarScriptGameObject.transform.position.z >= (150 + Terrain1Multiplier*200))
			{
				if(CarScriptGameObject.transform.position.z <= (350 + Terrain1Multiplier*200))
				{
					// These later tiles get x forced to 0 before z is set, while Terrain1 and
					// Terrain2 keep their x.
					Terrain3.transform.position = new Vector3 (0, Terrain3.transform.position.y, Terrain3.transform.position.z);	
					Terrain3.transform.position = new Vector3 (Terrain3.transform.position.x, Terrain3.transform.position.y, (200 + Terrain1Multiplier*200));
		
					Terrain1Multiplier += 1;
				}
			}
						
		}
		
		
		else if (Terrain1Multiplier > TerrainSwitchInt) {
		
			if(CarScriptGameObject.transform.position.z >= (150 + Terrain1Multiplier*200)) 
			{
	
				if(CarScriptGameObject.transform.position.z <= (350 + Terrain1Multiplier*200))
				{
					Terrain5.transform.position = new Vector3 (0, Terrain5.transform.position.y, Terrain5.transform.position.z);	
					Terrain5.transform.position = new Vector3 (Terrain5.transform.position.x, Terrain5.transform.position.y, (200 + Terrain1Multiplier*200));
		
					Terrain1Multiplier += 1;
				}
			}									
		}
		
				
		// The second chain follows the same rule shifted 100 units: it triggers from 250+200m and
		// places the tile at 300+200m, between the first chain's slots.
		if (Terrain2Multiplier < TerrainSwitchInt)
		{
		
			if(CarScriptGameObject.transform.position.z >= (250 + Terrain2Multiplier*200))
			{			
				if(CarScriptGameObject.transform.position.z <= (450 + Terrain2Multiplier*200))
				{
					Terrain2.transform.position = new Vector3 (Terrain2.transform.position.x, Terrain2.transform.position.y, (300 + Terrain2Multiplier*200));
		
					Terrain2Multiplier += 1;
				}
			}
			
						
		}
		
		else if(Terrain2Multiplier >= TerrainSwitchInt)
		{
			
			
			if(CarScriptGameObject.transform.position.z >= (250 + Terrain2Multiplier*200))
			{
				if(CarScriptGameObject.transform.position.z <= (450 + Terrain2Multiplier*200))
				{
					Terrain4.transform.position = new Vector3 (0, Terrain4.transform.position.y, Terrain4.transform.position.z);	
					Terrain4.transform.position = new Vector3 (Terrain4.transform.position.x, Terrain4.transform.position.y, (300 + Terrain2Multiplier*200));
		
					Terrain2Multiplier += 1;
				}
			}
						
		}
		
	}
}
