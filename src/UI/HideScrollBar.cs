/*
 * Hides a scrollbar's handle, and the frame image if there is one, whenever the handle is as tall
 * as the bar. It checks again on every fixed update and shows both again when the heights differ.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alvimex.UI
{
	public class HideScrollBar : MonoBehaviour 
	{
		[SerializeField] private RectTransform handle;

		private RectTransform rect;
		private Image frame;

		private void Start()
		{
			this.rect = GetComponent<RectTransform>();
			this.frame = GetComponent<Image>();
		}

		private void FixedUpdate()
		{
			// Exact float equality, so any tiny difference in height keeps the handle visible.
			if (this.rect.rect.height == handle.rect.height) {
				if (this.frame != null) {
					this.frame.enabled = false;
				}
				this.handle.gameObject.SetActive(false);
			} else {
				if (this.frame != null) {
					this.frame.enabled = true;
				}
				this.handle.gameObject.SetActive(true);
			}
		}
	}
}
