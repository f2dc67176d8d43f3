using UnityEngine;

namespace AC
{
    [System.Serializable]
    public class SpeechManagerCustom : SpeechManager
    {
        public string CustomAssetPathAndName(SpeechLine speechLine, string language, bool forLipsync = false)
        {
            // Lines with no owner get an empty path.
            if (string.IsNullOrEmpty(speechLine.owner))
            {
                return "";
            }

            // Replace removes every occurrence of "Char", not only a leading one.
            var ownerNoChar = speechLine.owner.Replace("Char", "");
            var fileName = ownerNoChar + speechLine.lineID;
                
            return AutoSpeechFolder + ownerNoChar + "/" + fileName;
        }

        private SpeechManagerCustom()
        { 
            GetAutoAssetPathAndNameOverride = CustomAssetPathAndName;
        }
    }
}
