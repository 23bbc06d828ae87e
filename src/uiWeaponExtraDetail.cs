/*
 * Fills the weapon card header and proficiency list. The rarity color tints the listed UI objects
 * and the rarity label, the icon and localized name are set, and GenerateProfDetails shows one
 * uiItemCardProficiency per attack. The attack list is built as in uiWeaponDetail: the cached
 * proficiency IDs, with the basic attack first when the weapon has one.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using GridEditor;

public class uiWeaponExtraDetail : MonoBehaviour {

    public List<GameObject> m_TintUI;

    public Text m_ItemTitle;
    public Text m_ItemRarityDisplay;
    public Image m_ItemIcon;

    public RectTransform m_ProfGrid;
    public uiItemCardProficiency m_ProfEntryMaster;

    public void ShowWeapon(FTK_itembase _itemInfo) {

        Color rarityColor = FTK_itemRarityLevelDB.GetDB().GetEntry(_itemInfo.m_ItemRarity).m_Color;

        FTKUI.TintUi(rarityColor, m_TintUI);

        FTK_itembase.ID enumID = FTK_itembase.GetEnum(_itemInfo.m_ID);
        m_ItemIcon.sprite = GameCache.Cache.Items.GetIcon(enumID);

        FTK_itemRarityLevel.ID usedRarity = _itemInfo.m_ItemRarity;
        // Without a rarity, the label falls back to common, but the tint color above was already
        // read from the item's own rarity entry.
        if (usedRarity == FTK_itemRarityLevel.ID.None) {
            Debug.Log(_itemInfo.m_ID + " has no rarity assigned, using Common. Please assign this item a rarity in GridEditor");
            usedRarity = FTK_itemRarityLevel.ID.common;
        }

        string rarityDisplay = FTKHub.Localized<Google2u.TextMisc>(FTK_itemRarityLevelDB.GetDB().GetEntry(usedRarity).m_Display);
        m_ItemRarityDisplay.text = rarityDisplay.ToUpper();
        m_ItemRarityDisplay.color = rarityColor;

        m_ItemTitle.text = _itemInfo.GetLocalizedName();

        GenerateProfDetails(_itemInfo);
    }


    void GenerateProfDetails(FTK_itembase _itemInfo) {
        FTK_weaponStats2 weaponDetail = (FTK_weaponStats2)_itemInfo;

        // The list is copied so that inserting the basic attack does not change the shared cache
        // list.
        List<FTK_proficiencyTable.ID> displayProfList = new List<FTK_proficiencyTable.ID>(uiWeaponDetail.GetWeaponProfIDs(weaponDetail));

        if (!weaponDetail.m_NoRegularAttack) {
            displayProfList.Insert(0, FTK_proficiencyTable.ID.None);
        }

        // Existing cards, inactive ones included, are reused in order. New cards are cloned from
        // m_ProfEntryMaster when the list is longer, and cards after the last one used are hidden.
        uiItemCardProficiency[] itemCards = m_ProfGrid.GetComponentsInChildren<uiItemCardProficiency>(true);
        int lastIndex = 0;

        for (int i = 0; i < displayProfList.Count; i++) {
            uiItemCardProficiency profCard = null;
            if (i < itemCards.Length) {
                profCard = itemCards[i];
            }
            else {
                profCard = Instantiate(m_ProfEntryMaster);
                profCard.transform.SetParent(m_ProfGrid.transform, false);
            }

            profCard.gameObject.SetActive(true);
            profCard.Show(weaponDetail, displayProfList[i]);
            lastIndex = i;
        }

        // Remove any unused slots
        for (int i = lastIndex + 1; i < itemCards.Length; i++) {
            itemCards[i].gameObject.SetActive(false);
        }
    }


}
