/*
 * Spawns a temporary message banner from a resource prefab and reveals its text through a child
 * NovelMessage. Once the text is fully shown, it slides the background, waits one second, fades
 * the canvas group out and destroys itself.
 */
using UnityEngine;
using System.Collections;

namespace Alvimex.UI
{
	public class Ticker : MonoBehaviour 
	{
		private float FADE_TIME = 1f;

		private CanvasGroup canvasGroup;

		private NovelMessage novelMessage;

		private GameObject background;

		private bool fadeStart = false;

		private void Update()
		{
			// novelMessage stays null until Display runs, and fadeStart makes sure the fade starts
			// only once.
			if (!fadeStart && novelMessage != null && novelMessage.IsCompleteDisplayText) {
				this.fadeStart = true;
				StartCoroutine(Fade());
			}
		}

		public static void Create(string message)
		{
			var ticker = Instantiate(Resources.Load("Prefabs/Ticker", typeof(Ticker))) as Ticker;

			ticker.Display(message);
		}

		public void Display(string message)
		{
			this.canvasGroup = GetComponent<CanvasGroup>();
			this.novelMessage = GetComponentInChildren<NovelMessage>();
			this.background = transform.FindChild("Text/Image").gameObject;
			this.novelMessage.intervalForCharacterDisplay = 0.02f;
			this.novelMessage.SetText(message);
		}


		IEnumerator Fade()
		{
			float time = 0;

			// The background moves to the text's width plus 64 over 0.2 s in local space.
			var width = novelMessage.GetComponent<RectTransform>().sizeDelta.x + 64;

			iTween.MoveTo(background, iTween.Hash("x", width, "time", 0.2f, "islocal", true));

			yield return new WaitForSeconds(1f);

			while(time <= FADE_TIME) {
				time += Time.deltaTime;
				// Alpha falls from 1 to 0 over FADE_TIME; at 0.5 s it is 0.5.
				canvasGroup.alpha = Mathf.Lerp(1f, 0f, time / FADE_TIME);
				yield return null;
			}

			Destroy(gameObject);
		}
	}
}
