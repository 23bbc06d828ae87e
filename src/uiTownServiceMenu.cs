/*
 * Lists the current hex's services as buttons cloned from a template that sits under the list
 * root, each showing its price for m_CurrentCow. Refresh rebuilds the list from scratch. A click
 * runs the matching TownManager call, then rebuilds the list so prices and affordability are
 * current, and takes the input focus back.
 */
using UnityEngine;
using UnityEngine.UI;

// The services of a town or port, each with its price for the hero.
public class uiTownServiceMenu : GeneralMenuBase
{
	private static uiTownServiceMenu gInstance;

	public uiFTKButton m_ServicePrefab;

	public static uiTownServiceMenu Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<uiTownServiceMenu>();
			}
			return gInstance;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		gInstance = this;
	}

	// Reclaiming a boat is offered elsewhere, so it has no entry here.
	public override void Refresh()
	{
		foreach (Transform t in m_ListRoot)
		{
			// The template lives under the list root and must survive the rebuild.
			if (t != m_ServicePrefab.transform)
			{
				// Destroy waits for the end of the frame, so hiding the button first takes it off
				// screen at once.
				t.gameObject.SetActive(false);
				Destroy(t.gameObject);
			}
		}
		foreach (MiniHexServiceType service in m_Hex.GetServices())
		{
			if (service == MiniHexServiceType.BoatReclaim || !m_Hex.ServiceAvailable(service))
			{
				continue;
			}
			int cost = m_Hex.GetServiceCost(service, m_CurrentCow, true);
			uiFTKButton entry = Instantiate(m_ServicePrefab);
			entry.transform.SetParent(m_ListRoot, false);
			entry.gameObject.SetActive(true);
			entry.GetComponentInChildren<Text>().text = service + "   " + cost;
			// Clickable only when not peeking and only when the hero can pay.
			entry.m_UnitySelectable.interactable = !uiLocationMenuDisplay.Instance.m_IsPeep && m_CurrentCow.m_CharacterStats.CanAfford(cost);
			// The foreach variable is fresh on each pass, so each button keeps its own service.
			entry.AssignButtonClickAction(() => UseService(service));
		}
	}

	private void UseService(MiniHexServiceType _service)
	{
		TownManager town = GameLogic.Instance.m_TownManager;
		switch (_service)
		{
			case MiniHexServiceType.Inn:
				town.StayAtInn(m_CurrentCow, m_Hex);
				break;
			case MiniHexServiceType.Healer:
				town.VisitHealer(m_CurrentCow, m_Hex);
				break;
			case MiniHexServiceType.Priest:
				town.VisitPriest(m_CurrentCow, m_Hex);
				break;
			case MiniHexServiceType.Meditation:
				town.Meditation(m_CurrentCow, m_Hex);
				break;
			case MiniHexServiceType.BoatRepair:
				town.OnRepairBoat(m_CurrentCow, m_Hex);
				break;
		}
		Refresh();
		FTKInput.Instance.SetFocus(this);
	}
}
