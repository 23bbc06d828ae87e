/*
 * Fills the card's texts from the item database for an item, or from a uiLoreCard for a lore store
 * entry. When Show is given a lore card, it uses the lore cost in place of the gold value. The
 * lore views share ShowLore, which hides the equipped tag.
 */
using FTKItemName;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

// The text side of an item card: name, description, icon and value, or a lore store entry.
public class uiItemDetail : MonoBehaviour
{
	public enum Mode
	{
		Inventory,
		Shop,
		ItemDisplay,
		LootDrop,
		LoreStore
	}

	public Text m_Name;
	public Text m_Description;
	public Text m_GoldValue;
	public Image m_ItemIcon;
	public GameObject m_EquippedTag;

	public void Show(FTK_itembase.ID _itemID, Mode _mode, CharacterOverworld _cow, bool _isEquipped, bool _forceFrontSide, uiLoreCard _loreCard)
	{
		FTK_itembase item = FTK_itembase.GetItemBase(_itemID);
		gameObject.SetActive(true);
		m_Name.text = item.GetLocalizedName();
		m_Description.text = FTKItem.Get(_itemID).GetDescription(_cow);
		m_ItemIcon.sprite = GameCache.Cache.Items.GetIcon(_itemID);
		// A lore card passed to Show changes only the price; the name, text and icon still come
		// from the item.
		m_GoldValue.text = _loreCard ? _loreCard.m_LoreItem.m_LoreCost.ToString() : item._goldValue.ToString();
		m_EquippedTag.SetActive(_isEquipped);
	}

	public void ShowLoreLockedItemDetail(uiLoreCard _loreCard)
	{
		ShowLore("???", string.Empty, _loreCard);
	}

	public void ShowOtherLoreItemDetail(uiLoreCard _loreCard)
	{
		ShowLore(_loreCard.GetDisplayName(), FTKHub.Localized<Google2u.TextLoreStore>("STR_" + _loreCard.m_LoreItem.m_ID + "Desc"), _loreCard);
		// ShowLore does not set the icon, so the locked view keeps the icon already on the card.
		m_ItemIcon.sprite = _loreCard.m_LoreItem.m_Render;
	}

	private void ShowLore(string _name, string _description, uiLoreCard _loreCard)
	{
		gameObject.SetActive(true);
		m_Name.text = _name;
		m_Description.text = _description;
		m_GoldValue.text = _loreCard.m_LoreItem.m_LoreCost.ToString();
		m_EquippedTag.SetActive(false);
	}
}
