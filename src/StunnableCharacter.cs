/*
 * Stuns the character while the vent below it shoots full steam. Starting a stun snaps the sprite
 * to pixels, gives the vent this object's VentDelay, records the start time, sets the scene's
 * being-hit variable and runs the hit action list. The stun ends when the vent is no longer at
 * full steam. HasReachedMinimumStunTime lets a VentDelay hold the vent open.
 */
using AC;
using UnityEngine;

public class StunnableCharacter : VentTrackingCharacter
{
    public CallAL HitByActiveVent;
    public string IsBeingHitVariableName;
    public string IsAndreaAttackingVariableName;
    public float MinimumStunTime;

    private GVar isBeingHitVariable;
    private GVar isAndreaAttacking;
    
    private float stunStartTime;
    private VentDelay ventDelay;

    private bool IsBeingHitByVent
    {
        get => isBeingHitVariable.BooleanValue;
        set => isBeingHitVariable.BooleanValue = value;
    }

    private bool IsAndreaAttacking => isAndreaAttacking.BooleanValue;

    /// <summary>
    /// Strictly greater, so a MinimumStunTime of 0 is met on the first later frame.
    /// </summary>
    public bool HasReachedMinimumStunTime => Time.time - stunStartTime > MinimumStunTime;

    protected override void Awake()
    {
        base.Awake();
        isBeingHitVariable = LocalVariables.GetVariable(IsBeingHitVariableName);
        isAndreaAttacking = LocalVariables.GetVariable(IsAndreaAttackingVariableName);
        ventDelay = GetComponent<VentDelay>();
    }

    protected override void EnterVent(Vent vent)
    {
        base.EnterVent(vent);

        // Entering a vent at full steam stuns even during an attack, unlike the check in Update,
        // which also needs the attacking variable to be false.
        if (VentBelow.IsShootingFullSteam && !IsBeingHitByVent)
        {
            StartStun();
        }
    }

    private void StartStun()
    {
        SnapSpriteToPixels();
        VentBelow.SetVentDelay(ventDelay);
        stunStartTime = Time.time;
        IsBeingHitByVent = true;
        HitByActiveVent.Call();
    }

    private void SnapSpriteToPixels()
    {
        Transform sprite = transform.GetChild(0);
        // Aligns the child sprite's world position to pixels using the root's position, and takes
        // the child's local z as its world z.
        sprite.position = Utility.SnapToPixels(transform.position).WithZ(sprite.localPosition.z);
    }

    private void StopStun()
    {
        IsBeingHitByVent = false;
    }

    public override void Reset()
    {
        base.Reset();

        IsBeingHitByVent = false;
    }

    private void Update()
    {
        if (!VentBelow)
        {
            return;
        }

        // A stun that starts here needs full steam, so the stop check below can't undo it in the
        // same frame.
        if (ShouldStartStun)
        {
            StartStun();
        }

        if (ShouldStopStun)
        {
            StopStun();
        }
    }

    private bool ShouldStartStun => VentBelow.IsShootingFullSteam && !IsBeingHitByVent && !IsAndreaAttacking;
    private bool ShouldStopStun => !VentBelow.IsShootingFullSteam && IsBeingHitByVent;
}
