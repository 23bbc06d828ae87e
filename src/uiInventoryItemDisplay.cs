/*
 * Shows an enlarged view of one item or lore entry: it fills the detail panel and puts a picture
 * into a RawImage, and it can also show a compared equipped item and a stack count. The picture is
 * a one-off snapshot, a live offscreen render stream, or a texture passed in. For inventory views,
 * Show sends "BlurIn" to a PlayMaker FSM and Close sends "BlurOut". StartBlurIn and StartBlurOut
 * run coroutines that tween the overworld camera blur and the hidden HUD alpha, then send
 * "BlurInDone" or "BlurOutDone" back. A pending loot-drop item is remembered so that closing
 * another display brings the loot drop back.
 */
using System;
using System.Collections;
using FTKItemName;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

public class uiInventoryItemDisplay : MonoBehaviour
{
	public enum PlayerHudCard
	{
		None = 0,
		Backpack = 1,
		Gold = 2,
		Stats = 3,
		NoBeltItems = 4
	}

	public uiItemDetail m_ItemDetail;

	public uiEquipedItem m_EquippedItem;

	public Text m_AmountText;

	public RawImage m_ItemDisplay;

	public OffscreenCamera m_OffscreenCamera;

	public float m_BlurSize = 1.5f;

	public float m_BlurInTime = 0.1f;

	public float m_BlurOutTime = 1f;

	public float m_BlurWaitTime = 1f;

	private float m_LastBlurSize;

	[NonSerialized]
	public Transform m_LastOwner;

	private Coroutine m_BlurInCoroutine;

	private Coroutine m_BlurOutCoroutine;

	public PlayMakerFSM m_FSM;

	private float m_StartBlurValue;

	private float m_StartAlphaValue;

	private float m_LastBlurValue;

	private float m_LastAlphaValue;

	/// <summary>
	/// None means no loot drop is pending; Close and CloseImmediately(false) re-show this item with
	/// m_LootDropAmountStored.
	/// </summary>
	private FTK_itembase.ID m_LootDropItemStored = FTK_itembase.ID.None;

	private int m_LootDropAmountStored;

	private FTK_itembase.ID m_CurrentItem;

	private Texture2D m_StaticTexture;

	private void Awake()
	{
		m_EquippedItem.Hide();
	}

	private void AssignTexture()
	{
		// The cast truncates the rect size before it is scaled by the AA factor, so a 200.7x300
		// rect with factor 2 gives a 400x600 texture. It has mipmaps and is not linear.
		m_StaticTexture = new Texture2D((int)m_ItemDisplay.rectTransform.rect.width * FTKHub.Instance.m_OffscreenPortraitAA, (int)m_ItemDisplay.rectTransform.rect.height * FTKHub.Instance.m_OffscreenPortraitAA, TextureFormat.ARGB32, true, false);
		m_StaticTexture.wrapMode = TextureWrapMode.Clamp;
	}

	public void ShowLoreEntry(uiLoreCard _loreCard)
	{
		// Only revealed or purchased entries show real content. Item entries go through the full
		// Show with the lore render as an override texture and _isInventory false, so nothing is
		// rendered offscreen and no blur event is sent.
		if (_loreCard.m_LoreItem.IsRevealed() || _loreCard.m_LoreItem.IsPurchased())
		{
			switch (_loreCard.m_LoreItem.m_Category)
			{
			default:
				ShowOtherLoreItem(_loreCard);
				break;
			case FTK_loreCategory.ID.items:
				Show((FTK_itembase.ID)_loreCard.m_LoreItem.m_UnlockID, base.transform, null, uiItemDetail.Mode.LoreStore, _loreCard.m_LoreItem.m_Render.texture, false, 0, _loreCard);
				break;
			}
		}
		else
		{
			ShowLoreLockedItem(_loreCard);
		}
	}

	private void ShowLoreLockedItem(uiLoreCard _loreCard)
	{
		base.gameObject.SetActive(true);
		m_ItemDetail.ShowLoreLockedItemDetail(_loreCard);
		m_ItemDisplay.texture = FTKUI.Instance.GetLoreLockSprite(_loreCard.m_LoreItem).texture;
		m_ItemDetail.m_ItemIcon.sprite = FTKUI.Instance.m_LoreUnknownIcon;
		m_AmountText.gameObject.SetActive(false);
	}

