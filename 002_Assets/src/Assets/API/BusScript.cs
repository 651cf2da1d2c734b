/*
 * Drives a physics bus along the ordered nodes of the WavePath found on busPath, and keeps its
 * wheel meshes and engine sound in step with it. Each frame, while a WaveSpawner instance exists,
 * UpdateMove steers toward the current node and applies torque to the front wheels when going
 * forward or the rear wheels when reversing, then ShiftGears picks a gear from the wheel rpm. When
 * the bus is close enough to a node, ExecuteNode runs that node's behaviour and currentNode
 * advances. A trigger callback freezes the bus while a Player-tagged collider is inside it. The
 * engine audio plays one-shot transition clips that UpdateSounds follows with looping clips.
 */
using UnityEngine;
using System;

[System.Serializable]
public class WheelColliderInfo{
	public WheelCollider collider;
	public GameObject mesh;
	/// <summary>
	/// Fixed Z Euler angle of the mesh; Awake gives left wheels 90 and right wheels -90.
	/// </summary>
	public float rotationZ;
	/// <summary>
	/// Spin angle in degrees, used as the mesh's X Euler angle and increased each frame from a
	/// depending collider's rpm.
	/// </summary>
	public float rotationValue = 0.0f;
	/// <summary>
	/// Collider whose rpm spins this mesh while moving forward; the Backward field is used when
	/// reversing. Awake points both fields at the axle that gets no motor torque in that direction.
	/// </summary>
	public WheelCollider dependingColliderForRotationForward;
	public WheelCollider dependingColliderForRotationBackward;
	
	public WheelColliderInfo(WheelCollider collider, GameObject mesh, float rotationZ, WheelCollider dependingColliderForRotationForward, WheelCollider dependingColliderForRotationBackward){
		this.collider = collider;
		this.mesh = mesh;
		this.rotationZ = rotationZ;
		this.dependingColliderForRotationForward = dependingColliderForRotationForward;
		this.dependingColliderForRotationBackward = dependingColliderForRotationBackward;
	}
}

[System.Serializable]
public class BusScript : MonoBehaviour {

	/// <summary>
	/// Divisor for the drag set in UpdateMove, where drag is speed over driveSpeed, so smaller
	/// values slow the bus more.
	/// </summary>
	public float driveSpeed = 0.5f;
	public Transform busPath;
	/// <summary>
	/// Distance to the current node below which it counts as reached; the backward value applies
	/// while reversing.
	/// </summary>
	public float distanceBusToTriggerNodeForward = 1.0f;
	public float distanceBusToTriggerNodeBackward = 10.0f;
	public bool enableTriggers = true;
	/// <summary>
	/// Any value above 0 places the bus on that node in Start; 0 leaves it where it was placed.
	/// </summary>
	public int startNode = 0;
	private WavePath wave;
	private int currentNode = 0;
	/// <summary>
	/// Seconds left of a WAIT node; navigation is paused while positive.
	/// </summary>
	private float waitTime = 0.0f;
	/// <summary>
	/// Selects the driven axle, whether steering is used, the reach distance and which colliders
	/// spin the meshes.
	/// </summary>
	private bool moveForward = true;
	
	//Wheelcolliders
	public WheelCollider frontLeftWheelCollider;
	public WheelCollider frontRightWheelCollider;
	public WheelCollider backLeftWheelCollider;
	public WheelCollider backRightWheelCollider;
	
	public GameObject frontLeftWheelMesh;
	public GameObject frontRightWheelMesh;
	public GameObject backLeftWheelMesh;
	public GameObject backRightWheelMesh;
	
	/// <summary>
	/// True while a Player-tagged collider is inside the trigger; it freezes the bus.
	/// </summary>
	private bool characterIsNearBus = false;
	
	public TriggerCallback triggerCallbackComponent;

	public AudioSource engineAudioSource;
	
	private WheelColliderInfo[] collidersInfo;
	
	//Gear ratio
	public float[] gearRatio;
	/// <summary>
	/// UpdateMove indexes gearRatio with this every frame, so gearRatio needs at least one entry;
	/// ShiftGears changes it.
	/// </summary>
	public int currentGear = 0;
	
	public float engineTorque = 600.0f;
	public float maxEngineRPM = 3000.0f;
	public float minEngineRPM = 1000.0f;
	private float engineRPM = 0.0f;	
	
	/// <summary>
	/// After clamping in NavigateTowardsWaypoint this stays between -0.49 and 0.49.
	/// </summary>
	private float inputSteer = 0.0f;
	private float inputTorque = 0.0f;
	
