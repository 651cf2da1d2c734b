/*
 * A minigun with a spin-up and spin-down barrel. DoButtonDown starts the START phase, and
 * UpdateShootMinigun fires every 0.1 s once startTime has passed while the button is held.
 * UpdateStop plays the spin-down before going idle. nozzleSpeed (0 to 1) records how far the
 * barrel has spun up and stateTimer a time origin, so interrupting either phase resumes the other
 * from the matching point of its animation. The barrel renderer is hidden at init and shown with
 * the body in SetShowWeapon.
 */
using UnityEngine;

[System.Serializable]
public class Minigun : Weapon
{
    public float stateTimer = 0.0f;
    public float nozzleSpeed = 0.0f;
    public Animation barrel;
    public Renderer barrelNodeRenderer;

    public Minigun(WeaponDefinition weaponDef, ModelWeaponDescriptor modelDesc, WeaponUserData weaponUserData)
        : base(weaponDef, modelDesc, weaponUserData)
    {
    }

    /// <summary>
    /// Durations in seconds of the spin-up and spin-down phases.
    /// </summary>
    private static float startTime = 0.357f;
    private static float stopTime = 0.533f;
    public override void InitRightWeapon(Transform rightHand)
    {
        base.InitRightWeapon(rightHand);
        var barrelNode = weaponNode.Find("Minigun_barrel");
        // Init throws if the model lacks the named barrel child or its renderer.
        if(!barrelNode) throw new System.Exception("Barrel not found!");
        barrelNodeRenderer = barrelNode.renderer;
        if(!barrelNodeRenderer) throw new System.Exception("barrelNode renderer not found!");
        barrelNodeRenderer.enabled = false;
        barrel = barrelNode.animation;
    }

    public void UpdateBarrel(WeaponState state)
    {
        if(state == WeaponState.START)
        {
            barrel.Play("start");
            // Starting partway into the clip lets a re-press during spin-down resume from the
            // barrel's current speed.
            barrel["start"].normalizedTime = nozzleSpeed;
        }
        else if(state == WeaponState.SHOOT)
        {
            barrel.Play("shoot");
        }
        else if(state == WeaponState.STOP)
        {
            barrel.Play("stop");
            barrel["stop"].normalizedTime = 1.0f - nozzleSpeed;
        }
    }

    public override WeaponState DoButtonDown()
    {
        nextState = Time.time + startTime;
        updateFunc = UpdateShootMinigun;
        stateTimer = Time.time;
        nozzleSpeed = 0.0f;
        UpdateBarrel(WeaponState.START);
        return WeaponState.START;
    }

    public WeaponState UpdateShootMinigun()
    {
        if(!Utils.ShootButton())
        {
            // Example: releasing 0.2 s after start gives nozzleSpeed 0.2/0.357 ≈ 0.56, so the stop
            // phase lasts 0.56*0.533 ≈ 0.30 s and the stop clip starts at 0.44 of its length.
            nozzleSpeed = Mathf.Min(1.0f, (Time.time - stateTimer) / startTime);
            nextState = Time.time + nozzleSpeed * stopTime;
            stateTimer = Time.time - (1.0f - nozzleSpeed) * stopTime;
            updateFunc = UpdateStop;
            UpdateBarrel(WeaponState.STOP);
            return WeaponState.STOP;
        }

        if(Time.time < nextState) return WeaponState.NOCHANGE;

        // Reached only when a shot is due; it snaps straight to the shoot clip.
        barrel.CrossFade("shoot", 0.0f);

        if(CanShoot())
        {
            nextState = Time.time + 0.1f;
            Shoot();
            return WeaponState.SHOOT;
        }
        else
        {
            // Out of ammo, the barrel spins down from full speed over the whole stopTime.
            stateTimer = Time.time;
            updateFunc = UpdateStop;
            nozzleSpeed = 1.0f;
            nextState = Time.time + stopTime;
            UpdateBarrel(WeaponState.STOP);
            return WeaponState.STOP;
        }
    }

    public WeaponState UpdateStop()
    {
        if(Utils.ShootButtonDown())
        {
            // Example: a press with 0.2 s of spin-down left gives nozzleSpeed 0.2/0.533 ≈ 0.38, so
            // the remaining spin-up lasts 0.62*0.357 ≈ 0.22 s.
            nozzleSpeed = Mathf.Max(0, (nextState - Time.time) / stopTime);
            nextState = Time.time + (1.0f - nozzleSpeed) * startTime;
            stateTimer = Time.time - nozzleSpeed * startTime;
            updateFunc = UpdateShootMinigun;
            UpdateBarrel(WeaponState.START);
            return WeaponState.START;
        }

        if(Time.time < nextState) return WeaponState.NOCHANGE;

        updateFunc = UpdateIdle;
        return WeaponState.IDLE;
    }

    public override void SetShowWeapon(bool toggle)
    {
        if(weaponNode.renderer)
        {
            weaponNode.renderer.enabled = toggle;
            if(barrelNodeRenderer) barrelNodeRenderer.enabled = toggle;
        }
    }

    public override void AddAmmo(int ammo)
    {
        // Ammo goes straight into the clip, capped at clipSize; checked makes an int overflow
        // throw instead of wrapping.
        clipAmmo = Mathf.Min(checked(clipAmmo + ammo), clipSize);
    }
}
