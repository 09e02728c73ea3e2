using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CarPrefabScript : MonoBehaviour{

	public float MaxSpeed;
	public float Speed;
	float SqrtMaxSpeed;

	Vector3 fwd;
	Vector3 left;
	Vector3 right;
	RaycastHit hit;//fwd
	float XOffset;//Offset from center for first and second sensor
	float YOffset;//Offset from the ground
	float Turvavali;//Distance between cars
	float Turvavali2;//Distance to other cars and walls
	float BrakingPower;//How fast this car stops

	public Renderer BackLightLeft;//Car back light
	public Renderer BackLightRight;
	bool BrakingColorSet;//True if braking light is set

	GameObject CarScriptGameObject;//CarScript gameobject, used for getting Info
	CarScript CarScriptComponent;//CarScript script, used for getting info
	Transform TransformThis;
	Rigidbody RigidbodyThis;
	
	public bool ThisCarIsPassed;
	
	List<float> ListOfLanes = new List<float>();//X positions of lanes
	public int LaneIndex;//Index of lane
	
	bool CarInFront1;
	bool CarInFront2;
	
	//Lane changing start
	public bool ChosenForLaneChanging;//If car is going to change lanes
	public float LaneChangingWaitingTime;//Random time between cars before initiating move to other lane
	public float LaneChangingWaitingStartTime;//Lane waitin start time(sets in CarPrefabManagerScript)
	public float LaneChangingSpeed;//Lane change speed
	public float TurningSignalSetTime;//Used with signal ON/OFF time
	public float TurningSignalOnOrOffTime;//Signal on or off time
	public bool TurningSignalOn;//Is signal on or off
	public bool BackLightsNormalizedOnce;//Just variable for updates
	public bool SetLeftOrRight;//Used in lane changing, if car chooses where to go
	public int Left;//0-right, 1-left
	//Lane changing end
	
	public bool Crash;//If car is prepared for crash

	public void Awake () {
		TransformThis = transform;
		RigidbodyThis = gameObject.rigidbody;//Cars rigidbody
		
		// Each car gets its own top speed in the range 99 to 154, in Speed units before the
		// deltaTime scaling.
		MaxSpeed = Random.Range(99f, 154f);//Random MaxSpeed for this car
		Speed = MaxSpeed;
		fwd = new Vector3(0, 0, 1);//Car forward direction
		left = new Vector3(-1, 0, 0);//Left
		right = new Vector3(1,0,0);//right
		XOffset = 0.7f;//Offset from center for first and second sensor
		YOffset = 0.5f;//Offset from the ground
		Turvavali = 6;//Distance between cars
		Turvavali2 = 3;//Distance to other cars and walls
		BrakingPower = 0.995f;//How fast this car stops

		//X positions of lanes
		ListOfLanes.Add(26.3f);
		ListOfLanes.Add(30);
		ListOfLanes.Add(33.7f);
		
		LaneChangingSpeed = 1.1f;

		TurningSignalOnOrOffTime = 0.5f;//Signal on or off time
	}

	void Start(){
		// If ChosenCar matches none of these names, both references stay null.
		if(CarManagerScript.ChosenCar == "Challenger"){
			CarScriptGameObject = GameObject.Find("Challenger");
			CarScriptComponent = (CarScript)GameObject.Find("Challenger").GetComponent(typeof(CarScript));
		}else if(CarManagerScript.ChosenCar == "Charger"){
			CarScriptGameObject = GameObject.Find("Charger");
			CarScriptComponent = (CarScript)GameObject.Find("Charger").GetComponent(typeof(CarScript));
		}else if(CarManagerScript.ChosenCar == "Salamander"){
			CarScriptGameObject = GameObject.Find("Salamander");
			CarScriptComponent = (CarScript)GameObject.Find("Salamander").GetComponent(typeof(CarScript));
		}
	}

	public void Update () {
		//BACK LIGHTS
		//If car is in front - change color
		if(Physics.Raycast(TransformThis.position + new Vector3(0, YOffset, 0) + fwd * 0 + new Vector3(-XOffset, 0, 0) , fwd, out hit, Turvavali)){
			CarInFront1 = true;
			if(hit.rigidbody != null){//if there is a car
				// The car brakes if it is faster than the car ahead or closer than 2 units,
				// whatever the speeds. BrakingPower 0.995 per frame gives about 0.995^60 ≈ 0.74 of
				// the speed after 60 frames, so braking depends on frame rate.
				if(RigidbodyThis.velocity.z > hit.rigidbody.velocity.z || hit.distance < 2){
				Speed *= BrakingPower;
					if(!BrakingColorSet){
					BackLightLeft.material.SetColor ("_Color", Color.red);
					BackLightRight.material.SetColor ("_Color", Color.red);
					BrakingColorSet = true;
					}
				}else{
				// The dim red 0.2,0,0 is the normal back light, and it is restored only when the
				// braking colour was set, so the material is not written every frame.
				if(BrakingColorSet){
					BackLightLeft.material.SetColor ("_Color", new Color(0.2f,0,0));
					BackLightRight.material.SetColor ("_Color", new Color(0.2f,0,0));
					BrakingColorSet = false;
					}
				}
			}
		}else{
		//If car is not in front
			CarInFront1 = false;
		}
		
		//If car is in front - change color
		if(Physics.Raycast(TransformThis.position + new Vector3(0, YOffset, 0) + fwd * 0 + new Vector3(XOffset, 0, 0) , fwd, out hit, Turvavali)){
			CarInFront2 = true;
			if(hit.rigidbody != null){//if there is a car
				if(RigidbodyThis.velocity.z > hit.rigidbody.velocity.z || hit.distance < 2){
				Speed *= BrakingPower;
					if(!BrakingColorSet){
					BackLightLeft.material.SetColor ("_Color", Color.red);
					BackLightRight.material.SetColor ("_Color", Color.red);
					BrakingColorSet = true;
					}
				}else{
				if(BrakingColorSet){
					BackLightLeft.material.SetColor ("_Color", new Color(0.2f,0,0));
					BackLightRight.material.SetColor ("_Color", new Color(0.2f,0,0));
					BrakingColorSet = false;
					}
				}
			}
		}else{
		//If car is not in front
			CarInFront2 = false;
		}
		
		//Back light end
		
		//No cars in fron - car goes on its MaxSpeed
		if(!CarInFront1 && !CarInFront2){
			Speed = Mathf.Lerp(Speed,MaxSpeed,Time.smoothDeltaTime * .1f);
			if(BrakingColorSet){
				BackLightLeft.material.SetColor ("_Color", new Color(0.2f,0,0));
				BackLightRight.material.SetColor ("_Color", new Color(0.2f,0,0));
				BrakingColorSet = false;
			}
		}
		
		//Lane changing
		if(gameObject.activeInHierarchy){//if active
		if(ChosenForLaneChanging){//at random
			if(LaneIndex == 0){//left lane
			//If TurningSignalSetTime is ok - set turning signal times
			if(Time.time - TurningSignalSetTime > TurningSignalOnOrOffTime){
			
			if(!TurningSignalOn){//Right turn signal
				TurningSignalOn = true;
				TurningSignalSetTime = Time.time;
				BackLightLeft.material.SetColor ("_Color", new Color(0.2f,0,0));
				BackLightRight.material.SetColor ("_Color", new Color(1.0f,0.2f,0));
			}else if(TurningSignalOn){
				TurningSignalOn = false;
				TurningSignalSetTime = Time.time;
				BackLightLeft.material.SetColor ("_Color", new Color(0.2f,0,0));
				BackLightRight.material.SetColor ("_Color", new Color(0.2f,0,0));
			}
			}
			
			// The signal blinks during the whole wait, and the move starts only after
			// LaneChangingWaitingTime has passed since LaneChangingWaitingStartTime.
			if(Time.time - LaneChangingWaitingStartTime <= LaneChangingWaitingTime){
				
			}else{
			// Only the "ColliderBody" collider counts as clear, and a miss within Turvavali2 is
			// clear too. Any other hit ends the lane change for good, leaving the car between
			// lanes if it had already started to move.
			if(Physics.Raycast(TransformThis.position + new Vector3(0, YOffset, 0) , right, out hit, Turvavali2)){
				if(hit.collider.name != "ColliderBody"){//Middle lane(right) is not empty
					ChosenForLaneChanging = false;//Do not change lane
				}else{
					// The car moves LaneChangingSpeed (1.1) units per second, so the 3.7 unit gap
					// between lanes takes about 3.4 s. The lane is reached when x passes the
					// target, with no snapping, so x can overshoot by one frame's step.
					if(TransformThis.position.x < ListOfLanes[1]){
						TransformThis.position = new Vector3(TransformThis.position.x + LaneChangingSpeed * Time.deltaTime, TransformThis.position.y, TransformThis.position.z);
					}else{
						LaneIndex = 1;//Changing to a new lane
						ChosenForLaneChanging = false;
					}
				}
			}else{//Middle lane(right) is empty
				if(TransformThis.position.x < ListOfLanes[1]){
						TransformThis.position = new Vector3(TransformThis.position.x + LaneChangingSpeed * Time.deltaTime, TransformThis.position.y, TransformThis.position.z);
				}else{
					LaneIndex = 1;//Changing to a new lane
					ChosenForLaneChanging = false;
				}
			}
			}
				
			}else if(LaneIndex == 1){//Middle lane(only for lane change)
			
			// The direction is chosen once per lane change and kept while SetLeftOrRight stays
			// true. Nothing here clears it, so later changes from the middle lane reuse the first
			// choice.
			if(!SetLeftOrRight){
				Left = Random.Range (0, 2);//0-right, 1-left
				SetLeftOrRight = true;
			}
			
			//Go to left
			if(Left != 0){
				//If TurningSignalSetTime is ok - set turning signal times
				if(Time.time - TurningSignalSetTime > TurningSignalOnOrOffTime){
				
				if(!TurningSignalOn){//Left turn signal
					TurningSignalOn = true;
					TurningSignalSetTime = Time.time;
					BackLightLeft.material.SetColor ("_Color", new Color(1.0f,0.2f,0));
					BackLightRight.material.SetColor ("_Color", new Color(0.2f,0,0));
				}else if(TurningSignalOn){
					TurningSignalOn = false;
					TurningSignalSetTime = Time.time;
					BackLightLeft.material.SetColor ("_Color", new Color(0.2f,0,0));
					BackLightRight.material.SetColor ("_Color", new Color(0.2f,0,0));
				}
				}
				
				if(Time.time - LaneChangingWaitingStartTime <= LaneChangingWaitingTime){
				
				}else{
				if(Physics.Raycast(TransformThis.position + new Vector3(0, YOffset, 0) , left, out hit, Turvavali2)){
					// From the middle lane, "BarrierLeft" within Turvavali2 also counts as clear.
					// The target x of lane 0 still stops the move before the barrier.
					if(hit.collider.name != "ColliderBody" && hit.collider.name != "BarrierLeft"){//Middle lane(left) is not empty
						ChosenForLaneChanging = false;//Do not change lane
					}else{
						if(TransformThis.position.x > ListOfLanes[0]){
							TransformThis.position = new Vector3(TransformThis.position.x - LaneChangingSpeed * Time.deltaTime, TransformThis.position.y, TransformThis.position.z);
						}else{
							LaneIndex = 0;//Changing to a new lane
							ChosenForLaneChanging = false;
						}
					}
				}else{//Middle lane(left) is empty
					if(TransformThis.position.x > ListOfLanes[0]){
							TransformThis.position = new Vector3(TransformThis.position.x - LaneChangingSpeed * Time.deltaTime, TransformThis.position.y, TransformThis.position.z);
					}else{
						LaneIndex = 0;//Changing to a new lane
						ChosenForLaneChanging = false;
					}
				}
				}
				
				//Go to right
			}else if(Left == 0){
				//If TurningSignalSetTime is ok - set turning signal times
				if(Time.time - TurningSignalSetTime > TurningSignalOnOrOffTime){
				
				if(!TurningSignalOn){//Right turn signal
					TurningSignalOn = true;
					TurningSignalSetTime = Time.time;
					BackLightLeft.material.SetColor ("_Color", new Color(0.2f,0,0));
					BackLightRight.material.SetColor ("_Color", new Color(1.0f,0.2f,0));
				}else if(TurningSignalOn){
					TurningSignalOn = false;
					TurningSignalSetTime = Time.time;
					BackLightLeft.material.SetColor ("_Color", new Color(0.2f,0,0));
					BackLightRight.material.SetColor ("_Color", new Color(0.2f,0,0));
				}
				}
				
				if(Time.time - LaneChangingWaitingStartTime <= LaneChangingWaitingTime){
				
				}else{
				if(Physics.Raycast(TransformThis.position + new Vector3(0, YOffset, 0) , right, out hit, Turvavali2)){
					// This is the mirror of the left check, where "BarrierRight" is allowed.
					if(hit.collider.name != "ColliderBody" && hit.collider.name != "BarrierRight"){//Middle lane(right) is not empty
						ChosenForLaneChanging = false;//Do not change lane
					}else{
						if(TransformThis.position.x < ListOfLanes[2]){
							TransformThis.position = new Vector3(TransformThis.position.x + LaneChangingSpeed * Time.deltaTime, TransformThis.position.y, TransformThis.position.z);
						}else{
							LaneIndex = 2;//Changing to a new lane
							ChosenForLaneChanging = false;
						}
					}
				}else{//Middle lane(right) is empty
					if(TransformThis.position.x < ListOfLanes[2]){
						TransformThis.position = new Vector3(TransformThis.position.x + LaneChangingSpeed * Time.deltaTime, TransformThis.position.y, TransformThis.position.z);
					}else{
						LaneIndex = 2;//Changing to a new lane
						ChosenForLaneChanging = false;
					}
				}
				}
				
				}
			}else if(LaneIndex == 2){//right lane
			
			//If TurningSignalSetTime is ok - set turning signal times
			if(Time.time - TurningSignalSetTime > TurningSignalOnOrOffTime){
			
			if(!TurningSignalOn){//Left turn signal
				TurningSignalOn = true;
				TurningSignalSetTime = Time.time;
				BackLightLeft.material.SetColor ("_Color", new Color(1.0f,0.2f,0));
				BackLightRight.material.SetColor ("_Color", new Color(0.2f,0,0));
			}else if(TurningSignalOn){
				TurningSignalOn = false;
				TurningSignalSetTime = Time.time;
				BackLightLeft.material.SetColor ("_Color", new Color(0.2f,0,0));
				BackLightRight.material.SetColor ("_Color", new Color(0.2f,0,0));
			}
			}
			
			if(Time.time - LaneChangingWaitingStartTime <= LaneChangingWaitingTime){
				
			}else{
			// The right lane moves only to the middle lane, so the target is ListOfLanes[1] and
			// not lane 0.
			if(Physics.Raycast(TransformThis.position + new Vector3(0, YOffset, 0) , left, out hit, Turvavali2)){
				if(hit.collider.name != "ColliderBody" && hit.collider.name != "BarrierLeft"){//Middle lane(left) is not empty
					ChosenForLaneChanging = false;//Do not change lane
				}else{
					if(TransformThis.position.x > ListOfLanes[1]){
						TransformThis.position = new Vector3(TransformThis.position.x - LaneChangingSpeed * Time.deltaTime, TransformThis.position.y, TransformThis.position.z);
					}else{
						LaneIndex = 1;//Changing to a new lane
						ChosenForLaneChanging = false;
					}
				}
			}else{//Middle lane(left) is empty
				if(TransformThis.position.x > ListOfLanes[1]){
					TransformThis.position = new Vector3(TransformThis.position.x - LaneChangingSpeed * Time.deltaTime, TransformThis.position.y, TransformThis.position.z);
				}else{
					LaneIndex = 1;//Changing to a new lane
					ChosenForLaneChanging = false;
				}
			}
			}
				
			}
		}else if(!ChosenForLaneChanging){//Reset back lights when not lane changing
			// When a change is dropped or ends, a signal left on is switched back to the normal
			// dim red. If it was already off in its blink, the colours are left as they are.
			if(TurningSignalOn){
					TurningSignalOn = false;
					BackLightLeft.material.SetColor ("_Color", new Color(0.2f,0,0));
					BackLightRight.material.SetColor ("_Color", new Color(0.2f,0,0));
				}
		}
		}
		//Lane changing end
	}
	
	public void FixedUpdate(){
		if(!Crash){
			// Speed is scaled by deltaTime. In FixedUpdate this is the fixed step, so 120 × 0.02
			// gives a z velocity of 2.4. Setting velocity every step overrides any physics impulse
			// on z, x and y.
			RigidbodyThis.velocity = new Vector3(0, 0, Speed * Time.deltaTime);
		}else if(Crash){//If this car crashes - subside speed
			// After a crash the engine no longer drives the car. The z velocity decays toward 0 by
			// about half of smoothDeltaTime per step, and x and y are kept for the physics
			// response.
			float Reset = Mathf.Lerp(RigidbodyThis.velocity.z,0,Time.smoothDeltaTime * .5f);
			Vector3 Temp = RigidbodyThis.velocity;
			Temp.z = Reset;
			RigidbodyThis.velocity = Temp;
		}
	}

}
