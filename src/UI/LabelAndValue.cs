/*
 * Drives a UI row made of a label text, a value text and an icon, all assigned in the inspector.
 * The setters change the text, font size and color of the two texts. SetIcon shows or hides the
 * icon and repositions the label to match.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alvimex.UI
{
	public class LabelAndValue : MonoBehaviour 
	{
		[SerializeField] protected Text label;
		[SerializeField] protected Text value;
		[SerializeField] protected Image icon;

		protected void Awake()
		{
		}

		/// <summary>
		/// A non-null sprite is shown at the given width, keeping the icon's height, and the label
		/// is placed at that width offset; null hides the icon and puts the label back at offset 0.
		/// </summary>
		public void SetIcon(Sprite sprite, float width)
		{
			if (sprite != null) {
				this.icon.sprite = sprite;
				this.icon.rectTransform.sizeDelta = new Vector2(width, this.icon.rectTransform.sizeDelta.y);
				this.icon.gameObject.SetActive(true);
				label.rectTransform.SetLocalPositionX(width);
			} else {
				this.icon.gameObject.SetActive(false);
				label.rectTransform.SetLocalPositionX(0);
			}
		}

		public void SetFontSize(int size)
		{
			this.label.fontSize = size;
			this.value.fontSize = size;
		}

		public void SetLabel(string str)
		{
			this.label.text = str;
		}

		public void SetValue(string str)
		{
			this.value.text = str;
		}

		public void SetTexts(string labelStr, string valueStr)
		{
			this.label.text = labelStr;
			this.value.text = valueStr;
		}

		public void SetColor(Color color)
		{
			SetValueColor(color);
			SetLabelColor(color);
		}

		public void SetValueColor(Color color)
		{
			this.value.color = color;
		}

		public void SetLabelColor(Color color)
		{
			this.label.color = color;
		}
	}
}
