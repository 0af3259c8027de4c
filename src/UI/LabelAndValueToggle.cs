/*
 * Extends the label-value row into a toggle entry. Pointer enter and exit raise their events and
 * show or hide a highlight child named Selected. Changes of state raise onChecked and play a
 * button sound. ClearSelected turns the toggle off without the sound or the event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Alvimex.Common;
using Alvimex.Manager;

namespace Alvimex.UI
{
	public class ToggleEvent : UnityEvent<bool> {}

	public class LabelAndValueToggle : LabelAndValue, IPointerEnterHandler, IPointerExitHandler
	{
		private Toggle toggle;
		private GameObject selected;
		private bool tmpDisabled;

		public Color defaultColor{ get; set; }

		[SerializeField] private ToggleEvent _onChecked = new ToggleEvent();
		public ToggleEvent onChecked{
			get{ return _onChecked; }
		}

		[SerializeField] private UnityEvent _onEnter = new UnityEvent();
		public UnityEvent onEnter{ get{ return _onEnter; } }

		[SerializeField] private UnityEvent _onExit = new UnityEvent();
		public UnityEvent onExit{ get{ return _onExit; } }

		public bool interactive{
			get{ return toggle.interactable; }
			set{ toggle.interactable = value; }
		}

		private void Awake()
		{
			base.Awake();
			this.toggle = GetComponent<Toggle>();
			this.defaultColor = Color.white;
			// A child named Selected must exist, or reading .gameObject throws.
			this.selected = transform.FindChild("Selected").gameObject;

			interactive = true;
		}
		public void OnPointerEnter(PointerEventData eventData)
		{
			this._onEnter.Invoke();
			this.selected.SetActive(true);
		}
		public void OnPointerExit(PointerEventData eventData)
		{
			this._onExit.Invoke();

			// The highlight stays while the toggle is on, so a checked entry still looks selected
			// after the pointer leaves.
			if (!toggle.isOn) {
				this.selected.SetActive(false);
			}
		}

		public void ClearSelected()
		{
			// tmpDisabled is set only around the isOn change, so OnChanged, if the change triggers
			// it, updates the highlight but returns before the sound and onChecked.
			this.tmpDisabled = true;
			this.toggle.isOn = false;
			this.tmpDisabled = false;
		}

		public void OnChanged(bool isChecked)
		{
			this.selected.SetActive(isChecked);

			// The highlight always follows the state; the sound and onChecked fire only when
			// interactive and not suppressed.
			if (!interactive || tmpDisabled) return;

			SoundManager.Inst.PlaySE("Button");
			onChecked.Invoke(isChecked);
		}

		public bool IsOn()
		{
			return toggle.isOn;
		}
	}
}
