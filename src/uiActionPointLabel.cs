using UnityEngine;
using UnityEngine.UI;

// The action points left to a hero, shown over the hero on the map.
public class uiActionPointLabel : MonoBehaviour, OnOffManager.ISingleton
{
	public Text m_Text;
	public Vector3 m_WorldOffset;

	private CharacterOverworld m_Cow;
	private static uiActionPointLabel gInstance;

	public static uiActionPointLabel Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<uiActionPointLabel>();
			}
			return gInstance;
		}
	}

	public void InitializeSingleton()
	{
		gInstance = this;
	}

	// Without a hero, the label follows whoever has the turn.
	public void Show(CharacterOverworld _cow)
	{
		m_Cow = _cow;
		gameObject.SetActive(true);
		LateUpdate();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	void LateUpdate()
	{
		CharacterOverworld cow = m_Cow ? m_Cow : GameLogic.Instance.GetCurrentCOW();
		if (!cow)
		{
			return;
		}
		m_Text.text = cow.m_CharacterStats.m_ActionPoints.ToString();
		Vector3 viewport = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint(cow.transform.position + m_WorldOffset);
		Rect canvas = FTKUI.Instance.m_MainCanvas.rect;
		transform.localPosition = new Vector3(canvas.width * (viewport.x - 0.5f), canvas.height * (viewport.y - 0.5f), 0f);
	}
}
