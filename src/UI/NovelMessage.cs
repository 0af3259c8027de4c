/*
 * Shows text one character at a time on a Text component, after replacing a placeholder token with
 * a string from the scene manager. SetText starts a reveal that lasts the length times the
 * per-character interval. Update redraws the visible prefix and sends clicks, Enter and held
 * Control to Clicked. Clicked first skips the reveal to the end, then raises onComplete once.
 */
using UnityEngine;
using UnityEngine.UI;
using Alvimex.Common;
using Alvimex.Manager;

namespace Alvimex.UI
{
	public class NovelMessage : MonoBehaviour
	{
		public UnityEngine.Events.UnityEvent onComplete { get; set; }

		public float intervalForCharacterDisplay { get; set; }

		private Text uiText;
		private float timeUntilDisplay = 0;
		private string currentText = string.Empty;
		private float timeElapsed = 1;
		private int lastUpdateCharacter = -1;
		private bool isCompleted = true;

		private void Awake()
		{
			this.onComplete = new UnityEngine.Events.UnityEvent();
			uiText = GetComponent<Text>();
		}

		public bool IsCompleteDisplayText
		{
			// The start values (elapsed 1, duration 0) make this true as soon as Time.time passes
			// 1.
			get{ return Time.time > (timeElapsed + timeUntilDisplay); }
		}

		public void SetText(string text)
		{
			currentText = ConvertText(text);
			// Example: 50 characters at 0.02 s each make a 1 s reveal.
			timeUntilDisplay = currentText.Length * intervalForCharacterDisplay;
			timeElapsed = Time.time;
			lastUpdateCharacter = -1;
			isCompleted = false;
		}
		private string ConvertText(string text)
		{
			text = text.Replace("@[ill]", MySceneManager.Inst.strs[1]);
			return text;
		}

		private void Update()
		{
			// Elapsed share of the reveal, clamped to 0..1, times length, truncated; 0.5 s into a
			// 1 s reveal of 50 characters shows 25. A duration of 0 makes the quotient infinite,
			// which clamps to 1 and shows the full text.
			int displayCharacterCount = (int)(Mathf.Clamp01((Time.time - timeElapsed) / timeUntilDisplay) * currentText.Length);

			// The Text is rewritten only when the visible count changes.
			if (displayCharacterCount != lastUpdateCharacter) {
				uiText.text = currentText.Substring(0, displayCharacterCount);
				lastUpdateCharacter = displayCharacterCount;
			}

			if (Input.GetMouseButtonDown(0) ||
				Input.GetKeyDown(KeyCode.Return)) {
				Clicked();
			}

			// Holding Control calls Clicked every frame, so each message is skipped and completed
			// in turn.
			if (Input.GetKey(KeyCode.LeftControl) ||
				Input.GetKey(KeyCode.RightControl)) {
				Clicked();
			}
		}

		public void ResetText()
		{
			uiText.text = string.Empty;
		}

		public void Clicked()
		{
			// After onComplete fires, clicks are ignored until the next SetText.
			if (isCompleted) return;

			if (IsCompleteDisplayText) {
				onComplete.Invoke();
				isCompleted = true;
			} else {
				this.timeUntilDisplay = 0;
			}
		}
	}
}
