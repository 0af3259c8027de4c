/*
 * Turns pointer enter and exit on this UI element into two UnityEvents that other code can
 * subscribe to.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Alvimex.UI
{
    public class ButtonEvents : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public UnityEvent onPointerEnterEvent { get; set; }
        public UnityEvent onPointerExitEvent { get; set; }

        void Awake()
        {
            // The events exist only after Awake, so listeners must be added after this object has
            // awoken; both properties can also be replaced from outside.
            onPointerEnterEvent = new UnityEvent();
            onPointerExitEvent = new UnityEvent();
        }
        
        public void OnPointerEnter(PointerEventData eventData)
        {
            onPointerEnterEvent.Invoke();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            onPointerExitEvent.Invoke();
        }
    }
}
