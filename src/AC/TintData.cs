/*
 * Save record for a sprite tint colour and a tint-map flag.
 */
using System;

namespace AC
{
    [Serializable]
    public class TintData : RememberData
    {
        public float r;
        public float g;
        public float b;
        public float a;
        public bool bTintMapActive;
    }
}
