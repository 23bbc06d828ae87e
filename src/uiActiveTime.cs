/*
 * Keeps one portrait per animation entry in m_Portraits, and each update adds or destroys
 * portraits so the set matches the data it receives. AnimateTimeline is a coroutine: for each step
 * from start to end, it places every portrait at its recorded position times m_PixelsPerTime and
 * waits m_StepTime between steps. It then highlights the foremost portrait of the first fighter
 * and calls Continue on the given ContinueFSM. InitTimeline clears everything and runs a single
 * update, with the first attacker as the whole fight order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The combat timeline: one portrait per fight-order entry, placed by its time to attack. Each update
// steps the portraits through their positions, marks the next attacker, then continues the fight.
public class uiActiveTime : MonoBehaviour, OnOffManager.ISingleton
{
	/// <summary>
	/// Scales the enemy snapshot texture; at 2, a 100 by 100 image gets a 200 by 200 texture.
	/// </summary>
	public int m_OffscreenEnemyPortraitAA = 2;
	public uiActiveTimePortrait m_PortraitPrefab;
	public RectTransform m_TimelineRoot;
	public float m_PixelsPerTime = 100f;
	public float m_StepTime = 0.25f;

	private Dictionary<EncounterSession.AnimEntryID, uiActiveTimePortrait> m_Portraits = new Dictionary<EncounterSession.AnimEntryID, uiActiveTimePortrait>();
	private static uiActiveTime gInstance;

	public static uiActiveTime Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<uiActiveTime>();
			}
			return gInstance;
		}
	}

	public void InitializeSingleton()
	{
		gInstance = this;
	}

	public void InitTimeline(Dictionary<EncounterSession.AnimEntryID, EncounterSession.AnimEntry> _animData, FTKPlayerID _firstAttacker, ContinueFSM _cfsm)
	{
		Hide();
		// Animates steps 0 and 1, with one wait of m_StepTime between them.
		UpdateTimeline(_animData, new FTKPlayerID[] { _firstAttacker }, 0, 1, _cfsm);
	}

	public void UpdateTimeline(Dictionary<EncounterSession.AnimEntryID, EncounterSession.AnimEntry> _animData, FTKPlayerID[] _fightOrder, int _startStep, int _endStep, ContinueFSM _cfsm)
	{
		gameObject.SetActive(true);
		// Iterates over a copy of the keys because removing from a dictionary while enumerating it
		// throws.
		foreach (EncounterSession.AnimEntryID key in new List<EncounterSession.AnimEntryID>(m_Portraits.Keys))
		{
			if (!_animData.ContainsKey(key))
			{
				Destroy(m_Portraits[key].gameObject);
				m_Portraits.Remove(key);
			}
		}
		foreach (EncounterSession.AnimEntryID key in _animData.Keys)
		{
			if (!m_Portraits.ContainsKey(key))
			{
				m_Portraits[key] = CreatePortrait(key.m_PID);
			}
		}
		StartCoroutine(AnimateTimeline(_animData, _fightOrder, _startStep, _endStep, _cfsm));
	}

	private uiActiveTimePortrait CreatePortrait(FTKPlayerID _pid)
	{
		uiActiveTimePortrait portrait = Instantiate(m_PortraitPrefab);
		portrait.transform.SetParent(m_TimelineRoot, false);
		portrait.SetBG(false, _pid);
		EnemyDummy enemy = portrait.m_Dummy as EnemyDummy;
		if (enemy)
		{
			// The cast truncates the width before the multiplication, so a width of 99.6 at 2x
			// gives 198.
			int w = (int)portrait.m_RawImage.rectTransform.rect.width * m_OffscreenEnemyPortraitAA;
			int h = (int)portrait.m_RawImage.rectTransform.rect.height * m_OffscreenEnemyPortraitAA;
			Texture2D tex = new Texture2D(w, h, TextureFormat.ARGB32, true);
			OffscreenCamManager.Instance.GetOSC("Portrait", w, h).Snapshot(enemy.m_EnemyCombat, tex, "PortraitCam", null, CharacterEventListener.DisplayLayer.Encounter);
			portrait.m_RawImage.texture = tex;
		}
		else
		{
			portrait.m_RawImage.texture = portrait.m_Dummy.m_CharacterOverworld.m_UIPlayMainHud.m_Portrait.texture;
		}
		return portrait;
	}

	private IEnumerator AnimateTimeline(Dictionary<EncounterSession.AnimEntryID, EncounterSession.AnimEntry> _animData, FTKPlayerID[] _fightOrder, int _startStep, int _endStep, ContinueFSM _cfsm)
	{
		uiActiveTimePortrait current = null;
		for (int step = _startStep; step <= _endStep; step++)
		{
			float front = float.MaxValue;
			foreach (KeyValuePair<EncounterSession.AnimEntryID, EncounterSession.AnimEntry> entry in _animData)
			{
				// An entry with fewer positions than the step keeps its last one; for example,
				// step 3 on a two-position list reads index 1.
				float pos = entry.Value.m_Pos[Mathf.Min(step, entry.Value.m_Pos.Count - 1)];
				uiActiveTimePortrait portrait = m_Portraits[entry.Key];
				portrait.transform.localPosition = new Vector3(pos * m_PixelsPerTime, 0f, 0f);
				portrait.SetStunned(entry.Value.m_Stunned);
				portrait.SetCurrent(false);
				// Among several entries of the first fighter, the smallest position wins; current
				// carries over between steps, so the highlight comes from the last step that had a
				// match.
				if (entry.Key.m_PID == _fightOrder[0] && pos < front)
				{
					front = pos;
					current = portrait;
				}
			}
			// There is no wait after the final step, so Continue follows straight away.
			if (step < _endStep)
			{
				yield return new WaitForSeconds(m_StepTime);
			}
		}
		if (current)
		{
			current.SetCurrent(true);
		}
		_cfsm.Continue();
	}

	public void Hide()
	{
		foreach (uiActiveTimePortrait portrait in m_Portraits.Values)
		{
			Destroy(portrait.gameObject);
		}
		m_Portraits.Clear();
		// Deactivating the object also stops any running AnimateTimeline coroutine, so its
		// Continue call never happens.
		gameObject.SetActive(false);
	}
}
