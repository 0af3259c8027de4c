/*
 * Plays the sound effect named "Button" through SoundManager each time the Button on this object
 * is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Alvimex.Manager;
using Alvimex.Common;

namespace Alvimex.UI
{
	class ButtonClick : MonoBehaviour
	{
		Button button;

		void Start()
		{
            button = GetComponent<Button>();
			button.onClick.AddListener(() => Clicked());
		}

		public void Clicked()
		{
            SoundManager.Inst.PlaySE("Button");
		}
	}
}
