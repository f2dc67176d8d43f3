/*
 * Watches a bool Animator parameter every frame. When the value changes, it enables the matching
 * collider and highlight object, disables the other pair and points the Hotspot at the active
 * pair.
 */
using UnityEngine;
using AC;

/// <summary>
/// Enables/disables a given collider and sets a highlight based on an Animator parameter state. 
/// </summary>
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Hotspot))]
public class SwitchColliderOnAnimatorParameter : MonoBehaviour
{
    public Collider2D ColliderIfTrue;
    public Highlight HighlightIfTrue;
    public Collider2D ColliderIfFalse;
    public Highlight HighlightIfFalse;
    public string ParameterName;
    
    private Animator animator;
    private Hotspot hotspot;
    private bool lastParameterValue;
    
    private void Start()
    {
        animator = GetComponent<Animator>();
        hotspot = GetComponent<Hotspot>();
    }

    private void Update()
    {
        var parameterValue = animator.GetBool(ParameterName);
        // lastParameterValue starts false, so a parameter that is false from the start triggers no
        // switch. The first switch happens when it reads true.
        if (parameterValue == lastParameterValue) return;

        ColliderIfTrue.enabled = parameterValue;
        HighlightIfTrue.gameObject.SetActive(parameterValue);
        
        ColliderIfFalse.enabled = !parameterValue;
        HighlightIfFalse.gameObject.SetActive(!parameterValue);

        lastParameterValue = parameterValue;

        hotspot.SetCollider(parameterValue ? ColliderIfTrue : ColliderIfFalse);
        hotspot.SetHighlight(parameterValue ? HighlightIfTrue : HighlightIfFalse);
    }
}
