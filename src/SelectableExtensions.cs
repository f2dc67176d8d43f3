/*
 * Adds a Selectable extension for building navigation. It prefers the explicitly chosen neighbour
 * and falls back to the automatically found one when the explicit one is null, not interactable or
 * inactive.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static class SelectableExtensions
{
    /// <summary>
    /// 如果显式指定的Selectable不为空、可交互且处于激活状态，则返回它，否则返回自动找到的Selectable
    /// </summary>
    public static Selectable GetNavInteractable(this Selectable selectable, Selectable explicitSelectable, Selectable autoFoundSelectable)
    {
        if (explicitSelectable != null && explicitSelectable.interactable && explicitSelectable.IsActive())
        {
            return explicitSelectable;
        }
        return autoFoundSelectable;
    }
}
