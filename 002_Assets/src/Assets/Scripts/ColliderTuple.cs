/*
 * Pairs a collider with a damage multiplier and a bonus multiplier, both set to 1 by the
 * constructor.
 */
using UnityEngine;

[System.Serializable]
public class ColliderTuple
{
    public Collider collider;
    public float damageMultiplier;
    public float bonusMultiplier;

    public ColliderTuple() 
    {
        damageMultiplier = 1;
        bonusMultiplier = 1;
    }
}
