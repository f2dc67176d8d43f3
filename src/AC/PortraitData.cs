/*
 * Serialized save record naming a character's portrait texture.
 */
using System;

namespace AC
{
    [Serializable]
    public class PortraitData : RememberData
    {
        public string PortraitImageName;
    }
}
