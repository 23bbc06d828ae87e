/*
 * Places a point-of-interest name label over its hex on the main canvas and toggles its icons.
 * Initialize must run first to set m_Hex, because Update reads it every frame. Update shows the
 * siege icon while the hex has an encounter quest, and otherwise shows the new-quest and new-shop
 * icons for towns. LateUpdate moves the label to the hex's canvas position and hides it for
 * unrevealed hexes or while the overlay camera is active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class uiPoiNameTag : MonoBehaviour
{
	public GameObject m_DisplayRoot;
	public Text m_NameDisplay;
    
	private RectTransform m_ThisRect;
	[System.NonSerialized]
	public MiniHexInfo m_Hex;

	public float m_HighlightScale = 1.15f;
	public float m_HighlightTime = 0.1f;

	public float m_HeightOffset;
	public float m_DisplayOffset;
	public float m_DisplayAngle;

	public bool	m_Highlight;

	public Image m_NewQuest;
	public Image m_NewShop;
    public Image m_Siege;


	void Start ()
	{
		m_ThisRect				= GetComponent<RectTransform>();
		m_DisplayRoot.SetActive (false);
		ResetHighlight ();
	}

	void Update ()
	{
		QuestLogicBase _encounter = m_Hex.GetEncounterQuest();
		if (_encounter != null)
		{
			if(m_Siege.gameObject.activeSelf == false )
			{
				m_Siege.gameObject.SetActive(true);
			}
		}
		else 
		{
			if(m_Siege.gameObject.activeSelf == true )
			{
				m_Siege.gameObject.SetActive(false);
			}
		}
		
		if (m_Hex is MiniHexTown)
		{
			MiniHexTown _mht	= m_Hex as MiniHexTown;

			if (_encounter == null)
			{ 
				// Town icons show when the matching counter is above zero and the town is not
				// locked.
				m_NewQuest.gameObject.SetActive (_mht.m_NewQuestCounter > 0 && !_mht.m_Locked);
				m_NewShop.gameObject.SetActive (_mht.m_NewShopCounter > 0 && !_mht.m_Locked);
			}
			else
			{
				m_NewQuest.gameObject.SetActive (false);
				m_NewShop.gameObject.SetActive (false);
			}
		}
	}

	void LateUpdate()
	{
		if (m_Hex != null)
		{
			if (m_Hex.IsRevealed() && FTKHub.Instance.m_OverlayCamera.gameObject.activeSelf == false)
			{ 
				// Viewport coordinates (0..1) are scaled to the canvas size and shifted by half,
				// giving positions relative to the canvas centre. For example, x 0.5 on a
				// 1920-wide canvas becomes 0.
				Vector3 _ss 		= FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint (m_Hex.transform.position + new Vector3 (0f, m_HeightOffset, 0f));
				Vector3 _ssAdj;
			
				_ssAdj.x			= FTKUI.Instance.m_MainCanvas.rect.width * _ss.x - FTKUI.Instance.m_MainCanvas.rect.width / 2;
				_ssAdj.y			= FTKUI.Instance.m_MainCanvas.rect.height * _ss.y - FTKUI.Instance.m_MainCanvas.rect.height / 2;
				_ssAdj.z = 0f;

				m_ThisRect.localPosition = _ssAdj;
				if (m_DisplayRoot.activeSelf == false)
				{
					m_DisplayRoot.SetActive (true);
				}

			}
			else
			{
				if (m_DisplayRoot.activeSelf)
				{
					m_DisplayRoot.SetActive (false);
				}
			}
		}
	}

	public void Initialize (MiniHexInfo _mhi)
	{
		m_Hex = _mhi;

		m_NameDisplay.text = _mhi.GetPOIDisplayValue ();
	}

	public void HightlightNameTag()
	{
		StartCoroutine (HighlightNameTagSequence ());
	}

	/// <summary>
	/// Scales the name from 1 to m_HighlightScale over m_HighlightTime seconds, and the final scale
	/// stays in place. The factor can pass 1 on the last frame, but Vector3.Lerp clamps it. The
	/// sequence stops and resets if m_Highlight is cleared or a modal opens.
	/// </summary>
	IEnumerator HighlightNameTagSequence()
	{
		if (FTKUI.Instance.IsModal == false)
		{
			m_Highlight = true;
			
			float _curTime = 0f;
			
			Vector3 _scaleUp = Vector3.one * m_HighlightScale;
			
			while (_curTime < m_HighlightTime)
			{
				_curTime += Time.deltaTime;
				
				m_NameDisplay.transform.localScale = Vector3.Lerp (Vector3.one, _scaleUp, _curTime / m_HighlightTime);
				
				if (m_Highlight == false || FTKUI.Instance.IsModal == true)
				{
					ResetHighlight ();
					yield break;
				}
				
				yield return null;
			}
		}
	}
	
	public void ResetHighlight ()
	{
		m_Highlight = false;
		
		m_NameDisplay.transform.localScale = Vector3.one;
	}
}
