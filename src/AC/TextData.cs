/*
 * Save record for a menu text's content, line ID and colour.
 */
using System;

namespace AC
{
    [Serializable]
    public class TextData : RememberData
    {
        public string text;
        public int lineID;

        /// <summary>
        /// The colour defaults to opaque white when nothing sets it.
        /// </summary>
        public float r = 1f;
        public float g = 1f;
        public float b = 1f;
        public float a = 1f;
    }
}
