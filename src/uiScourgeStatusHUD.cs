/*
 * Lists active scourges on the HUD and raises an alert when one awakens. UpdateScourgeStatus keeps
 * at most one entry per haunt, stores it on the haunt itself, clones it from a hidden template and
 * parents it under this object. AlertScourge sends a localized title and effect text to the alert
 * queue.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiScourgeStatusHUD : MonoBehaviour
{
	public uiScourgeStatusEntry m_ScourgeEntryMaster;
	
	private void Awake()
	{
		m_ScourgeEntryMaster.gameObject.SetActive(false);
	}

    public void UpdateScourgeStatus(MiniHexHaunt _mhh)
    {
        if (_mhh.m_HauntActive)
        {
            // An existing entry is destroyed and logged before a new one replaces it.
            if (_mhh.m_ThisScourgeEntry != null)
            {
                Destroy(_mhh.m_ThisScourgeEntry.gameObject);
                Debug.Log("UpdateScourgeStatus Error");
            }

            _mhh.m_ThisScourgeEntry = Instantiate(m_ScourgeEntryMaster, Vector3.one, Quaternion.identity) as uiScourgeStatusEntry;

			// Builds the effect text key from the haunt's ID string, so ID X gives "STR_XEffect".
			// The key is passed here as is, whereas AlertScourge localizes it.
			string _textExplodeInfo = "STR_" + _mhh.GetIDString() + "Effect";
            _mhh.m_ThisScourgeEntry.SetScourgeEntry(
                _mhh.GetHauntDBEntry().m_ScourgeIcon,
                FTKHub.Localized<Google2u.TextEnemy>("STR_" + _mhh.GetHauntDBEntry().m_Scourge.ToString()),
				_textExplodeInfo,
                _mhh);

            _mhh.m_ThisScourgeEntry.transform.SetParent(transform, false);
            _mhh.m_ThisScourgeEntry.gameObject.SetActive(true);
        }
        else
        {
            // Haunts that are not active have their entry destroyed.
            if (_mhh.m_ThisScourgeEntry != null)
            {
                Destroy(_mhh.m_ThisScourgeEntry.gameObject);
            }
        }
    }

    public void AlertScourge (MiniHexHaunt _mhh)
    {
		string _a = FTKHub.Localized<Google2u.TextMisc>("STR_ScourgeHasAwoken");
		// The localized name of the scourge fills the format placeholder in the localized title.
		_a = string.Format(_a, FTKHub.Localized<Google2u.TextEnemy>("STR_" + _mhh.GetHauntDBEntry ().m_Scourge));
		
		string _b = FTKHub.Localized<Google2u.TextInfo>("STR_" + _mhh.GetIDString() + "Effect");

        FTKUI.Instance.DisplayMessageAlert(new string[] { _a, _b});
    }

}
