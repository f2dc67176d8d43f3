using UnityEngine;

namespace AC
{
    [System.Serializable]
    public class SpeechManagerCustom : SpeechManager
    {
        public string CustomAssetPathAndName(SpeechLine speechLine, string language, bool forLipsync = false)
        {
            if (string.IsNullOrEmpty(speechLine.owner))
            {
                return "";
            }

            var ownerNoChar = speechLine.owner.Replace("Char", "");
            var lineId = speechLine.lineID;
            var fileName = ownerNoChar + lineId;
                
            return AutoSpeechFolder + ownerNoChar + "/" + fileName;
        }

        private SpeechManagerCustom()
        { 
            GetAutoAssetPathAndNameOverride = CustomAssetPathAndName;
        }
    }
}
