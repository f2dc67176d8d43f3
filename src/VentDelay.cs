/*
 * Keeps a vent steaming while this object's stunnable character stands over that vent and has not
 * yet reached its minimum stun time.
 */
using UnityEngine;

public abstract class VentDelay : MonoBehaviour
{
    protected StunnableCharacter StunnableCharacter;

    protected virtual void Awake()
    {
        StunnableCharacter = GetComponent<StunnableCharacter>();
    }
    
    public virtual bool ShouldContinueVenting(Vent vent)
    {
        return StunnableCharacter.IsOverVent(vent) && !StunnableCharacter.HasReachedMinimumStunTime;
    }
}
