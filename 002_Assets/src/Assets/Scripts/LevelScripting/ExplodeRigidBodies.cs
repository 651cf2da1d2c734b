/*
 * When spawned, pushes every rigidbody whose collider overlaps a sphere of the given radius around
 * this object, once.
 */
using System;
using UnityEngine;

[Serializable]
public class ExplodeRigidBodies : MonoBehaviour
{
	public float radius = 5.0f;
	public float power = 10.0f;
	public float upwardsModifier = 3.0f;

	public void Start()
	{
		var origin = transform.position;
		var colliders = Physics.OverlapSphere(origin, radius);
		
		foreach (var collider in colliders)
		{
			if (collider && collider.rigidbody)
				collider.rigidbody.AddExplosionForce(power, origin, radius, upwardsModifier);
		}
	}
}
