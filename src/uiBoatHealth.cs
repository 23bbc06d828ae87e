/*
 * Show reads the current encounter's boat and its database maximum, then sets the text and the
 * slider; Hide only deactivates the panel.
 */
using UnityEngine;
using UnityEngine.UI;

// The health of the boat that the party fights from, shown during a sea fight.
public class uiBoatHealth : MonoBehaviour, OnOffManager.ISingleton
{
	public Text m_HealthText;
	public Slider m_HealthBar;

	private static uiBoatHealth gInstance;

	public static uiBoatHealth Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<uiBoatHealth>();
			}
			return gInstance;
		}
	}

	public void InitializeSingleton()
	{
		gInstance = this;
	}

	public void Show()
	{
		MiniHexBoat boat = EncounterSession.Instance.m_Boat;
		int max = boat.GetDBEntry().m_BoatHealth;
		gameObject.SetActive(true);
		// The text clamps negative health to 0, so -3 of 20 reads 0/20, and the Slider clamps its
		// own value to its range.
		m_HealthText.text = Mathf.Max(0, boat.m_Health) + "/" + max;
		m_HealthBar.maxValue = max;
		m_HealthBar.value = boat.m_Health;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