	private void ShowOtherLoreItem(uiLoreCard _loreCard)
	{
		base.gameObject.SetActive(true);
		m_ItemDetail.ShowOtherLoreItemDetail(_loreCard);
		m_ItemDisplay.texture = _loreCard.m_LoreItem.m_Render.texture;
		m_AmountText.gameObject.SetActive(false);
	}

	private void CheckOrbTargetEnemy(CharacterOverworld _user)
	{
		if (m_CurrentItem != FTK_itembase.ID.None)
		{
			FTKItem fTKItem = FTKItem.Get(m_CurrentItem);
			// Only an orb the user can currently use makes the battle stance buttons select the
			// combat dummy's current victim.
			if (fTKItem is OrbItemBase && fTKItem.CanUse(_user, false))
			{
				CharacterDummy characterDummy = (CharacterDummy)FTKUtil.GetPlaymakerGlobalObject("compCombatDummy");
				FTKUI.Instance.m_BattleStanceButtons.SelectEnemyDummy(characterDummy.m_CurrentVictimID, m_CurrentItem);
			}
		}
	}

	public GameObject Show(FTK_itembase.ID _itemID, Transform _lastOwner, CharacterOverworld _cow, uiItemDetail.Mode _mode, string _cameraId, Texture _textureOverride = null, bool _isInventory = true, int _amount = 0, uiLoreCard _loreCard = null, bool _showEquip = true, bool _forceFrontSide = false)
	{
		// Re-showing while open resets with _reset true, so a pending loot drop is not re-shown in
		// the middle of this call.
		if (base.gameObject.activeSelf)
		{
			CloseImmediately(true);
		}
		if (_mode == uiItemDetail.Mode.LootDrop)
		{
			m_LootDropItemStored = _itemID;
			m_LootDropAmountStored = _amount;
		}
		m_LastOwner = _lastOwner;
		m_CurrentItem = _itemID;
		if (m_EquippedItem.gameObject.activeSelf)
		{
			Debug.Log("Equipped item was on, turning off");
			m_EquippedItem.Hide();
		}
		if (FTKUI.Instance.m_BattleStanceButtons.m_Initialized)
		{
			FTKUI.Instance.m_BattleStanceButtons.Hide();
		}
		m_ItemDetail.Show(_itemID, uiItemDetail.Mode.ItemDisplay, _cow, false, _forceFrontSide, _loreCard);
		// Uses the same pixel size as AssignTexture, so the snapshot and the static texture match.
		m_OffscreenCamera = OffscreenCamManager.Instance.GetOSC(_cameraId, (int)m_ItemDisplay.rectTransform.rect.width * FTKHub.Instance.m_OffscreenPortraitAA, (int)m_ItemDisplay.rectTransform.rect.height * FTKHub.Instance.m_OffscreenPortraitAA);
		if (_textureOverride == null)
		{
			if (_isInventory)
			{
				// An existing Texture2D is reused. Anything else, such as a texture left by a
				// render stream, is replaced by the static texture, because Snapshot needs a
				// Texture2D.
				if (m_ItemDisplay.texture == null || !(m_ItemDisplay.texture is Texture2D))
				{
					if (m_StaticTexture == null)
					{
						AssignTexture();
					}
					m_ItemDisplay.texture = m_StaticTexture;
				}
				m_OffscreenCamera.Snapshot(_itemID, (Texture2D)m_ItemDisplay.texture);
			}
			else
			{
				m_OffscreenCamera.SetTargetObject(_itemID);
				m_ItemDisplay.texture = m_OffscreenCamera.StartRenderStream(m_ItemDisplay);
			}
		}
		else
		{
			m_ItemDisplay.texture = _textureOverride;
		}
		base.gameObject.SetActive(true);
		if (_isInventory)
		{
			m_AmountText.gameObject.SetActive(false);
		}
		else if (_amount > 1 || _itemID == FTK_itembase.ID.lorebook)
		{
			m_AmountText.text = "x" + _amount;
			m_AmountText.gameObject.SetActive(true);
		}
		else
		{
			m_AmountText.gameObject.SetActive(false);
		}
		// Unity's bool conversion also treats a destroyed character as absent.
		if ((bool)_cow)
		{
			if (_showEquip)
			{
				FTK_itembase.ID _item;
				if (m_EquippedItem.DoShowEquip(_cow, _itemID, out _item))
				{
					m_EquippedItem.Show(_cow, _item, _mode);
				}
				else
				{
					m_EquippedItem.Hide();
				}
			}
		}
		// CloseImmediately disables the FSM, so it must be enabled again before events are sent.
		if (!m_FSM.enabled)
		{
			m_FSM.enabled = true;
		}
		CheckOrbTargetEnemy(_cow);
		if (_isInventory)
		{
			// Idle means no tween is running, so BlurIn starts from no blur and full HUD alpha,
			// not from stale values.
			if (m_FSM.ActiveStateName == "Idle")
			{
				m_LastBlurValue = 0f;
				m_StartBlurValue = 0f;
				m_LastAlphaValue = 1f;
				m_StartAlphaValue = 1f;
			}
			m_FSM.SendEvent("BlurIn");
			// Inventory views return null; other views return the object the offscreen camera
			// renders.
			return null;
		}
		return m_OffscreenCamera.m_TargetObject;
	}

