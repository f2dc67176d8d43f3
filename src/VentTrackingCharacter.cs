/*
 * Tracks which vent an Adventure Creator character is standing on. It listens to global trigger
 * events and keeps only the enter and exit events that come from Vent triggers this object
 * touched. It also reruns the character's active pathfind whenever navmesh holes change, so routes
 * bend around vents as they open or close.
 */
using AC;
using UnityEngine;

public class VentTrackingCharacter : MonoBehaviour
{
    protected Vent VentBelow;
    
    private Char character;

    public bool IsOverVent(Vent vent)
    {
        return VentBelow == vent;
    }

    protected virtual void Awake()
    {
        character = GetComponent<Char>();
    }

    private void OnEnable()
    {
        KickStarter.eventManager.OnRunTrigger += OnTrigger;
        KickStarter.eventManager.OnNavMeshHolesChanged += RecalculatePath;
    }
    
    private void OnDisable()
    {
        KickStarter.eventManager.OnRunTrigger -= OnTrigger;
        KickStarter.eventManager.OnNavMeshHolesChanged -= RecalculatePath;
    }

    private void OnTrigger(AC_Trigger trigger, GameObject collidingObject)
    {
        if (collidingObject != gameObject)
        {
            return;
        }

        var vent = trigger.GetComponent<Vent>();
        if (!vent)
        {
            return;
        }
        
        // enter
        if (trigger.triggerType == 0)
        {
            EnterVent(vent);
        }
        // exit
        if (trigger.triggerType == 2)
        {
            ExitVent();
        }
    }

    /// <summary>
    /// Virtual so subclasses can react on entering a vent; leaving only clears the reference.
    /// </summary>
    protected virtual void EnterVent(Vent vent)
    {
        VentBelow = vent;
    }

    private void ExitVent()
    {
        VentBelow = null;
    }

    private void RecalculatePath(NavigationMesh navmesh)
    {
        // Without this, a walking character would keep a path through a steam hole that has just
        // opened.
        character.RecalculateActivePathfind();
    }
    
    public virtual void Reset()
    {
        VentBelow = null;
    }
}
