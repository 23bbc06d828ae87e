using UnityEngine;

// The lobby's note on inviting friends through Discord; shown only while the Discord client is connected.
public class uiDiscordPopup : MonoBehaviour
{
	public void Init()
	{
		gameObject.SetActive(DiscordController.Instance.m_DiscordConnected);
	}
}
