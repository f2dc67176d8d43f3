/*
 * Drives wind sway for a tree's layers. Each frame, while animated foliage is on, it passes its
 * time offset and settings to every active layer, with Strength multiplied by 1.5.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreeAnimation : MonoBehaviour
{
    // Less of an (editor) need to expose this:
    [Range(0.0f, 5.0f)]
    [HideInInspector]
    public float Speed = 1f;
    [Range(0.0f, 5.0f)]
    public float Strength = 1f;
    [Range(0, 5.0f)]
    public float BaseSkew = 1f;
    [Range(0, 5.0f)]
    public float BaseRotate = 1f;

    public List<TreeLayer> TreeLayers;

    [Range(-10.0f, 10.0f)]
    public float TimeOffset;

    public void Update()
    {
        // While this is off, the layers keep the rotation and material values they last received.
        if (!KRSettings.AnimatedFoliage) return;

        foreach (TreeLayer layer in this.TreeLayers)
        {
            if (layer.gameObject.activeSelf)
            {
                layer.UpdateLayer(this.TimeOffset, this.Strength * 1.5f, this.BaseSkew, this.BaseRotate);
            }
        }
    }
}
