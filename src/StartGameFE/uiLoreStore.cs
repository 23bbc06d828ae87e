/*
 * Rebuilds the lore store each time it is shown: one card per lore item in the database, each card
 * hidden or shown, and the first shown card selected. Selecting a card refreshes the lore point
 * total, the cost and whether the purchase button works, and shows the entry in the item card
 * display. A purchase checks CanPurchase again, takes the cost off the stored lore points, marks
 * the item purchased, then redraws the card and the selection from that new state.
 */
using System;
using System.Collections.Generic;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

namespace StartGameFE
{
    // The lore store over the title screen: a card per lore item, bought with the lore points earned
    // in runs. Items whose cloud check is off stay hidden, and a DLC's items need the DLC.
    public class uiLoreStore : uiScreen
    {
        public Transform m_CardRoot;
        public uiLoreCard m_CardPrefab;
        public Text m_LorePointsText;
        public Text m_CostText;
        public Button m_PurchaseButton;

        [NonSerialized]
        public uiLoreCard m_SelectedCard;

        private List<uiLoreCard> m_Cards = new List<uiLoreCard>();

        public override void Show()
        {
            base.Show();
            m_Cancel = OnBack;
            PlayerPrefs.SetInt(MainScreen.NEW_LORE, 0);

            FTK_loreItem[] items = FTK_loreItemDB.GetDB().m_Array;
            // Cards are only added here and never removed, so the list grows to the item count
            // once and later showings reuse it; card i always stands for item i.
            while (m_Cards.Count < items.Length)
            {
                m_Cards.Add(Instantiate(m_CardPrefab, m_CardRoot));
            }
            uiLoreCard first = null;
            for (int i = 0; i < items.Length; i++)
            {
                bool shown = !items[i].m_IsCheckCloud || LorePersistence.Instance.IsCloudAvailable(items[i]);
                m_Cards[i].gameObject.SetActive(shown);
                m_Cards[i].Set(items[i]);
                if (shown && first == null)
                {
                    first = m_Cards[i];
                }
            }
            // With every item hidden, first stays null, and SelectCard clears the cost and
            // disables the button.
            SelectCard(first);
        }

        public void SelectCard(uiLoreCard _card)
        {
            m_SelectedCard = _card;
            m_LorePointsText.text = LorePersistence.Instance.GetLore().ToString();
            m_CostText.text = _card == null ? string.Empty : _card.m_LoreItem.m_LoreCost.ToString();
            m_PurchaseButton.interactable = _card != null && CanPurchase(_card.m_LoreItem);
            if (_card != null)
            {
                FTKUI.Instance.m_ItemCardDisplay.ShowLoreEntry(_card);
            }
        }

        // An item with a reveal statistic is sold only once revealed.
        public bool CanPurchase(FTK_loreItem _item)
        {
            FTK_statistic stat = _item.GetStatistic();
            // A statistic whose reveal name is empty counts as revealed, the same as having no
            // statistic.
            bool revealed = stat == null || string.IsNullOrEmpty(stat.m_RevealStat) || _item.IsRevealed();
            bool dlcOwned = _item.m_DLC == FTK_dlc.ID.None || FTK_dlcDB.IsPurchased(_item.m_DLC);
            return !_item.IsPurchased() && revealed && dlcOwned && LorePersistence.Instance.GetLore() >= _item.m_LoreCost;
        }

        public void OnPurchase()
        {
            FTK_loreItem item = m_SelectedCard.m_LoreItem;
            if (CanPurchase(item))
            {
                // The cost is taken before Purchase, so the card's Set and SelectCard after it see
                // the lowered total and the bought state.
                LorePersistence.Instance.SetLore(LorePersistence.Instance.GetLore() - item.m_LoreCost);
                LorePersistence.Instance.Purchase(item);
                m_SelectedCard.Set(item);
                SelectCard(m_SelectedCard);
            }
        }

        public void OnBack()
        {
            uiScreen.CloseCurrent();
            FTKInput.Instance.SetFocus(uiStartGame.Instance.m_MainScreen);
        }
    }
}
