/*
 * Menu element backed by a UI Image that also controls the visibility of other elements in its
 * menu, listed by name in children. Showing makes the children visible at once. Hiding with no
 * fade time hides them at once. With a fade, they are set only when HandleTransition sees the fade
 * end. canSelect governs both selectability and whether the panel object is offered for selection.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

namespace AC
{

    public class MenuPanel : MenuElement
    {

        public Image panel;
        public bool canSelect = true;
        public bool hasChildren;
        /// <summary>
        /// Names of sibling elements, resolved through parentMenu at each visibility change.
        /// </summary>
        public List<string> children = new List<string>();
        /// <summary>
        /// Set when a hide starts with a fade; cleared once the fade ends and the children are
        /// updated.
        /// </summary>
        private bool waitForTransitionFinish;


        public override void Declare()
        {
            base.Declare();

            panel = null;
            isVisible = true;
            isClickable = false;
            numSlots = 1;
            SetSize(new Vector2(10f, 5f));
        }


        public override MenuElement DuplicateSelf(bool fromEditor, bool ignoreUnityUI)
        {
            MenuPanel newElement = CreateInstance<MenuPanel>();
            newElement.Declare();
            newElement.CopyPanel(this);
            return newElement;
        }


        private void CopyPanel(MenuPanel _element)
        {
            panel = _element.panel;
            canSelect = _element.canSelect;
            hasChildren = _element.hasChildren;
            // ToList gives the duplicate its own list, so editing one element's children does not
            // change the other's.
            children = _element.children.ToList();
            Copy(_element);
        }


        public override void LoadUnityUI(Menu _menu, Canvas canvas)
        {
            panel = LinkUIElement<Image>(canvas);
            base.LoadUnityUI(_menu, canvas);
        }


        public override GameObject GetObjectToSelect(int slotIndex = 0)
        {
            if (panel && canSelect && IsVisible)
            {
                if (!GetSavedNavigation(slotIndex).HasValue)
                {
                    return panel.gameObject;
                }
            }
            return null;
        }


        public override bool IsSelectable(int slotIndex)
        {
            // Ignores the slot index, since the element has a single slot.
            return canSelect;
        }


        public override void PreDisplay(int _slot, int languageNumber, bool isActive)
        {
            if (panel != null && IsVisible != panel.gameObject.activeSelf)
            {
                panel.gameObject.SetActive(IsVisible);
            }
            base.PreDisplay(_slot, languageNumber, isActive);
        }

        public override float Show(float _fadeTime)
        {
            SetChildVisibility(true);
            return base.Show(_fadeTime);
        }

        public override float Hide(float _fadeTime)
        {
            // Apply fade only after the animation has hidden us
            if (_fadeTime > 0)
            {
                // Children stay as they are until HandleTransition sees isFading become false.
                waitForTransitionFinish = true;
            }
            else
            {
                SetChildVisibility(false);
            }

            return base.Hide(_fadeTime);
        }

        public override void HandleTransition()
        {
            base.HandleTransition();
            // Children take the panel's visibility at that moment. A Show during the fade leaves
            // them visible rather than hidden.
            if (waitForTransitionFinish && !isFading)
            {
                SetChildVisibility(IsVisible);
                waitForTransitionFinish = false;
            }
        }

        private void SetChildVisibility(bool visible)
        {
            var childElements = new List<MenuElement>();

            foreach (string childElement in children)
            {
                // Missing names are logged and skipped; the rest are still updated.
                MenuElement element = parentMenu.GetElementWithName(childElement);
                if (element == null)
                {
                    Debug.LogError("Panel child " + childElement + " cannot be found!");
                    continue;
                }

                childElements.Add(element);
            }

            BulkSetVisibility(childElements, visible);
        }
    }
}
