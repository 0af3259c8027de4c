/*
 * An inventory entry that shows an item, sends submit, cancel and mouse clicks to three callbacks
 * given in Init, and shows the item's description while it is hovered or selected. Weapons,
 * shields and arrows also keep a durability count shown beside the name. Waste lowers that count
 * and reports the button as broken when it reaches zero. Init must run before any input arrives,
 * because every handler uses the fields it sets.
 */
using Alvimex.Data;
using Alvimex.ScriptableObjects;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Alvimex.Rogue
{
  public class ItemButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
  {
    [SerializeField] private Text uiText;
    [SerializeField] private Image icon;

    private Text description;
    private Button button;
    private ItemButtonEvent useEvent;
    private ItemButtonEvent discardEvent;
    private ItemButtonEvent brokenEvent;
    private int durability;

    public ItemData item { get; private set; }

    public void Init(ItemData item, Text description, ItemButtonEvent useEvent, ItemButtonEvent discardEvent, ItemButtonEvent brokenEvent)
    {
      this.item = item;
      // Only these three types get a durability count and the size-tagged rich text; any other
      // item shows just its name.
      if (item.Type == Consts.WEAPON_TYPE || item.Type == Consts.SHIELD_TYPE || item.Type == Consts.ARROW_TYPE)
      {
        durability = item.Param4;
        SetEquipText();
      }
      else
      {
        uiText.text = item.Name;
      }
      icon.sprite = ItemManager.Inst.GetIcon(item.Type);
      this.useEvent = useEvent;
      this.discardEvent = discardEvent;
      this.brokenEvent = brokenEvent;
      button = GetComponent<Button>();
      this.description = description;
    }

    public void Equip()
    {
      uiText.color = new Color(0.4627451f, 1, 0.4627451f);
    }
    public void UnEquip()
    {
      uiText.color = Color.white;
    }
    public void Waste()
    {
      durability--;
      SetEquipText();
      // The test is equality, not less-or-equal, so the broken callback fires once, at the moment
      // the count reaches zero; for example, a starting durability of 3 fires on the third Waste.
      if (durability == 0)
      {
        brokenEvent.Invoke( this );
      }
    }
    private void SetEquipText()
    {
      uiText.text = $"{item.Name}   <size=20>{durability}</size>";
    }

    public void Select()
    {
      button.Select();
    }

    public void OnCancel(BaseEventData eventData)
    {
      discardEvent.Invoke(this);
    }

    public void OnSubmit(BaseEventData eventData)
    {
      useEvent.Invoke(this);
    }

    public void OnSelect(BaseEventData eventData)
    {
      description.text = item.Description;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
      if (eventData.button == PointerEventData.InputButton.Left)
      {
        // A left click uses the item and a right click discards it; other mouse buttons do
        // nothing.
        useEvent.Invoke( this );
      }
      else if (eventData.button == PointerEventData.InputButton.Right)
      {
        discardEvent.Invoke( this );
      }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
      description.text = item.Description;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
      description.text = string.Empty;
    }

    public delegate void ItemButtonEvent(ItemButton itemButton);
  }
}
