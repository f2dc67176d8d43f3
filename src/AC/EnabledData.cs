/*
 * Serialized save record holding whether an object is active.
 */
using System;

namespace AC
{
    [Serializable]
    public class EnabledData : RememberData
    {
        public bool isEnabled;
    }
}