	public void Awake(){
		// Throwing on the first missing reference stops the component here, so later methods use
		// these fields without null checks.
		if(!busPath) throw new Exception("Please add a busPath!");
		if(!frontLeftWheelCollider) throw new Exception("Please add a frontLeftWheelCollider!");
		if(!frontRightWheelCollider) throw new Exception("Please add a frontRightWheelCollider!");
		if(!backLeftWheelCollider) throw new Exception("Please add a backLeftWheelCollider!");
		if(!backRightWheelCollider) throw new Exception("Please add a backRightWheelCollider!");
		if(!frontLeftWheelMesh) throw new Exception("Please add a frontLeftWheelMesh!");
		if(!frontRightWheelMesh) throw new Exception("Please add a frontRightWheelMesh!");
		if(!backLeftWheelMesh) throw new Exception("Please add a backLeftWheelMesh!");
		if(!backRightWheelMesh) throw new Exception("Please add a backRightWheelMesh!");
		if(!triggerCallbackComponent) throw new Exception("Please add a triggerCallbackComponent!");
		if(!engineAudioSource) throw new Exception("Please add an engineAudioSource!");
		
		collidersInfo = new WheelColliderInfo[4];
		// While moving forward every mesh spins from a rear collider and front wheels are driven;
		// while reversing every mesh spins from a front collider.
		collidersInfo[0] = new WheelColliderInfo(frontLeftWheelCollider, frontLeftWheelMesh, 90.0f, backLeftWheelCollider, frontLeftWheelCollider);
		collidersInfo[1] = new WheelColliderInfo(frontRightWheelCollider, frontRightWheelMesh, -90.0f, backRightWheelCollider, frontRightWheelCollider);
		collidersInfo[2] = new WheelColliderInfo(backLeftWheelCollider, backLeftWheelMesh, 90.0f, backLeftWheelCollider, frontLeftWheelCollider);
		collidersInfo[3] = new WheelColliderInfo(backRightWheelCollider, backRightWheelMesh, -90.0f, backRightWheelCollider, frontRightWheelCollider);
		
		
		wave = (WavePath) busPath.GetComponent(typeof(WavePath));
		// Only the enter and exit handlers are registered; the second slot is left null.
		triggerCallbackComponent.SetCallbackFuncs(triggerEnter, null, triggerExit);
	}
	
	public void Start(){
		// Lowering the centre of mass to -1.5 in local space makes the body less prone to tipping.
		Vector3 centerOfMass = this.rigidbody.centerOfMass;
		centerOfMass.y = -1.5f;
		this.rigidbody.centerOfMass = centerOfMass;
		
		if(startNode > 0) {
			currentNode = startNode;
			GameObject node = wave.GetNode(currentNode);
			this.transform.position = node.transform.position;
		}
		
		// Played without looping so that UpdateSounds switches to the steady ride loop once it
		// ends.
		SetEngineSound(GameSounds.instance.busRideStart, false);
	}
	
	private void SetEngineSound(SoundDesc sound, bool loop) {
		engineAudioSource.clip = sound.clip;
		engineAudioSource.loop = loop;
		engineAudioSource.Play();
	}
	
	private void UpdateSounds() {
		// Each one-shot transition clip is followed by a loop when it stops: ride start and
		// backwards-to-idle lead to the steady loop, idle-to-backwards leads to the backwards
		// loop.
		if (engineAudioSource.clip == GameSounds.instance.busRideStart.clip && !engineAudioSource.isPlaying) {
			SetEngineSound(GameSounds.instance.busRideSteady, true);
		} else if (engineAudioSource.clip == GameSounds.instance.busIdleToBackwards.clip && !engineAudioSource.isPlaying) {
			SetEngineSound(GameSounds.instance.busBackwards, true);
		} else if (engineAudioSource.clip == GameSounds.instance.busBackwardsToIdle.clip && !engineAudioSource.isPlaying){
			SetEngineSound(GameSounds.instance.busRideSteady, true);
		}
	}
	
	public void Update(){
		// Sounds keep updating without a WaveSpawner, but the bus neither moves nor aligns its
		// wheels.
		if(WaveSpawner.GetInstance()) {			
			UpdateMove();
			UpdateWheelAlignment();
		}
		
		UpdateSounds();
	}

