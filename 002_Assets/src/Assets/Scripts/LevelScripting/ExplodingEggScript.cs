/*
 * An egg bomb whose top half turns like a countdown dial. StartTimer presets the dial, shows the
 * trail effect, turns collisions off for a second and starts the sound. Update keeps turning the
 * top and calls Explode when it reaches the start angle; Explode spawns the eggSplosion prefab and
 * deals splash damage scaled by difficulty. Landing on Terrain removes the trail.
 */
using System;
using UnityEngine;

[Serializable]
public class ExplodingEggScript : MonoBehaviour
{
	public float timeToCountdown360Degrees = 40.0f;
	public float explosionRadius = 30.0f;
	/// <summary>
	/// Indexed by (int)Persistent.difficulty, so each array needs an entry for every difficulty
	/// level.
	/// </summary>
	public int[] playerSplashDamage = new int[4];
	public int[] enemySplashDamage = new int[4];

	public GameObject eggSplosion;

	private float countDownSpeed = 15.0f;
	private float collisionsTimer = 0.0f;
	private bool startCountdown = false;
	private Transform top;
	private Transform bottom;

	/// <summary>
	/// Fails early when the prefab, either half or the AudioSource is missing, and hides the trail
	/// until the timer starts.
	/// </summary>
	public void Awake()
	{
		if (!eggSplosion)
			throw new Exception("Please assign an eggSplosion!");
		
		top = transform.Find("ExplodingEggTop");

		if (!top)
			throw new Exception("Couldn't find ExplodingEggTop!");
	
		bottom = transform.Find("ExplodingEggBottom");

		if (!bottom)
			throw new Exception("Couldn't find ExplodingEggBottom!");

		if (!audio)
			throw new Exception("Please add an audioSource!");

		this.ActivatePrut(false);
	}
	
	public void StartTimer(float time)
	{
		startCountdown = true;

		// With the default 40 s per turn, time 10 presets the top by 9 × 10 = 90 degrees; presets
		// of 355 degrees or more are refused.
		var degrees = (360 / timeToCountdown360Degrees) * time;
		if (degrees >= (360-5)) throw new Exception("time is too big!");

		top.Rotate(0, 0, degrees);

		this.ActivatePrut(true);
		collisionsTimer = 1.0f;

		rigidbody.detectCollisions = false;
		audio.Play();
	}
	
	public void Update()
	{
		if (startCountdown)
		{
			// only rotate the top
			top.Rotate(0, 0, countDownSpeed * Time.deltaTime);
			
			// Check if we are at the start
			if (top.localRotation.eulerAngles.y >= 355 || !(top.localRotation.eulerAngles.y > 5))
			{
				// Explode only acts while startCountdown is set, so the flag must be cleared after
				// this call, not before.
				Explode();
				startCountdown = false;
				
				// rotate the egg to itz initial rotation
				top.Rotate(0, 0, 360 - top.localRotation.eulerAngles.y);
			}
			
			if (collisionsTimer > 0)
				collisionsTimer -= Time.deltaTime;
			else
				rigidbody.detectCollisions = true;
		}
	}
	
	public void Explode()
	{
		if (startCountdown)
		{
			Destroy(gameObject);
			this.SpawnEggSplosion(transform.position, transform.rotation);
			FLSystem.ApplySplashDamage(transform.position, explosionRadius, playerSplashDamage[(int)Persistent.difficulty], enemySplashDamage[(int)Persistent.difficulty], FLSystem.DMG_SPLASH_EGG);
		}
	}

	public void OnCollisionEnter(Collision collision)
	{
		var go = collision.gameObject;
		
		if (go && go.tag == "Terrain")
		{
			var cloacaPrutSliert = Utils.Find(transform, "CloacaPrutSliert");

			if (cloacaPrutSliert)
				Destroy(cloacaPrutSliert.gameObject);
		}
	}

	private void SpawnEggSplosion(Vector3 position, Quaternion rotation)
	{
		Instantiate(eggSplosion, position, rotation);
	}
	
	private void ActivatePrut(bool active)
	{
		var cloacaPrutSliert = Utils.Find(transform, "CloacaPrutSliert");
	
		if (cloacaPrutSliert)
			Utils.SetActiveChecked(cloacaPrutSliert.transform, active);
	}
}
