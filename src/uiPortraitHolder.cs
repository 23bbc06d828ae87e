/*
 * Keeps one portrait per hero in its hex. UpdateDisplay grows the pool to the hero count and hides
 * the extras, and LateUpdate moves the holder every frame to the hex's spot on screen.
 */
using System.Collections.Generic;
using UnityEngine;

// The portraits of the heroes inside a place that hides them (a town, a boat ...), kept over its hex.
public class uiPortraitHolder : MonoBehaviour
{
	public uiPortraitAndName m_PortraitPrefab;
	public float m_HeightOffset;

	[System.NonSerialized] public HexLand m_HexLand;

	private List<uiPortraitAndName> m_Portraits = new List<uiPortraitAndName>();

	public void UpdateDisplay()
	{
		List<CharacterOverworld> cows = m_HexLand.m_PlayersInHex;
		// The pool only grows; when heroes leave, their portraits are hidden, not destroyed.
		while (m_Portraits.Count < cows.Count)
		{
			uiPortraitAndName portrait = Instantiate(m_PortraitPrefab);
			portrait.transform.SetParent(transform, false);
			m_Portraits.Add(portrait);
		}
		for (int i = 0; i < m_Portraits.Count; i++)
		{
			if (i < cows.Count)
			{
				m_Portraits[i].Show(cows[i]);
			}
			else
			{
				m_Portraits[i].Hide();
			}
		}
	}

	void LateUpdate()
	{
		Vector3 worldPos = m_HexLand.transform.position + new Vector3(0f, m_HeightOffset, 0f);
		Vector3 viewport = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint(worldPos);
		Rect canvas = FTKUI.Instance.m_MainCanvas.rect;
		// Viewport coordinates run from 0 to 1, and subtracting 0.5 centers them. For example,
		// viewport x 0.75 on a 1920-wide canvas gives local x 480.
		transform.localPosition = new Vector3(canvas.width * (viewport.x - 0.5f), canvas.height * (viewport.y - 0.5f), 0f);
	}
}