	public GameObject Show(FTK_itembase.ID _itemID, Transform _lastOwner, CharacterOverworld _cow, uiItemDetail.Mode _mode, Texture _textureOverride = null, bool _isInventory = true, int _amount = 0, uiLoreCard _loreCard = null, bool _showEquip = true, bool _forceFrontSide = false)
	{
		return Show(_itemID, _lastOwner, _cow, _mode, "Item", _textureOverride, _isInventory, _amount, _loreCard, _showEquip, _forceFrontSide);
	}

	public void CloseImmediately(bool _reset = false)
	{
		// Without a reset, a pending loot drop is reopened instead of closing. The character is
		// taken from the first entry of the vote queue.
		if (!_reset && m_LootDropItemStored != FTK_itembase.ID.None)
		{
			CharacterOverworld characterOverworldByFID = FTKHub.Instance.GetCharacterOverworldByFID(EncounterSessionMC.Instance.m_VoteQueue[0]);
			Show(m_LootDropItemStored, null, characterOverworldByFID, uiItemDetail.Mode.LootDrop, null, false, m_LootDropAmountStored, null, false);
			return;
		}
		m_EquippedItem.Hide();
		// Skips the tween: the FSM is stopped and the blur and HUD alpha are set straight to their
		// closed values.
		m_FSM.enabled = false;
		OverworldCamera.Instance.m_Blur.blurSize = (m_LastBlurValue = 0f);
		OverworldCamera.Instance.m_Blur.enabled = false;
		uiCanvasGroupHideDuringSlot.SetAlpha(1f);
		Close2();
	}

	public void Close(uiItemDetail.Mode _mode = uiItemDetail.Mode.ItemDisplay)
	{
		bool changeMode = false;
		// Closing the loot drop itself, or closing when none is pending, really closes. Otherwise
		// the stored loot drop is shown again in place of this item.
		if (_mode == uiItemDetail.Mode.LootDrop)
		{
			changeMode = true;
		}
		else if (m_LootDropItemStored == FTK_itembase.ID.None)
		{
			changeMode = true;
		}
		else
		{
			CharacterOverworld characterOverworldByFID = FTKHub.Instance.GetCharacterOverworldByFID(EncounterSessionMC.Instance.m_VoteQueue[0]);
			Show(m_LootDropItemStored, null, characterOverworldByFID, uiItemDetail.Mode.LootDrop, null, false, m_LootDropAmountStored, null, false);
		}
		if (changeMode)
		{
			m_LootDropItemStored = FTK_itembase.ID.None;
			m_LootDropAmountStored = 0;
			m_EquippedItem.Hide();
			// When no blur is active the display closes at once. An empty state name gets no
			// event.
			if (m_FSM.ActiveStateName == "Idle")
			{
				Close2();
			}
			else if (m_FSM.ActiveStateName != string.Empty)
			{
				m_FSM.SendEvent("BlurOut");
			}
		}
	}

	public void Close2()
	{
		if ((bool)m_OffscreenCamera)
		{
			// The texture is detached before the stream stops, so the RawImage no longer shows the
			// stream's output.
			m_ItemDisplay.texture = null;
			m_OffscreenCamera.StopStream();
		}
		base.gameObject.SetActive(false);
		if (FTKUI.Instance.m_BattleStanceButtons.m_Initialized)
		{
			// Undoes the Hide done in Show.
			FTKUI.Instance.m_BattleStanceButtons.Unhide();
		}
	}

