/*
 * Maps each enemy's turn index to a card. InitializeEnemyHud creates a card for a new index or
 * reuses the stored one, then fills it. SetEnemyHealth and RefreshStatusIcons look the card up by
 * the enemy's FID.TurnIndex, so InitializeEnemyHud must first have run with that same index, or
 * the dictionary lookup throws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Enemy health cards in combat. The scene's instance keeps one card per enemy seat, made by
// FTKHub.CreateEnemyHud; each card shows a name, health and the enemy's suffered proficiencies.
public class uiEnemyHUD : MonoBehaviour
{
	public Text m_Name;
	public Text m_Health;
	public Slider m_HealthBar;
	public List<Image> m_StatusIcons;

	private Dictionary<int, uiEnemyHUD> m_Huds = new Dictionary<int, uiEnemyHUD>();

	public static uiEnemyHUD Instance
	{
		get { return FTKUI.Instance.m_EnemyHud; }
	}

	public void InitializeEnemyHud(EnemyDummy _enemy, int _index)
	{
		uiEnemyHUD hud;
		if (!m_Huds.TryGetValue(_index, out hud))
		{
			hud = FTKHub.Instance.CreateEnemyHud();
			m_Huds[_index] = hud;
		}
		hud.gameObject.SetActive(true);
		hud.m_Name.text = FTKHub.Localized<Google2u.TextEnemy>("STR_" + _enemy.m_EnemyCombat.m_ID);
		SetEnemyHealth(_enemy, _enemy.m_CurrentHealth, _enemy.m_EnemyCombat.GetHealthTotal());
		RefreshStatusIcons(_enemy);
	}

	public void SetEnemyHealth(EnemyDummy _enemy, int _health, int _total)
	{
		uiEnemyHUD hud = m_Huds[_enemy.FID.TurnIndex];
		// The text clamps at 0, but the slider gets the raw value. For example, -3 of 20 shows
		// 0/20, and the Slider clamps the value to its own minimum.
		hud.m_Health.text = Mathf.Max(0, _health) + "/" + _total;
		hud.m_HealthBar.maxValue = _total;
		hud.m_HealthBar.value = _health;
	}

	public void RefreshStatusIcons(EnemyDummy _enemy)
	{
		uiEnemyHUD hud = m_Huds[_enemy.FID.TurnIndex];
		// Icons fill in the order the dictionary yields its records. With 5 icons and 2 records,
		// icons 0 and 1 show and 2 to 4 hide. Records beyond the icon count are not shown.
		List<CharacterDummy.ProficiencyRecord> records = new List<CharacterDummy.ProficiencyRecord>(_enemy.m_SufferingProficiencies.Values);
		for (int i = 0; i < hud.m_StatusIcons.Count; i++)
		{
			hud.m_StatusIcons[i].gameObject.SetActive(i < records.Count);
			if (i < records.Count)
			{
				hud.m_StatusIcons[i].sprite = records[i].m_Proficiency.m_ProficiencyData.m_SlotIcon;
			}
		}
	}

	public void TurnOffEachEnemyHuds()
	{
		foreach (uiEnemyHUD hud in m_Huds.Values)
		{
			hud.gameObject.SetActive(false);
		}
	}
}
