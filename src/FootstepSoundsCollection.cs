/*
 * Asset listing one FootstepSoundsData per ground type; Footsteps.GetSoundsForType expects exactly
 * one entry for each type it is asked for.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "FootstepSoundsCollection", menuName = "Telvora/Footstep/Sounds Collection")]
public class FootstepSoundsCollection : ScriptableObject
{
    public List<FootstepSoundsData> FootstepSounds;
}
