/*
 * Brightens the Button on this object while the pointer is over it by raising its colour
 * multiplier to 1.1, and sets it back to 1 on exit or when the object is disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Alvimex.Common;

namespace Alvimex.UI
{
    public class ButtonHighlight : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{		
		Button button;
		void Start()
		{
            button = GetComponent<Button>();
		}

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!button.interactable) return;
            
            var cb = button.colors;
            cb.colorMultiplier = 1.1f;
            button.colors = cb;
		}

        public void OnPointerExit(PointerEventData eventData)
        {
            // Exit checks only that the button exists, not whether it is interactable, so the
            // highlight is removed even from a button that became non-interactive while hovered.
            if (!button) return;

            var cb = button.colors;
            cb.colorMultiplier = 1f;
            button.colors = cb;
		}

        void OnDisable()
        {
            // Resetting here keeps a button that is hidden under the pointer from staying bright.
            OnPointerExit(null);
        }
	}
}
