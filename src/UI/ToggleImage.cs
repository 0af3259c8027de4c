/*
 * Shows offGraphic only while the required Toggle is off, setting it from the starting state and
 * updating it on every change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alvimex.UI
{
	[RequireComponent(typeof(Toggle))]
	public class ToggleImage : MonoBehaviour
	{
		public Graphic offGraphic;

		private void Start()
		{
			var toggle = GetComponent<Toggle>();
			toggle.onValueChanged.AddListener((value) => OnValueChanged(value));
			this.offGraphic.enabled = !toggle.isOn;
		}

		private void OnValueChanged(bool value)
		{
			if (this.offGraphic != null)
				this.offGraphic.enabled = !value;
		}
	}
}
