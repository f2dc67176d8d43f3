/*
 * Saves and restores a SpriteRenderer's colour and whether an attached FollowTintMap is enabled.
 */
using UnityEngine;

namespace AC
{
    [AddComponentMenu("Adventure Creator/Save system/Remember Tint")]
    public class RememberTint : Remember
    {
        public override string SaveData()
        {
            TintData tintData = new TintData();
            tintData.objectID = constantID;
            tintData.savePrevented = savePrevented;
            var spriteRenderer = GetComponent<SpriteRenderer>();
            tintData.r = spriteRenderer.color.r;
            tintData.g = spriteRenderer.color.g;
            tintData.b = spriteRenderer.color.b;
            tintData.a = spriteRenderer.color.a;
            var followTintMap = GetComponent<FollowTintMap>();
            // False both when there is no FollowTintMap and when it is disabled.
            tintData.bTintMapActive = followTintMap && followTintMap.enabled;
            return Serializer.SaveScriptData<TintData>(tintData);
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

            // Expects a SpriteRenderer on the same object.
            var spriteRenderer = GetComponent<SpriteRenderer>();
            spriteRenderer.color = new Color(data.r, data.g, data.b, data.a);
            var followTintMap = GetComponent<FollowTintMap>();
            // The flag is applied only if the component exists now; a saved flag for an absent
            // component is ignored.
            if (followTintMap)
            {
                followTintMap.enabled = data.bTintMapActive;
            }
        }
    }
}
