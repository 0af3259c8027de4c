/*
 * Changes the mouse cursor to a texture loaded from Resources while the pointer is over this
 * element, and restores the default cursor on exit.
 */
using Alvimex.Common;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Alvimex.UI
{
	public class CursorPointer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{	
        Texture2D cursor;
        void Awake()
        {
        	cursor = Resources.Load("Image/Etc/Cursor", typeof(Texture2D)) as Texture2D;
		}

        public void OnPointerEnter(PointerEventData eventData)
        {
        	// Vector2.zero puts the click hotspot at the texture's top-left corner.
        	Cursor.SetCursor(cursor, Vector2.zero, CursorMode.Auto);
		}

        public void OnPointerExit(PointerEventData eventData)
        {
        	// null gives the default cursor back.
        	Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
		}
	}
}
