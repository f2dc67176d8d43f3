/*
 * Serialized save record naming the sprite an image shows.
 */
using System;

namespace AC
{
    [Serializable]
    public class ImageData : RememberData
    {
        public string ImageName;
    }
}
