using UnityEngine;

namespace AC
{
    [AddComponentMenu("Adventure Creator/Save system/Remember Tint")]
    public class RememberTint : Remember
    {
        public override string SaveData()
        {
            TintData testData = new TintData();
            testData.objectID = constantID;
            testData.savePrevented = savePrevented;
            var spriteRenderer = GetComponent<SpriteRenderer>();
            testData.r = spriteRenderer.color.r;
            testData.g = spriteRenderer.color.g;
            testData.b = spriteRenderer.color.b;
            testData.a = spriteRenderer.color.a;
            var shadow = GetComponent<FollowTintMap>();
            testData.bTintMapActive = shadow && shadow.enabled;
            return Serializer.SaveScriptData<TintData>(testData);
        }

        public override void LoadData(string stringData)
        {
            TintData data = Serializer.LoadScriptData<TintData>(stringData);
            if (data == null)
            {
                return;
            }

            SavePrevented = data.savePrevented;
            if (savePrevented)
            {
                return;
            }

            var spriteRenderer = GetComponent<SpriteRenderer>();
            spriteRenderer.color = new Color(data.r, data.g, data.b, data.a);
            var shadow = GetComponent<FollowTintMap>();
            if (shadow)
            {
                shadow.enabled = data.bTintMapActive;
            }
        }
    }
}
