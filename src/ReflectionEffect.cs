/*
 * Serializable settings holding StartValue, EndDistance and EndValue, which default to 1, 1 and
 * 0.5.
 */
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class ReflectionEffect
{
    public float StartValue = 1f;
    public float EndDistance = 1f;
    public float EndValue = 0.5f;
}