	public void UpdateMove(){
		// Sleeping every frame holds the bus still; inputs are not recomputed and waitTime does
		// not count down.
		if(characterIsNearBus) this.rigidbody.Sleep();
		else {
		// Drag grows with speed: at 5 m/s and driveSpeed 0.5 drag is 10.
		this.rigidbody.drag = this.rigidbody.velocity.magnitude / driveSpeed;
		
		if (waitTime <= 0.0f) {
			NavigateTowardsWaypoint ();
		} else {
			// During a wait torque fades by 10% per frame and no node is approached or advanced.
			inputTorque *= 0.9f;
			waitTime -= Time.deltaTime;
		}

		// Average front rpm times the current ratio: rpm 200 and 250 with ratio 10 gives 2250.
		engineRPM = (frontLeftWheelCollider.rpm + frontRightWheelCollider.rpm)/2 * gearRatio[currentGear];
			
		ShiftGears();
		
		// Torque shrinks with higher ratios: 600 / 10 * 0.8 gives 48 per driven wheel.
		if(moveForward){
			backLeftWheelCollider.motorTorque = 0;
			backRightWheelCollider.motorTorque = 0;
			
			frontLeftWheelCollider.motorTorque = (engineTorque / gearRatio[currentGear]) * inputTorque;
			frontRightWheelCollider.motorTorque = (engineTorque / gearRatio[currentGear]) * inputTorque;
		} else {
			frontLeftWheelCollider.motorTorque = 0;
			frontRightWheelCollider.motorTorque = 0;
			backLeftWheelCollider.motorTorque = (engineTorque / gearRatio[currentGear]) * inputTorque;
			backRightWheelCollider.motorTorque = (engineTorque / gearRatio[currentGear]) * inputTorque;
		}		
		
		// Only the front colliders steer, and the clamp limits the angle to 30 * 0.49 = 14.7
		// degrees.
		frontLeftWheelCollider.steerAngle = 30 * inputSteer;
		frontRightWheelCollider.steerAngle = 30 * inputSteer;
		}
	}
	
	public void UpdateWheelAlignment(){
		foreach(WheelColliderInfo info  in collidersInfo){
			RaycastHit hit;
			Vector3 colliderPosition = info.collider.transform.TransformPoint(info.collider.center);
			
			// A ray as long as suspension plus radius finds the ground, and the mesh centre sits
			// one radius above the hit.
			if (Physics.Raycast (colliderPosition, -info.collider.transform.up, out hit, info.collider.suspensionDistance + info.collider.radius)){
				//Set the y-axis of the collider mesh on the y-axis of the wheel collider
    			info.mesh.transform.position = hit.point + info.collider.transform.up*info.collider.radius;
            }
            else {
				// With no ground found, the mesh hangs at full suspension extension.
				info.mesh.transform.position = colliderPosition - info.collider.transform.up*info.collider.suspensionDistance;
            }
            
            //Apply the correct rotation to the wheel mesh
            info.mesh.transform.rotation = info.collider.transform.rotation * Quaternion.Euler(info.rotationValue, info.collider.steerAngle, info.rotationZ);
            
            //Update the rotation of depending colliders without y-axis steering
            WheelCollider dependingCollider = (moveForward) ? info.dependingColliderForRotationForward : info.dependingColliderForRotationBackward;
			// 360/60 is integer division giving 6, so rpm becomes degrees per second: 100 rpm at
			// 0.02 s per frame adds 12 degrees.
			info.rotationValue += dependingCollider.rpm * (360/60) * Time.deltaTime;
		}
	}
	
	public void ShiftGears() {
		int index;
		// Upshift picks the lowest index whose ratio keeps front-left rpm under the maximum:
		// ratios {10, 6, 3} at 400 rpm give 4000, 2400 and select index 1. If no ratio fits, the
		// gear stays.
		if(engineRPM >= maxEngineRPM){
			index = currentGear;
			for(int i = 0; i < gearRatio.Length; i++){
				if(frontLeftWheelCollider.rpm * gearRatio[i] < maxEngineRPM){
					index = i;
					break;
				}
			}
						
			currentGear = index;		
		}
		
		// Downshift searches from the highest index for a ratio that lifts front-left rpm above
		// the minimum; with negative rpm while reversing none qualifies and the gear stays.
		if(engineRPM <= minEngineRPM){
			index = currentGear;
			for(int i = gearRatio.Length-1; i >= 0; i--){
				if(frontLeftWheelCollider.rpm * gearRatio[i] > minEngineRPM){
					index = i;
					break;
				}
			}
			
			currentGear = index;
		}
	}

