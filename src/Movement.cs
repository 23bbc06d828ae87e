using System.Collections.Generic;
using UnityEngine;

// The overworld movement controller: the movement FSM, the hexes of the drawn path, hex picking for
// items, and spectating other players' turns.
public class Movement : MonoBehaviour
{
	public enum TrackingMode
	{
		Normal,
		PickHex,
		Spectator,
	}

	public enum PickingMode
	{
		None,
		PickHex,
	}

	public interface IPickHexClient
	{
		bool PickHexValidCallback(HexLand _hexLand);
	}

	// Step numbers shown on path hexes; retired ones are hidden until used again.
	public class NumberHexBuffer
	{
		Stack<HexLandRenderer> m_Retired = new Stack<HexLandRenderer>();

		public void Retire(HexLandRenderer _renderer)
		{
			_renderer.gameObject.SetActive(false);
			m_Retired.Push(_renderer);
		}
	}

	private static Movement gInstance;
	public static Movement Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<Movement>();
			}
			return gInstance;
		}
	}

	public PlayMakerFSM m_MovementFSM;
	public HexLandRenderer m_CursorHexRenderer;

	[System.NonSerialized] public NumberHexBuffer m_NumberHexBuffer = new NumberHexBuffer();
	[System.NonSerialized] public TrackingMode m_Mode = TrackingMode.Normal;
	[System.NonSerialized] public PickingMode m_PickingMode = PickingMode.None;
	[System.NonSerialized] public int m_ActionPoints;
	[System.NonSerialized] public List<HexLand> m_HexList = new List<HexLand>();
	[System.NonSerialized] public List<HexLand> m_HexListPartial = new List<HexLand>();
	[System.NonSerialized] public FTKHex.ActiveMode m_LastDrawPathMode = FTKHex.ActiveMode.OutOfRange;

	public void ClearAllPaths()
	{
		foreach (HexLand hex in m_HexList)
		{
			hex.SetIdle();
		}
		foreach (HexLand hex in m_HexListPartial)
		{
			hex.SetIdle();
		}
		m_HexList.Clear();
		m_HexListPartial.Clear();
		m_LastDrawPathMode = FTKHex.ActiveMode.OutOfRange;
	}

	public void ClearHighLight()
	{
		m_CursorHexRenderer.gameObject.SetActive(false);
	}

	public void StopTracking()
	{
		ClearAllPaths();
		ClearHighLight();
		m_Mode = TrackingMode.Normal;
		m_PickingMode = PickingMode.None;
	}

	public void StartSpectator()
	{
		m_Mode = TrackingMode.Spectator;
	}

	public void StopSpectator(bool _clearPaths)
	{
		if (m_Mode == TrackingMode.Spectator)
		{
			m_Mode = TrackingMode.Normal;
		}
		if (_clearPaths)
		{
			ClearAllPaths();
		}
	}
}
