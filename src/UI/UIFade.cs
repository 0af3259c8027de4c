/*
 * Fades this object in or out over a given time. It uses the Image's alpha if there is one,
 * otherwise a CanvasGroup's, and does nothing with neither. Each coroutine lerps alpha every
 * frame, then snaps to the end value and calls the optional callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Alvimex.Common;

namespace Alvimex.UI
{
	public class UIFade : MonoBehaviour
	{
		public void Fade(bool isShow, float interval, Callback callback = null)
		{
			var start = 0f;
			var end = 1f;

			if (!isShow) {
				start = 1f;
				end = 0f;
			}

			var image = GetComponent<Image>();

			if (image != null) {
				StartCoroutine(Fade(image, start, end, interval, callback));
				return;
			}

			var group = GetComponent<CanvasGroup>();

			if (group != null) {
				StartCoroutine(Fade(group, start, end, interval, callback));
				return;
			}
		}

		private IEnumerator Fade(Image image, float start, float end, float interval, Callback callback)
		{
			var time = 0f;
			// RGB is forced to white, so any tint on the image is replaced.
			var nowColor = new Color(1, 1, 1, start);

			// An interval of 0 or less skips the loop, so the end alpha and the callback apply at
			// once.
			while (time < interval) {
				nowColor.a = Mathf.Lerp(start, end, time / interval);
				image.color = nowColor;
				time += Time.deltaTime;
				yield return 0;
			}

			image.color = new Color(1, 1, 1, end);

			if (callback != null) {
				callback.Invoke();
			}
		}

		private IEnumerator Fade(CanvasGroup group, float start, float end, float interval, Callback callback)
		{
			var time = 0f;

			while (time < interval) {
				group.alpha = Mathf.Lerp(start, end, time / interval);
				time += Time.deltaTime;
				yield return 0;
			}

			group.alpha = end;

			if (callback != null) {
				callback.Invoke();
			}
		}
	}
}
