/*
 * Plays a one-shot camera animation. On start, the scene's main camera is swapped for a child
 * camera and player control is turned off if FLSystem exists. Once the animation stops, both are
 * restored and the object destroys itself. The static isActive flag reports whether a transition
 * is running.
 */
using UnityEngine;

[System.Serializable]
public class Transition : MonoBehaviour
{
	private Camera originalCamera;
	private Camera transitionCamera;

	private Animation cameraAnimation;
	public static bool isActive = false;

	public void Awake()
	{
		// Read before the child camera is tagged MainCamera below, so this still refers to the
		// scene's own camera.
		originalCamera = Camera.main;
		if (!originalCamera)
			throw new System.Exception("OriginalCamera not found!");

		transitionCamera = (Camera)GetComponentInChildren(typeof(Camera));
		if (!transitionCamera)
			throw new System.Exception("Please add a transitionCamera!");
		transitionCamera.tag = "MainCamera";

		cameraAnimation = (Animation)transitionCamera.GetComponent(typeof(Animation));
		if (!cameraAnimation)
			throw new System.Exception("Please add an animation!");

		isActive = true;
	}

	static void SwitchCamera(Camera oldCamera, Camera newCamera)
	{
		oldCamera.gameObject.active = false;
		newCamera.gameObject.active = true;
	}

	public void Start()
	{
		var flSystem = FLSystem.GetInstance();
		if (flSystem)
		{
			var playerController = FLSystem.GetInstance().GetPlayerController();
			playerController.SetControllable(false);
		}

		SwitchCamera(originalCamera, transitionCamera);

		cameraAnimation.Play();
	}

	public void Update()
	{
		// Polled each frame; the restore runs once, since the object is destroyed right after it.
		if (!cameraAnimation.isPlaying)
		{
			var flSystem = FLSystem.GetInstance();
			if (flSystem)
			{
				var playerController = flSystem.GetPlayerController();
				playerController.SetControllable(true);
			}

			SwitchCamera(transitionCamera, originalCamera);

			isActive = false;
			Destroy(this.gameObject);
		}
	}
}
