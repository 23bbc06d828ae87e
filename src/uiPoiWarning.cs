/*
 * Draws warning icons over overworld hexes: one enemy icon, plus hazard and sneak icons taken from
 * pools and cloned from their template images as needed. Each hazard or sneak update takes an icon
 * from the free pool, shows it at the hex's canvas position and records it as used. UpdateAllOff
 * hides every icon and returns the used ones to the free pools, so it must run before a new round
 * of updates can reuse them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class uiPoiWarning : MonoBehaviour
{
	public Image m_Enemy;
	public Image m_Enter;
	public Image m_Hazard;
	public Image m_Sneak;
	
	private RectTransform	m_ThisRect;
	private Vector3 		m_TrackPos;
	
	/// <summary>
	/// Free pools, which start out holding only the template images.
	/// </summary>
	private List<Image> m_HazardArray = new List<Image>();
	private List<Image> m_SneakArray = new List<Image>();
    // Extra arrays or temporary storage variable so that hazard and sneak arrows can be updated on the frame required.
    // Otherwise they would update one frame later then the main icon.
    private List<Image> m_UsedHazardArray = new List<Image>();
    private List<Image> m_UsedSneakArray = new List<Image>();

	public float m_HeightOffset;

	void Awake ()
	{
		m_ThisRect 	= GetComponent<RectTransform> ();

		m_HazardArray.Add(m_Hazard);
		m_SneakArray.Add(m_Sneak);

		m_Enemy.gameObject.SetActive (false);
		m_Enter.gameObject.SetActive (false);
		m_Hazard.gameObject.SetActive (false);
	}

	public void SetEnable (bool _en)
	{
		enabled = _en;
		
		if (_en == false)
		{
			UpdateAllOff();
		}
	}

	/// <summary>
	/// Uses the same viewport-to-canvas-centre mapping as the name tag, raised by m_HeightOffset in
	/// world space.
	/// </summary>
	private Vector3 GetScreenPos (HexLand _hl)
	{
		Vector3 _ss 	= FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint (_hl.transform.position + new Vector3 (0f, m_HeightOffset, 0f));
		Vector3 _ssAdj;

		_ssAdj.x 		= FTKUI.Instance.m_MainCanvas.rect.width * _ss.x - FTKUI.Instance.m_MainCanvas.rect.width / 2;
		_ssAdj.y 		= FTKUI.Instance.m_MainCanvas.rect.height * _ss.y - FTKUI.Instance.m_MainCanvas.rect.height / 2;
		_ssAdj.z 		= 0f;

		return _ssAdj;
	}

	public void UpdateIsEnemyHex (HexLand _hl)
	{
		m_Enemy.gameObject.SetActive (true);
		
		m_Enemy.rectTransform.localPosition			= GetScreenPos (_hl);

		m_Enter.gameObject.SetActive (false);
	}

	public void UpdateIsEnemyHexSneak(HexLand _hl)
	{
		Image _i;

		if (m_SneakArray.Count == 0)
		{
			// Clones the template when the pool is empty. The clone is parented to this object,
			// kept hidden, and added to the pool at once.
			_i = Instantiate(m_Sneak, m_ThisRect.position, Quaternion.identity) as Image;
			m_SneakArray.Add(_i);

			_i.rectTransform.SetParent(this.transform, true);
			_i.rectTransform.localScale = m_Hazard.rectTransform.localScale;
			_i.gameObject.SetActive(false);
		}


		// Takes the first free icon; the step above guarantees there is one.
		Image _j			= m_SneakArray[0];
		m_SneakArray.RemoveAt(0);

		_j.gameObject.SetActive(true);
        m_UsedSneakArray.Add(_j);
        _j.rectTransform.localPosition = GetScreenPos(_hl);
	}

	public void UpdateIsEnterHex (HexLand _hl)
	{

	}

	public void UpdateIsHazardHex (HexLand _hl)
	{
        Image _i;

		if (m_HazardArray.Count == 0)
		{
			_i				= Instantiate (m_Hazard, m_ThisRect.position, Quaternion.identity) as Image;
			m_HazardArray.Add (_i);
            
            _i.rectTransform.SetParent(this.transform, true);
			_i.rectTransform.localScale = m_Hazard.rectTransform.localScale;
			_i.gameObject.SetActive (false);
		}

		Image _j			= m_HazardArray[0];
		m_HazardArray.RemoveAt (0);
        
		_j.gameObject.SetActive (true);
        m_UsedHazardArray.Add(_j);
        _j.rectTransform.localPosition		= GetScreenPos (_hl);
	}

    public void UpdateAllOff ()
	{
		m_Enemy.gameObject.SetActive (false);
		m_Enter.gameObject.SetActive (false);

		// Returns used icons to the free pool before hiding them, so the pool then holds every
		// icon created so far.
		m_HazardArray.AddRange (m_UsedHazardArray);

		foreach (Image _i in m_HazardArray)
		{
			_i.gameObject.SetActive (false);
		}
        m_UsedHazardArray.Clear ();

		m_SneakArray.AddRange (m_UsedSneakArray);

		foreach (Image _i in m_SneakArray)
		{
			_i.gameObject.SetActive (false);
		}
        m_UsedSneakArray.Clear ();
	}
}
