/*
 * Draws one hero's HUD card from its CharacterOverworld. UpdateHud copies stats, weapon and death
 * state. RepopQuickItems rebuilds one icon per quick item, after which RefreshQuickItems only
 * toggles whether they can be used. Three canvas groups dim separately: the whole card in combat,
 * the hero's own controls and the other controls. A single coroutine grows the card on its turn
 * and shrinks it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FTKItemName;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

// A hero's HUD card: portrait, name, level, health, focus and gold, the weapon, the quick items
// and the vote buttons. It marks whose turn it is and dims while the hero cannot act.
public class uiPlayerMainHud : MonoBehaviour
{
	public RawImage m_Portrait;
	public Text m_Name;
	public Text m_Level;
	public Text m_Health;
	public Slider m_HealthBar;
	public Text m_Focus;
	public Text m_Gold;
	public GameObject m_StatBar;
	public GameObject m_DeathIcon;
	public GameObject m_TurnIndicator;
	public CanvasGroup m_CanvasGroup;
	public CanvasGroup m_InteractionGroup;
	public CanvasGroup m_OtherInteractionGroup;
	public CanvasGroup m_VoteButtonCanvasGroup;
	public uiLootCollectionButtons m_LootCollectionButtons;
	public uiPlayerHudWeaponContainer m_WeaponContainer;
	public FTKInputFocus m_QuickUseInput;
	public Transform m_QuickItemRoot;
	public float m_DimAlpha = 0.5f;
	public float m_MyTurnScale = 1.1f;
	public float m_FocusAnimTime = 0.5f;

	[NonSerialized]
	public CharacterOverworld m_Cow;
	[NonSerialized]
	public bool m_IsFullyOpaque = true;
	[NonSerialized]
	public int m_FocusAnimatingCount;
	[NonSerialized]
	public List<FTK_itembase.ID> m_HudBeltItems = new List<FTK_itembase.ID>();

	private List<uiItemIcon> m_QuickItemIcons = new List<uiItemIcon>();
	private Coroutine m_ScaleCoroutine;

	public void UpdateHud()
	{
		CharacterStats stats = m_Cow.m_CharacterStats;
		m_Portrait.texture = m_Cow.GetPortraitTexture();
		m_Name.text = stats.m_CharacterName;
		// m_PlayerLevel counts from zero, so a stored 0 shows as level 1.
		m_Level.text = (stats.m_PlayerLevel + 1).ToString();
		m_Focus.text = stats.m_FocusPoints + "/" + stats.MaxFocus;
		m_Gold.text = stats.m_Gold.ToString();
		SetHealthDisplay(stats.m_HealthCurrent, stats.MaxHealth, true);
		SetDeath(m_Cow.m_WaitForRespawn);
		m_WeaponContainer.SetOneItemUI(m_Cow.m_PlayerInventory.m_ContainerRightHand);
		RefreshQuickItems();
	}

	public void SetHealthDisplay(int _health, int _maxHealth, bool _byPassUiTransition)
	{
		// Only the text is clamped at zero. Health -3 of 20 shows "0/20", while the slider
		// receives -3 and holds it at its minimum.
		m_Health.text = Mathf.Max(0, _health) + "/" + _maxHealth;
		m_HealthBar.maxValue = _maxHealth;
		m_HealthBar.value = _health;
	}

	public void SetDeath(bool _dead)
	{
		m_DeathIcon.SetActive(_dead);
		m_Portrait.color = _dead ? Color.gray : Color.white;
	}

	// The hero's own buttons (inventory, quick items): usable or not, shown or dimmed.
	public void SetInteraction(bool _bSetInteractions, bool _bShowInteraction = false)
	{
		m_InteractionGroup.interactable = _bSetInteractions;
		// Usability and visibility are set independently, so a group can be usable yet dimmed when
		// _bShowInteraction is left at its default of false.
		m_InteractionGroup.alpha = _bShowInteraction ? 1f : m_DimAlpha;
	}

	public void SetOtherInteraction(bool _bSetInteractions, bool _bShowInteraction = false)
	{
		m_OtherInteractionGroup.interactable = _bSetInteractions;
		m_OtherInteractionGroup.alpha = _bShowInteraction ? 1f : m_DimAlpha;
	}

	public void SetTurnUi(bool _isTurn)
	{
		m_TurnIndicator.SetActive(_isTurn);
	}

	public void SetCombatTurnUi(bool _isTurn, bool _fullyOpaque)
	{
		SetTurnUi(_isTurn);
		m_IsFullyOpaque = _fullyOpaque;
		m_CanvasGroup.alpha = _fullyOpaque ? 1f : m_DimAlpha;
	}

	public void StatBarToggleAll()
	{
		// The new state is read from this card's bar and applied to every hero's card, so all stat
		// bars end up matching even if they differed.
		bool show = !m_StatBar.activeSelf;
		foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
		{
			cow.m_UIPlayMainHud.m_StatBar.SetActive(show);
		}
	}

	public void StartHudMyTurn(float _time)
	{
		SetTurnUi(true);
		ScaleTo(m_MyTurnScale, _time);
	}

	public void StartHudReset(float _time, bool _instant)
	{
		SetTurnUi(false);
		ScaleTo(1f, _instant ? 0f : _time);
	}

	private void ScaleTo(float _scale, float _time)
	{
		// Only one scaling runs at a time. The latest call wins and lerps from wherever the card
		// currently is, instead of a turn start and a reset fighting over localScale.
		if (m_ScaleCoroutine != null)
		{
			StopCoroutine(m_ScaleCoroutine);
		}
		m_ScaleCoroutine = StartCoroutine(ScaleCR(_scale, _time));
	}

	private IEnumerator ScaleCR(float _scale, float _time)
	{
		Vector3 start = transform.localScale;
		// When _time is 0, the loop is skipped and the scale is set at once. With _time 0.5 and
		// 0.1 s frames, the lerp steps through about 0, 0.2, 0.4, 0.6 and 0.8, then snaps to the
		// target.
		for (float t = 0f; t < _time; t += Time.deltaTime)
		{
			transform.localScale = Vector3.Lerp(start, Vector3.one * _scale, t / _time);
			yield return null;
		}
		transform.localScale = Vector3.one * _scale;
	}

	// A focus point flies to the slots; the caller spends it when the animation lands.
	public void AnimateUseFocus(SlotSystemBase _slots, IFocusSlotCallBack _callback)
	{
		StartCoroutine(AnimateUseFocusCR(_slots, _callback));
	}

	private IEnumerator AnimateUseFocusCR(SlotSystemBase _slots, IFocusSlotCallBack _callback)
	{
		// The count stays above zero while any focus animation is in flight, and it drops before
		// the callback runs.
		m_FocusAnimatingCount++;
		yield return new WaitForSeconds(m_FocusAnimTime);
		m_FocusAnimatingCount--;
		_callback.FocusSlotAnimateFinish(_slots);
	}

	// Rebuilds the quick items after the hero's items changed.
	public void RepopQuickItems()
	{
		foreach (uiItemIcon icon in m_QuickItemIcons)
		{
			Destroy(icon.gameObject);
		}
		m_QuickItemIcons.Clear();
		// This is a new list, so later edits to the hero's quick items don't change the icons
		// until the next rebuild.
		m_HudBeltItems = new List<FTK_itembase.ID>(m_Cow.m_QuickItems);
		foreach (FTK_itembase.ID item in m_HudBeltItems)
		{
			uiItemIcon icon = uiItemIcon.Create(m_QuickItemRoot, item, m_Cow.m_PlayerInventory.GetItemCount(PlayerInventory.ContainerID.Backpack, item));
			icon.m_OnClick = UseQuickItem;
			m_QuickItemIcons.Add(icon);
		}
		// Called after the old icons are destroyed and the new ones are created, so the quick-use
		// input works with the current set.
		m_QuickUseInput.UpdateSelectables();
		RefreshQuickItems();
	}

	// Only the hero's own player can use its quick items, and only those usable right now.
	public void RefreshQuickItems()
	{
		foreach (uiItemIcon icon in m_QuickItemIcons)
		{
			icon.m_UnitySelectable.interactable = m_Cow.IsOwner && FTKItem.Get(icon.m_ItemName).CanUse(m_Cow);
		}
	}

	private void UseQuickItem(uiItemIcon _icon)
	{
		// The quick-use input gives up focus before the item runs. The item is always used from
		// the backpack container.
		FTKInput.Instance.LostFocus(m_QuickUseInput);
		FTKItem.Get(_icon.m_ItemName).OnUse(m_Cow, m_Cow.m_PlayerInventory.m_ContainerBackpack.m_ID);
	}
}
