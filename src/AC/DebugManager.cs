/*
 * Empty serializable ScriptableObject type with no fields or behaviour.
 */
using UnityEngine;

namespace AC
{
    [System.Serializable]
    public class DebugManager : ScriptableObject
    {

    }
}