	/// <summary>
	/// Stops only the live render and leaves the display active.
	/// </summary>
	public void CloseStream()
	{
		if ((bool)m_OffscreenCamera)
		{
			m_ItemDisplay.texture = null;
			m_OffscreenCamera.StopStream();
		}
	}

	private IEnumerator BlurIn()
	{
		OverworldCamera.Instance.m_Blur.enabled = true;
		float stopTime = Time.time + m_BlurInTime;
		while (Time.time < stopTime)
		{
			// t runs from 0 to 1. With m_BlurInTime 0.1 and 0.05 s left, t is 0.5, so from a start
			// of 0 the blur is 0.75 (half of m_BlurSize 1.5) and the alpha goes from 1 to 0.5.
			float num = Mathf.Clamp01(1f - (stopTime - Time.time) / m_BlurInTime);
			OverworldCamera.Instance.m_Blur.blurSize = (m_LastBlurValue = Mathf.Lerp(m_StartBlurValue, m_BlurSize, num));
			float num2 = (m_LastAlphaValue = Mathf.Lerp(m_StartAlphaValue, 0f, num));
			uiCanvasGroupHideDuringSlot.SetAlpha(num2);
			yield return null;
		}
		// The loop can end before t reaches 1, so the final values are set exactly here.
		OverworldCamera.Instance.m_Blur.blurSize = (m_LastBlurValue = m_BlurSize);
		uiCanvasGroupHideDuringSlot.SetAlpha(0f);
		m_FSM.SendEvent("BlurInDone");
	}

	private IEnumerator BlurOut()
	{
		// The blur is not enabled here; it is only switched off at the end.
		float stopTime = Time.time + m_BlurOutTime;
		while (Time.time < stopTime)
		{
			float num = Mathf.Clamp01(1f - (stopTime - Time.time) / m_BlurOutTime);
			OverworldCamera.Instance.m_Blur.blurSize = (m_LastBlurValue = Mathf.Lerp(m_StartBlurValue, 0f, num));
			float num2 = (m_LastAlphaValue = Mathf.Lerp(m_StartAlphaValue, 1f, num));
			uiCanvasGroupHideDuringSlot.SetAlpha(num2);
			yield return null;
		}
		OverworldCamera.Instance.m_Blur.blurSize = (m_LastBlurValue = 0f);
		OverworldCamera.Instance.m_Blur.enabled = false;
		uiCanvasGroupHideDuringSlot.SetAlpha(1f);
		m_FSM.SendEvent("BlurOutDone");
	}

	public void StartBlurIn()
	{
		// Stops the opposite tween so that both cannot write the blur at once. Starting from the
		// last written values lets a reversed tween continue from where the other one stopped.
		if (m_BlurOutCoroutine != null)
		{
			StopCoroutine(m_BlurOutCoroutine);
			m_BlurOutCoroutine = null;
		}
		m_StartBlurValue = m_LastBlurValue;
		m_StartAlphaValue = m_LastAlphaValue;
		m_BlurInCoroutine = StartCoroutine(BlurIn());
	}

	public void StartBlurOut()
	{
		if (m_BlurInCoroutine != null)
		{
			StopCoroutine(m_BlurInCoroutine);
			m_BlurInCoroutine = null;
		}
		m_StartBlurValue = m_LastBlurValue;
		m_StartAlphaValue = m_LastAlphaValue;
		m_BlurOutCoroutine = StartCoroutine(BlurOut());
	}

	public void CheckShowEquip(CharacterOverworld _cow)
	{
		FTK_itembase.ID _item;
		// Refreshes the comparison for the item already shown, always in Shop mode.
		if (m_EquippedItem.DoShowEquip(_cow, m_CurrentItem, out _item))
		{
			uiItemDetail.Mode mode = uiItemDetail.Mode.Shop;
			m_EquippedItem.Show(_cow, _item, mode);
		}
		else
		{
			m_EquippedItem.Hide();
		}
	}

	public FTK_itembase.ID GetCurrentItemID()
	{
		return m_CurrentItem;
	}
}
