/*
 * Menu element over a prebuilt array of UISlot entries. On load each slot is linked to the canvas,
 * and each slot with a button gets a click event carrying its index. One label string serves as
 * the hotspot text and as the element's only translatable line, identified by lineID. Selection
 * resumes from the last selected slot and scans forward for one that can take focus.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AC
{
    public class MenuSlotCollection : MenuElement, ITranslatable
    {
        public UISlot[] uiSlots;
        public bool readSlotsFromParent;
        public RectTransform parentElement;
        public int parentElementID;
        public string label = "";

        public override void Declare()
        {
            // Fields are set before base.Declare, which runs last.
            uiSlots = null;
            numSlots = 0;
            isClickable = true;
            readSlotsFromParent = false;
            parentElement = null;
            parentElementID = -1;
            cursorID = 0;
            label = "";
            lineID = -1;

            base.Declare();
        }


        public override MenuElement DuplicateSelf(bool fromEditor, bool ignoreUnityUI)
        {
            MenuSlotCollection newElement = CreateInstance<MenuSlotCollection>();
            newElement.Declare();
            newElement.CopyElement(this);
            return newElement;
        }


        private void CopyElement(MenuSlotCollection element)
        {
            Copy(element);

            // The array reference is shared, not copied; both elements use the same UISlot
            // objects.
            uiSlots = element.uiSlots;
            isClickable = true;
            readSlotsFromParent = element.readSlotsFromParent;
            parentElement = element.parentElement;
            parentElementID = element.parentElementID;

            label = element.label;
        }


        public override void LoadUnityUI(Menu _menu, Canvas canvas)
        {
            // uiSlots must be non-null here; the loop indexes it directly.
            for (int i = 0; i < uiSlots.Length; i++)
            {
                // Allow translation of all slots - not only those with UI elements so that we can always translate the label!
                var uiSlot = uiSlots[i];
                uiSlot.LinkUIElements(canvas, LinkUIGraphic.ImageComponent);

                if (uiSlot.uiButton)
                {
                    // The loop index i is passed as the slot number for the click event.
                    CreateUIEvent(uiSlot.uiButton, _menu, UIPointerState.PointerClick, i, false);
                }
            }
            base.LoadUnityUI(_menu, canvas);
        }


        public override bool IsSelectable(int slotIndex)
        {
            // Bounded by numSlots; Declare sets it to 0 here, so no slot is selectable until
            // numSlots is raised.
            return (slotIndex < numSlots && uiSlots[slotIndex].IsSelectable());
        }


        public override Selectable GetSelectable(int slotIndex = 0)
        {
            // Only the upper bound is checked.
            if (slotIndex < uiSlots.Length)
                return uiSlots[slotIndex].uiButton;
            return null;
        }


        public override GameObject GetObjectToSelect(int slotIndex = 0)
        {
            if (uiSlots == null) return null;

            // A remembered selection replaces the requested slot index.
            if (lastSelectedSlot != -1)
            {
                slotIndex = lastSelectedSlot;
            }
            // The upper bound is Length, not Length - 1, so an index at or past the end skips the
            // loop and returns null.
            slotIndex = Mathf.Clamp(slotIndex, 0, uiSlots.Length);

            // Scans forward only, with no wrap-around. Example: four slots, last selected 2, slot
            // 2 not selectable and slot 3 selectable, so slot 3's button object is returned.
            for (int i = slotIndex; i < uiSlots.Length; i++)
            {
                if (uiSlots[i].IsSelectable())
                {
                    if (!GetSavedNavigation(i).HasValue)
                    {
                        return uiSlots[i].uiButton.gameObject;
                    }
                }
            }

            return null;
        }

        public override RectTransform GetRectTransform(int slot)
        {
            if (uiSlots != null && slot < uiSlots.Length)
            {
                return uiSlots[slot].GetRectTransform();
            }
            return null;
        }

        public override string GetHotspotLabelOverride(int _slot, int language)
        {
            // Language 0 returns the label as written; higher numbers go through the runtime
            // translation table with lineID.
            if (language > 0)
            {
                return KickStarter.runtimeLanguages.GetTranslation(label, lineID, language);
            }
            return label;
        }

        public string GetTranslatableString(int index)
        {
            // The index is ignored; the element has one translatable string.
            return label;
        }

        public int GetTranslationID(int index)
        {
            return lineID;
        }
    }
}
