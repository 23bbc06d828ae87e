/*
 * Keeps a character's screen-space portrait and nameplate over its overworld position, moving it
 * every LateUpdate by projecting a point above the character through the overworld camera. When
 * the character shares a scaled-down hex with other players, the portrait hides and joins the
 * shared portrait group, leaving it again when that stops. It disables itself once the character
 * reference is gone.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiCharactPortraitOW : MonoBehaviour
{
	public CharacterOverworld m_CharacterOW;
	public Text m_CharacterName;
	public GameObject m_NamePlate;
	public RawImage m_CharacterPortrait;
	public Button m_EnterPoiButton;
	public float m_Width;
	public float m_MinWidth;
	public float m_MaxWidth;
	public float m_HeightOffset;
	public float m_DepthOffset;

	[System.NonSerialized]
	public RectTransform m_CanvasRectTransform;
	[System.NonSerialized]
	public RectTransform m_RectTransform;

	void OnEnable()
	{
		m_NamePlate.SetActive(false);

		// The root canvas rect converts viewport coordinates into local positions.
		m_CanvasRectTransform = transform.root.GetComponent<RectTransform>();
		m_RectTransform = GetComponent<RectTransform>();
	}

	void Start()
	{
		ShowEnterPoiToggle(false);
	}

	public void AssignImage(Texture _tex, string _name)
	{
		m_CharacterPortrait.texture = _tex;
		m_CharacterName.text = _name;
	}

	void LateUpdate()
	{
		if (m_CharacterOW)
		{
			m_RectTransform.sizeDelta = FTKUI.Instance.m_COWPortraitSize;

			if (m_CharacterOW.m_HexLand != null
			    && m_CharacterOW.m_HexLand.IsScaleDownGroundPlayer()
			    && m_CharacterOW.m_HexLand.m_PlayersInHex.Count > 1)
			{
				m_NamePlate.SetActive(false);
				m_CharacterPortrait.gameObject.SetActive(false);

				if (!uiPortraitGroup.Instance.IsContain(this))
				{
					uiPortraitGroup.Instance.Add(this);
				}
			}
			else
			{
				if (uiPortraitGroup.Instance.IsContain(this))
				{
					uiPortraitGroup.Instance.Remove(this);
				}
				m_CharacterPortrait.gameObject.SetActive(true);

				Vector3 worldPos = m_CharacterOW.transform.position + new Vector3(0f, m_HeightOffset, m_DepthOffset);
				Vector3 viewportPoint = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint(worldPos);
				Vector3 position;

				// Viewport 0..1 maps onto a centre-origin canvas: width 1920 and x 0.75 give 1440
				// − 960 = 480.
				position.x = m_CanvasRectTransform.rect.width * viewportPoint.x - m_CanvasRectTransform.rect.width / 2f;
				position.y = m_CanvasRectTransform.rect.height * viewportPoint.y - m_CanvasRectTransform.rect.height / 2f;
				position.z = 0f;

				m_RectTransform.localPosition = position;

				bool bShowNameplate = true;
				m_NamePlate.SetActive(bShowNameplate);
			}
		}
		else
		{
			enabled = false;
		}
	}

	public void ShowEnterPoiToggle(bool _toggle)
	{
	}
}
