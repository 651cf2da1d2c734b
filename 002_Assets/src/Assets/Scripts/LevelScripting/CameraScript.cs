/*
 * Runs timed camera moves in sequence. Every CameraScript on the same object is one step, and only
 * the first is enabled at start. A step applies its action each frame until its timer runs out. It
 * then enables the next CameraScript component and removes itself, so the next one becomes first.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraScript : MonoBehaviour
{
	public CameraAction action = CameraAction.LookAtTarget;
	public Transform target;
	public float transformSpeed = 1.0f;
	public float timer = 10.0f;
	public Vector3 transformVector = Vector3.forward;


	public void Start()
	{
		if (!camera)
			throw new Exception("No camera attached!");

		if ((action == CameraAction.LookAtTarget || action == CameraAction.MoveToTarget) && !target)
			throw new Exception("No lookat target defined");

		var scripts = GetComponents(typeof(CameraScript));
		
		if (scripts[0] != this)
			enabled = false;
	}

	public void Update()
	{	
		if (timer > 0)
		{
			timer -= Time.deltaTime;

			var targetDir = new Vector3();
			
			switch (action)
			{
				case CameraAction.LookAtTarget:
					transform.LookAt(target);
					break;
				
				case CameraAction.MoveToTarget:
					targetDir = target.position - transform.position;
					// Moves transformSpeed units per second toward the target in world space, with
					// the direction recomputed each frame.
					transform.Translate(targetDir.normalized * Time.deltaTime * transformSpeed, Space.World);
					break;

				case CameraAction.Translate:
					transform.Translate(transformVector * Time.deltaTime * transformSpeed);
					break;
				
				case CameraAction.Rotate:
					transform.Rotate(transformVector, Time.deltaTime * transformSpeed);
					break;
			
				case CameraAction.MoveToTransformVector:
					// Here transformVector is read as a world position, not a direction.
					targetDir = transformVector - transform.position;
					transform.Translate(targetDir.normalized * Time.deltaTime * transformSpeed, Space.World);
					break;
			}
		}
		else
		{
			var scripts = GetComponents(typeof(CameraScript));

			if (scripts.Length > 1)
				(scripts[1] as CameraScript).enabled = true;

			Destroy(this);
		}
	 }
}
