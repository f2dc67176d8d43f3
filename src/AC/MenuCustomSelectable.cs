/*
 * Menu element wrapping one Unity UI Selectable found on the canvas. Before display it switches
 * that object's active state to match IsVisible. It offers the object for selection only while
 * visible and when the slot has no saved navigation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AC
{

    public class MenuCustomSelectable : MenuElement
    {

        public Selectable selectable = null;

        public override void Declare()
        {
            base.Declare();

            // The reference is cleared here; LoadUnityUI is what fills it from the canvas.
            selectable = null;
            isVisible = true;
            isClickable = false;
            numSlots = 1;
            SetSize(new Vector2(10f, 5f));
        }

        public override MenuElement DuplicateSelf(bool fromEditor, bool ignoreUnityUI)
        {
            MenuCustomSelectable newElement = CreateInstance<MenuCustomSelectable>();
            newElement.Declare();
            // Copies the reference, so the duplicate points at the same Selectable object.
            newElement.CopySelectable(this);
            return newElement;
        }

        
        private void CopySelectable(MenuCustomSelectable _element)
        {
            selectable = _element.selectable;
            Copy(_element);
        }

        
        public override void LoadUnityUI(Menu _menu, Canvas canvas)
        {
            // Linked before base.LoadUnityUI runs.
            selectable = LinkUIElement<Selectable>(canvas);
            base.LoadUnityUI(_menu, canvas);
        }


        public override GameObject GetObjectToSelect(int slotIndex = 0)
        {
            if (selectable && IsVisible)
            {
                // A saved navigation for the slot takes priority, so nothing is returned.
                if (!GetSavedNavigation(slotIndex).HasValue)
                {
                    return selectable.gameObject;
                }
            }
            return null;
        }


        public override void PreDisplay(int _slot, int languageNumber, bool isActive)
        {
            if (!selectable)
            {
                // Logs the problem and returns without calling base.PreDisplay.
                Debug.LogError("Panel '" + title + "' is missing selectable reference.");
                return;
            }

            // SetActive is only called when the state actually differs.
            if (IsVisible != selectable.gameObject.activeSelf)
            {
                selectable.gameObject.SetActive(IsVisible);
            }

            base.PreDisplay(_slot, languageNumber, isActive);
        }

        public override Selectable GetSelectable(int slotIndex = 0)
        {
            return selectable;
        }
    }
}
