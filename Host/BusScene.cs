// The "Bus" TRIGGERS mission: the town hall rides on a bus that drives its WavePath. The path's WaveNodes send waves, wait, back up,
// drive on, open the road block (EnableDisableMeshes) and end the game won. The player starts at (0, 0, 20) facing -z; the bus starts
// beside him at x = 12 facing -z, the town hall door on its side towards the player; the enemies come from -z along the crosshair's line.
using UnityEngine;

public static partial class Scenes
{
	static void Bus()
	{
		GameInitializerScript init = Level(GameMode.TRIGGERS, ProtectMode.CIVILIANS);
		WavePath front = Route("PathFront", new Vector3(-1.5f, 0, -60), new Vector3(-1.5f, 0, 0));
		WavePath side = Route("PathSide", new Vector3(-40, 0, -40), new Vector3(-4, 0, -5));
		Spawner().triggerWave = Wave(0, 2, null, EnemyType.AK47, EnemyType.Exploder);

		// The road block ahead: closed until the bus has backed up, then open.
		GameObject block = Obj("RoadBlock");
		EnableDisableMeshes swap = Add<EnableDisableMeshes>(block);
		swap.meshesToEnable = new[] { Obj("BarrierOpen", block.transform, typeof(MeshRenderer)) };
		swap.meshesToDisable = new[] { Obj("BarrierClosed", block.transform, typeof(MeshRenderer)) };
		swap.particleEffect = Effect("Teleport");
		swap.meshesToEnable[0].active = false;
		block.transform.position = new Vector3(12, 0, -30);

		WavePath path = Route("BusPath", new Vector3(12, 0, 26), new Vector3(12, 0, 6), new Vector3(12, 0, -4), new Vector3(12, 0, 14),
			new Vector3(12, 0, 22), new Vector3(12, 0, -20), new Vector3(12, 0, -45));
		Node(path, 0, BehaviourType.TRIGGER_PATH, 0, front);
		Node(path, 1, BehaviourType.WAIT, 3);
		Node(path, 2, BehaviourType.MOVE_BACKWARD, 0);
		Node(path, 3, BehaviourType.ENABLE_DISABLE_MESHES, 0).go = block;
		Node(path, 4, BehaviourType.MOVE_FORWARD, 0);
		Node(path, 5, BehaviourType.TRIGGER_PATH, 0, front, side);
		Node(path, 6, BehaviourType.END_GAME_SUCCESSFULL, 0);

		GameObject bus = Obj("Bus", null, typeof(MeshRenderer));
		BoxCollider body = (BoxCollider) bus.AddComponent(typeof(BoxCollider));
		body.center = new Vector3(0, 2.5f, 0);
		body.size = new Vector3(4, 3, 10);
		((Rigidbody) bus.AddComponent(typeof(Rigidbody))).mass = 100;

		BusScript script = Add<BusScript>(bus);
		script.busPath = path.transform;
		script.gearRatio = new float[] { 3, 2, 1.4f, 1 };
		script.engineTorque = 1800;
		script.frontLeftWheelCollider = Wheel(bus, "FrontLeft", -1.6f, 3.5f, out script.frontLeftWheelMesh);
		script.frontRightWheelCollider = Wheel(bus, "FrontRight", 1.6f, 3.5f, out script.frontRightWheelMesh);
		script.backLeftWheelCollider = Wheel(bus, "BackLeft", -1.6f, -3.5f, out script.backLeftWheelMesh);
		script.backRightWheelCollider = Wheel(bus, "BackRight", 1.6f, -3.5f, out script.backRightWheelMesh);
		GameObject near = Obj("NearBus", bus.transform, typeof(BoxCollider));
		BoxCollider nearBox = (BoxCollider) near.GetComponent(typeof(BoxCollider));
		nearBox.isTrigger = true;
		nearBox.center = new Vector3(0, 2, 0);
		nearBox.size = new Vector3(8, 4, 14);
		script.triggerCallbackComponent = Add<TriggerCallback>(near);
		script.engineAudioSource = Sound(Obj("Engine", bus.transform), "busEngine", 1, false);

		bus.transform.position = new Vector3(12, 0, 34);
		bus.transform.rotation = Quaternion.AngleAxis(180, Vector3.up);

		// The town hall on the bus's right side (the player's side): its door faces -x, its targets lead from the door outwards.
		Transform hall = TownHall(init, new Vector3(9.5f, 0, 34));
		hall.rotation = Quaternion.AngleAxis(90, Vector3.up);
		hall.parent = bus.transform;
	}

	// Gives path node i a WaveNode of the given kind (data: WAIT seconds; paths: the TRIGGER_PATH waves).
	static WaveNode Node(WavePath path, int i, BehaviourType type, float data, params WavePath[] paths)
	{
		WaveNode node = Add<WaveNode>(path.transform.Find("Node" + i).gameObject);
		node.nodeType = type;
		node.data = data;
		node.triggerPaths = paths;
		node.numTriggerPaths = paths.Length;
		return node;
	}

	// A wheel collider (radius 0.5, its centre 0.5 up) at (x, z) under the bus (still at the origin) and its mesh beside it.
	static WheelCollider Wheel(GameObject bus, string name, float x, float z, out GameObject mesh)
	{
		GameObject go = Obj(name + "Wheel", bus.transform, typeof(WheelCollider));
		go.transform.localPosition = new Vector3(x, 0.5f, z);
		mesh = Obj(name + "WheelMesh", bus.transform, typeof(MeshRenderer));
		mesh.transform.localPosition = go.transform.localPosition;
		return (WheelCollider) go.GetComponent(typeof(WheelCollider));
	}
}
