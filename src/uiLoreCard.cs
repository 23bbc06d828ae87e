using System;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

// A card of the lore store: the lore item's picture and name once known, its lock before, and
// whether it is bought. A click selects it in the store.
public class uiLoreCard : MonoBehaviour
{
	public Text m_Name;
	public Image m_Image;
	public GameObject m_PurchasedMark;
	public Button m_Button;

	[NonSerialized]
	public FTK_loreItem m_LoreItem;

	private void Awake()
	{
		m_Button.onClick.AddListener(() => uiStartGame.Instance.m_LoreStore.SelectCard(this));
	}

	public void Set(FTK_loreItem _loreItem)
	{
		m_LoreItem = _loreItem;
		bool known = _loreItem.IsRevealed() || _loreItem.IsPurchased();
		m_Name.text = known ? GetDisplayName() : "???";
		m_Image.sprite = known ? _loreItem.m_Render : FTKUI.Instance.GetLoreLockSprite(_loreItem);
		m_PurchasedMark.SetActive(_loreItem.IsPurchased());
	}

	// An item's entry is named after the item it unlocks.
	public string GetDisplayName()
	{
		if (m_LoreItem.m_Category == FTK_loreCategory.ID.items)
		{
			return FTK_itembase.GetItemBase((FTK_itembase.ID)m_LoreItem.m_UnlockID).GetLocalizedName();
		}
		return FTKHub.Localized<Google2u.TextLoreStore>("STR_" + m_LoreItem.m_ID);
	}
}
