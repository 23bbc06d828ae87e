/*
 * Lists a place's shop stock as buttons and buys the chosen item. Refresh rebuilds the list from
 * m_Hex's current stock, pricing each item by its gold value and the hex's cost multiplier for
 * m_CurrentCow. A click shows the item card and, unless the player is only peeping, opens the shop
 * popup, whose confirm runs Buy. Buy checks gold locally, sends BuyItemRPC to the hex's owner,
 * then rebuilds the list while the menu is still shown.
 */
using System.Collections.Generic;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

// The shop of a place: its stock and prices; an item clicked is shown and bought through the shop popup.
public class uiBuyMenuHud : GeneralMenuBase
{
	private static uiBuyMenuHud gInstance;

	public uiFTKButton m_ItemPrefab;

	public static uiBuyMenuHud Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<uiBuyMenuHud>();
			}
			return gInstance;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		gInstance = this;
	}

	private int GetCost(FTK_itembase.ID _item)
	{
		// The list and Buy both price through here, so the number a player sees is the number that
		// is checked and sent.
		return FTKUtil.Price(FTK_itembase.GetItemBase(_item)._goldValue, m_Hex.GetCostMultiplier(m_CurrentCow), true);
	}

	public override void Refresh()
	{
		NoItemSelected();
		// The prefab sits under m_ListRoot as the template, so it is skipped. Each old row is
		// deactivated first because Destroy only takes effect at the end of the frame.
		foreach (Transform t in m_ListRoot)
		{
			if (t != m_ItemPrefab.transform)
			{
				t.gameObject.SetActive(false);
				Destroy(t.gameObject);
			}
		}
		foreach (KeyValuePair<FTK_itembase.ID, int> stock in m_Hex.m_ShopItemStockCurrent.m_ItemCounts)
		{
			FTK_itembase.ID item = stock.Key;
			int cost = GetCost(item);
			uiFTKButton entry = Instantiate(m_ItemPrefab);
			entry.transform.SetParent(m_ListRoot, false);
			entry.gameObject.SetActive(true);
			Text text = entry.GetComponentInChildren<Text>();
			text.text = FTK_itembase.GetItemBase(item).GetLocalizedName() + " x" + stock.Value + "   " + cost;
			text.color = FTKUI.GetItemCostDisplay(m_CurrentCow, cost, stock.Value, uiLocationMenuDisplay.Instance.m_IsPeep).m_Color;
			// item and entry are declared inside the loop, so each click lambda captures its own
			// row.
			entry.AssignButtonClickAction(() => SelectItem(item, entry.transform));
		}
	}

	private void SelectItem(FTK_itembase.ID _item, Transform _entry)
	{
		FTKUI.Instance.m_ItemCardDisplay.Show(_item, m_ListRoot, m_CurrentCow, uiItemDetail.Mode.Shop);
		if (!uiLocationMenuDisplay.Instance.m_IsPeep)
		{
			FTKUI.Instance.m_PopupMenu.Show(uiPopupMenu.MenuType.Shop, _entry, () => Buy(_item));
		}
	}

	// The owner of the place settles who gets the last of an item.
	private void Buy(FTK_itembase.ID _item)
	{
		int cost = GetCost(_item);
		if (!m_CurrentCow.m_CharacterStats.CanAfford(cost))
		{
			AudioManager.Instance.PlayInvalidActionSound();
			return;
		}
		m_Hex.RPCOwner("BuyItemRPC", m_CurrentCow.m_FTKPlayerID, _item, cost, false);
		// Refresh also closes an open shop popup through NoItemSelected.
		if (gameObject.activeSelf)
		{
			Refresh();
			FTKInput.Instance.SetFocus(this);
		}
	}

	public void NoItemSelected()
	{
		if (FTKUI.Instance.m_PopupMenu.IsShowing(uiPopupMenu.MenuType.Shop))
		{
			FTKUI.Instance.m_PopupMenu.Hide();
		}
	}
}
