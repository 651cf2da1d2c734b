/*
 * Holds the sound descriptions set in the inspector, grouped into player, enemy, world, bus and
 * chicken boss sounds, some as single entries and some as arrays that callers index by wrapping a
 * counter. The static instance field gives other code access without a scene search.
 */
using UnityEngine;

[System.Serializable]
[EditorAttribute]
public class GameSounds : MonoBehaviour
{
    /// <summary>
    /// Set in the constructor, so it points at the GameSounds built most recently and stays null
    /// until one exists.
    /// </summary>
    public static GameSounds instance;

    // Player
    public SoundDesc jump;
    public SoundDesc land;
    public SoundDesc turnFeet;
    public SoundDesc minigunStart;
    public SoundDesc minigunStop;
    public SoundDesc pickupAmmoCrate;
    public SoundDesc pickupToolBox;
    public SoundDesc[] playerScreams;
    public SoundDesc[] playerFootsteps;    // 8, indexed %8

    // Enemies
    public SoundDesc[] enemyScreams;
    public SoundDesc[] enemyDieScreams;
    public SoundDesc[] enemyFootsteps;     // 8, indexed %8
    public SoundDesc bloodSplatterB;
    public SoundDesc bloodSplatterC;
    public SoundDesc enemyExplodeInside;

    // World
    public SoundDesc beepLow;
    public SoundDesc beepHigh;
    public SoundDesc[] bulletGroundImpact; // 3, indexed %3
    public SoundDesc[] bulletWallImpact;   // 3, indexed %3
    public SoundDesc bouncingBall;
    public SoundDesc airsupportConfirm;

    // Bus
    public SoundDesc busRideStart;
    public SoundDesc busRideSteady;
    public SoundDesc busIdleToBackwards;
    public SoundDesc busBackwards;
    public SoundDesc busBackwardsToIdle;
    public SoundDesc busIdle;
    public SoundDesc busRideEnd;

    // Chicken boss
    public SoundDesc chickenLand;
    public SoundDesc chickenGlocking;
    public SoundDesc chickenScreaming;
    public SoundDesc chickenLoadingGuns;
    public SoundDesc chickenUnloadingGuns;
    public SoundDesc chickenTurnAround;
    public SoundDesc chickenShakingHisAss;
    public SoundDesc chickenPushingEgg;
    public SoundDesc chickenTurnBack;
    public SoundDesc chickenDying;
    public SoundDesc chickenDeadTwitch;
    public SoundDesc chickenShootingBullets;

    public GameSounds() {instance = this;}
}
