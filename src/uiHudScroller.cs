/*
 * Lays out the player HUD panels in a horizontal row and marks whose turn it is. Init registers
 * each HUD with a slot number. UpdateHudPresetPositions turns the player count and HUD width into
 * x positions for up to five slots. Init2, run from Update while the game is running, moves every
 * HUD to its slot's position. Set passes an index to SetOnlineMode, which starts the my-turn
 * animation on that HUD and resets the others, while the Scroll coroutine slides HUDs by one slot
 * and wraps their slot numbers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class uiHudScroller : MonoBehaviour
{
	public float m_ScrollTime = 0.1f;

	public AnimationCurve m_ScrollCurve;

	public float m_HudSpacing;

	public float m_16_10_Spacing_Scale = 1f;

	private static uiHudScroller guiHudScroller;

	private Dictionary<uiPlayerMainHud, int> m_TargetIndex = new Dictionary<uiPlayerMainHud, int>();

	private List<uiPlayerMainHud> m_Huds = new List<uiPlayerMainHud>();

	/// <summary>
	/// Slot x positions; slots 0 and 4 are filled only for three players and serve as off-row start
	/// points for Scroll.
	/// </summary>
	private float[] m_Positions = new float[5];

	private int m_Index = -1;

	private float m_HudWidth;

	[System.NonSerialized]
	public int m_UpdateHudSpacing;

	public static uiHudScroller Instance
	{
		get
		{
			if (guiHudScroller == null)
			{
				guiHudScroller = Object.FindObjectOfType<uiHudScroller>();
			}
			return guiHudScroller;
		}
	}

	private void Awake()
	{
		guiHudScroller = Object.FindObjectOfType<uiHudScroller>();
	}

	private int PlayerIndexToTargetIndex(int _index)
	{
		int num = 0;
		// Player turn index 0 maps to slot 1, index 1 to slot 2, and so on.
		return num + _index + 1;
	}

	public void Init(uiPlayerMainHud _playerHud)
	{
		int num = 0;
		CharacterOverworld cow = _playerHud.m_Cow;
		// Single player uses PlayerIndexToTargetIndex; in multiplayer, turns 0 and 1 go to slots 1
		// and 2 and every other turn index goes to slot 3.
		if (GameLogic.Instance.IsSinglePlayer())
		{
			num = PlayerIndexToTargetIndex(cow.m_FTKPlayerID.TurnIndex);
			m_Index = 0;
		}
		else if (cow.m_FTKPlayerID.TurnIndex == 0)
		{
			num = 1;
			m_Index = cow.m_FTKPlayerID.TurnIndex;
		}
		else if (cow.m_FTKPlayerID.TurnIndex == 1)
		{
			num = 2;
			m_Index = cow.m_FTKPlayerID.TurnIndex;
		}
		else
		{
			num = 3;
			m_Index = cow.m_FTKPlayerID.TurnIndex;
		}
		m_TargetIndex[_playerHud] = num;
		m_Huds.Add(_playerHud);
		RectTransform component = _playerHud.GetComponent<RectTransform>();
		// The width comes from whichever HUD was registered last, and UpdateHudPresetPositions
		// uses it for all slots.
		m_HudWidth = component.rect.width;
		Vector3 localPosition = component.localPosition;
		localPosition.y = 0f - component.anchoredPosition.y;
		// Uses the slot position as it stands now; Init2 later snaps the HUD again once positions
		// have been computed.
		localPosition.x = m_Positions[num];
		component.localPosition = localPosition;
	}

	public void UpdateHudPresetPositions()
	{
		float num = m_HudSpacing;
		float num2 = 1f;
		if (OverworldCamera.Instance.Is1610())
		{
			num2 = m_16_10_Spacing_Scale;
		}
		if (FTKHub.Instance.m_CharacterOverworlds.Count == 3)
		{
			m_Positions[2] = 0f;
			// Example: a width of 200 with scale 1 places slots 0 to 4 at -400, -200, 0, 200 and
			// 400.
			m_Positions[1] = m_Positions[2] - m_HudWidth * num2;
			m_Positions[3] = m_Positions[2] + m_HudWidth * num2;
			m_Positions[0] = m_Positions[1] - m_HudWidth * num2;
			m_Positions[4] = m_Positions[3] + m_HudWidth * num2;
		}
		else if (FTKHub.Instance.m_CharacterOverworlds.Count == 2)
		{
			// Two HUDs sit symmetrically 0.66 widths either side of centre, at -132 and 132 for a
			// width of 200.
			m_Positions[1] = (0f - m_HudWidth) * num2 * 0.66f;
			m_Positions[2] = m_HudWidth * num2 * 0.66f;
		}
		else
		{
			m_Positions[1] = 0f;
		}
	}

	public void Init2()
	{
		UpdateHudPresetPositions();
		// Every HUD must have been registered through Init, because m_TargetIndex is read without
		// a key check.
		for (int i = 0; i < FTKHub.Instance.m_CharacterOverworlds.Count; i++)
		{
			uiPlayerMainHud m_UIPlayMainHud = FTKHub.Instance.m_CharacterOverworlds[i].m_UIPlayMainHud;
			RectTransform component = m_UIPlayMainHud.transform.GetComponent<RectTransform>();
			Vector3 localPosition = component.localPosition;
			int num = m_TargetIndex[m_UIPlayMainHud];
			localPosition.x = m_Positions[num];
			component.localPosition = localPosition;
		}
	}

	public void Set(int _index)
	{
		SetOnlineMode(_index);
	}

	private void SetOfflineMode(int _index)
	{
		if (_index == -1)
		{
			Debug.LogError("uiHudScroller SetOfflineMode Error");
		}
		else if (_index == m_Index)
		{
			m_Huds[_index].StartHudMyTurn(m_ScrollTime);
			for (int i = 0; i < 3; i++)
			{
				if (_index != i)
				{
					m_Huds[i].StartHudReset(m_ScrollTime, false);
				}
			}
		}
		else if (_index - m_Index == 1 || _index + 3 - m_Index == 1)
		{
			if (FTKUI.Instance.m_PlayerInventory.m_InventoryOwner != m_Huds[_index].m_Cow && FTKUI.Instance.m_PlayerInventory.m_IsShowing)
			{
				FTKUI.Instance.m_PlayerInventory.OnClose();
			}
			StartCoroutine(Scroll(1, _index));
			m_Huds[_index].StartHudMyTurn(m_ScrollTime);
			m_Huds[m_Index].StartHudReset(m_ScrollTime, false);
		}
		else
		{
			StartCoroutine(Scroll(-1, _index));
			m_Huds[_index].StartHudMyTurn(m_ScrollTime);
			m_Huds[m_Index].StartHudReset(m_ScrollTime, false);
		}
		m_Index = _index;
	}

	private void SetOnlineMode(int _index)
	{
		if (_index == -1)
		{
			for (int i = 0; i < m_Huds.Count; i++)
			{
				// An index of -1 means no HUD has the turn, so all of them are reset.
				m_Huds[i].StartHudReset(m_ScrollTime, false);
			}
		}
		else
		{
			// _index is a position in m_Huds, which follows the order Init was called in, not
			// necessarily the turn order.
			m_Huds[_index].StartHudMyTurn(m_ScrollTime);
			for (int j = 0; j < m_Huds.Count; j++)
			{
				if (j != _index)
				{
					m_Huds[j].StartHudReset(m_ScrollTime, false);
				}
			}
		}
	}

	private IEnumerator Scroll(int _dir, int _newCenter)
	{
		Transform newT = null;
		int nStartIndex = 0;
		int nEndIndex = 0;
		uiPlayerMainHud oldHud = null;
		if (_dir > 0)
		{
			// Moving right clones the HUD at (_newCenter + 1) % 3 and slides the clone from slot 0
			// into slot 1.
			oldHud = m_Huds[(_newCenter + 1) % 3];
			newT = Object.Instantiate(oldHud.transform);
			nStartIndex = 0;
			nEndIndex = 1;
		}
		else if (_dir < 0)
		{
			oldHud = m_Huds[(_newCenter - 1 + 3) % 3];
			newT = Object.Instantiate(oldHud.transform);
			nStartIndex = 4;
			nEndIndex = 3;
		}
		newT.GetComponentInChildren<uiPlayerMainHud>();
		newT.SetParent(m_Huds[0].transform.parent, false);
		newT.localPosition = m_Huds[0].transform.localPosition;
		float stopTime = Time.time + m_ScrollTime;
		while (Time.time < stopTime)
		{
			// Fraction of the scroll that has elapsed, for example 0.6 with 0.04 s left of a 0.1 s
			// scroll, then reshaped by m_ScrollCurve.
			float _alpha = 1f - (stopTime - Time.time) / m_ScrollTime;
			float _al = m_ScrollCurve.Evaluate(_alpha);
			foreach (uiPlayerMainHud target in m_TargetIndex.Keys)
			{
				int num2 = m_TargetIndex[target];
				int num3 = 0;
				if (_dir > 0)
				{
					num3 = num2 + 1;
				}
				else
				{
					num3 = num2 - 1;
				}
				Vector3 localPosition2 = target.transform.GetComponent<RectTransform>().localPosition;
				localPosition2.x = Mathf.Lerp(m_Positions[num2], m_Positions[num3], _al);
				target.transform.GetComponent<RectTransform>().localPosition = localPosition2;
			}
			Vector3 localPosition = newT.localPosition;
			localPosition.x = Mathf.Lerp(m_Positions[nStartIndex], m_Positions[nEndIndex], _al);
			newT.localPosition = localPosition;
			yield return null;
		}
		uiPlayerMainHud[] array = new uiPlayerMainHud[m_TargetIndex.Keys.Count];
		m_TargetIndex.Keys.CopyTo(array, 0);
		uiPlayerMainHud[] array2 = array;
		foreach (uiPlayerMainHud key in array2)
		{
			int num4 = m_TargetIndex[key] + 1;
			if (_dir < 0)
			{
				num4 = m_TargetIndex[key] - 1;
			}
			// Wraps slot numbers back into 1 to 3: a HUD moving right from slot 3 becomes slot 1,
			// and one moving left from slot 1 becomes slot 3.
			if (num4 == 4)
			{
				m_TargetIndex[key] = 1;
			}
			else if (num4 == 0)
			{
				m_TargetIndex[key] = 3;
			}
			else
			{
				m_TargetIndex[key] = num4;
			}
		}
		// The wrapped HUD takes the clone's final position before the clone is destroyed, so the
		// swap does not show on screen.
		oldHud.transform.localPosition = newT.localPosition;
		Object.Destroy(newT.gameObject);
	}

	private void Update()
	{
		if (!uiStartGame.Instance.m_GameStarted)
		{
			return;
		}
		// Setting m_UpdateHudSpacing to 1 skips the relayout for one frame; otherwise Init2 runs
		// every frame once the game has started.
		if (m_UpdateHudSpacing == 1)
		{
			m_UpdateHudSpacing++;
			return;
		}
		Init2();
		m_UpdateHudSpacing = 0;
	}
}
