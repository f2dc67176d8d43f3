/*
 * Defers the first OnLateEnable to Start, after every Awake and OnEnable; later enables and
 * disables call the pair directly, and a disable before Start is skipped. Overrides of Start must
 * call the base.
 */
using UnityEngine;

public abstract class LateEnabledBehaviour : MonoBehaviour
{
    private bool hasRunStart;

    protected abstract void OnLateEnable();
    protected abstract void OnLateDisable();

    protected virtual void Start()
    {
        hasRunStart = true;
        OnLateEnable();
    }

    private void OnEnable()
    {
        if (hasRunStart)
        {
            OnLateEnable();
        }
    }

    private void OnDisable()
    {
        if (hasRunStart)
        {
            OnLateDisable();
        }
    }
}