	public void NavigateTowardsWaypoint(){
		GameObject node = wave.GetNode(currentNode);

		// With no node returned, inputs keep their previous values.
		if (!node) {
			return;
		}

		//Find the steering
		Vector3 target = transform.InverseTransformPoint(new Vector3(node.transform.position.x, transform.position.y, node.transform.position.z));

		// The 0.01 fallback avoids dividing by zero when the bus sits exactly on the node.
		float dist = target.magnitude != 0.0f ? target.magnitude : 0.01f;
		// x over distance is the sine of the heading error: a node 45 degrees right gives 0.707,
		// clamped to 0.49 below.
		inputSteer = target.x / dist;
		
		if (!moveForward) {
			inputSteer = 0;
		}
		if(inputSteer >= 0.5f)	inputSteer = 0.49f;
		else if(inputSteer <= -0.5f) inputSteer = -0.49f;

		// Forward share minus steering: straight ahead gives 1; the 45-degree case gives 0.707 -
		// 0.49 = 0.217; a node behind gives negative torque, which drives the rear wheels backward
		// while reversing.
		inputTorque = target.z / dist - Mathf.Abs(inputSteer);
		
		//If the distance is small enough move on to the next node (possibly also execute behaviour)
		if(target.magnitude < (moveForward ? distanceBusToTriggerNodeForward : distanceBusToTriggerNodeBackward)) {
			ExecuteNode();
			currentNode++;
		}
	}
	
	public void ExecuteNode(){
		GameObject waveNodeGameObject = wave.GetNode (currentNode);

		if (!waveNodeGameObject) {
			return;
		}

		WaveNode waveNode = waveNodeGameObject.GetComponent(typeof(WaveNode)) as WaveNode;
		if(!waveNode) return;

		if (waveNode.nodeType == BehaviourType.TRIGGER_PATH) {
			// With triggers disabled, trigger nodes do nothing, but the bus still advances past
			// them.
			if(!enableTriggers) return;
			
			// Spawns each non-null entry among the first numTriggerPaths trigger paths.
			for (int i = 0; i < waveNode.numTriggerPaths; i++) {
				if(waveNode.triggerPaths[i])
					WaveSpawner.GetInstance ().SpawnWave (waveNode.triggerPaths[i]);
			}
		} 
		
		else if (waveNode.nodeType == BehaviourType.MOVE_BACKWARD) {
			// The transition clip plays once, and UpdateSounds then starts the backwards loop.
			moveForward = false;
			SetEngineSound(GameSounds.instance.busIdleToBackwards, false);
		} 
		else if (waveNode.nodeType == BehaviourType.MOVE_FORWARD) {
			moveForward = true;
			SetEngineSound(GameSounds.instance.busBackwardsToIdle, false);
		} 
		else if (waveNode.nodeType == BehaviourType.WAIT){
			// Idle loops on, since UpdateSounds does not replace it; it plays until a later node
			// sets another sound.
			waitTime = waveNode.data;
			SetEngineSound(GameSounds.instance.busIdle, true);
		}
		else if(waveNode.nodeType == BehaviourType.ENABLE_DISABLE_MESHES){
			if(waveNode.go) {
				EnableDisableMeshes edm = waveNode.go.GetComponent(typeof(EnableDisableMeshes)) as EnableDisableMeshes;
				if(edm) edm.ExecuteSwap();
			}
		}
		else if(waveNode.nodeType == BehaviourType.END_GAME_SUCCESSFULL){
			FLSystem.GetInstance().SetEndSequenceMode(FLSystem.ESM_WON);
			SetEngineSound(GameSounds.instance.busRideEnd, false);
			
			// The achievement is unlocked only when the game is won with the town hall undamaged.
			if(FLSystem.GetInstance().IsTownHallUndamaged())
				Persistent.GetPlatformPlugin().UnlockAchievement(eAchievement.STEAL_THE_TOWN_HALL_INTACT);
		}
	}

	private void triggerEnter(Collider other) {
		// Deactivating the wheel colliders together with the sleep in UpdateMove keeps the bus
		// from moving while the player is close; triggerExit restores both.
		if(other.tag == "Player"){
			characterIsNearBus = true;
			frontLeftWheelCollider.gameObject.active = false;
			frontRightWheelCollider.gameObject.active = false;
			backLeftWheelCollider.gameObject.active = false;
			backRightWheelCollider.gameObject.active = false;
		}
	}
	
	private void triggerExit(Collider other) {
		if(other.tag == "Player"){
			characterIsNearBus = false;
			frontLeftWheelCollider.gameObject.active = true;
			frontRightWheelCollider.gameObject.active = true;
			backLeftWheelCollider.gameObject.active = true;
			backRightWheelCollider.gameObject.active = true;
		}
	}
}
