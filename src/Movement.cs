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

		public HexLandRenderer Get(HexLand _hexLand)
		{
			HexLandRenderer renderer = m_Retired.Count > 0 ? m_Retired.Pop() : Instantiate(_hexLand.m_ActiveMesh);
			renderer.transform.SetParent(_hexLand.transform, false);
			return renderer;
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

	// The path to the hovered hex while the movement graph tracks.
	public void TrackHex(HexLand _hexLand)
	{
		DrawPath(_hexLand, FTKHex.ActiveMode.Trying);
	}

	// A click: a path within the action points goes to the graph's "Move Path" list and the graph
	// walks it (CharacterOverworld.MoveTo for each hex, each answered by "MoveComplete").
	public void ClickHex(HexLand _hexLand)
	{
		if (!DrawPath(_hexLand, FTKHex.ActiveMode.Commited))
		{
			return;
		}
		if (m_LastDrawPathMode != FTKHex.ActiveMode.Commited)
		{
			AudioManager.Instance.PlayInvalidActionSound();
			return;
		}
		PlayMakerArrayListProxy pmPath = FTKUtil.GetPlaymakerListByName(m_MovementFSM.gameObject, "Move Path");
		pmPath._arrayList.Clear();
		pmPath._arrayList.AddRange(m_HexList);
		m_MovementFSM.SendEvent("Move");
	}

	// The path from the current hero's hex: steps within the action points in m_HexList, the rest
	// in m_HexListPartial. False when the graph is not tracking.
	bool DrawPath(HexLand _hexLand, FTKHex.ActiveMode _mode)
	{
		if (m_MovementFSM.ActiveStateName != "Tracking" || m_Mode != TrackingMode.Normal)
		{
			return false;
		}
		ClearAllPaths();
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
		m_ActionPoints = cow.m_CharacterStats.m_ActionPoints;
		HexLand.PathFindingStartState startState = cow.IsInAir() ? HexLand.PathFindingStartState.InAirShip
			: cow.IsInBoat() ? HexLand.PathFindingStartState.OnBoat : HexLand.PathFindingStartState.OnLand;
		List<HexLand> path = null;
		if (HexLand.FindPath(cow.m_HexLand, _hexLand, startState, ref path))
		{
			// path[0] is the hero's own hex.
			for (int i = 1; i < path.Count; i++)
			{
				bool inRange = i <= m_ActionPoints;
				(inRange ? m_HexList : m_HexListPartial).Add(path[i]);
				ShowStep(path[i], i, inRange ? _mode : FTKHex.ActiveMode.OutOfRange, path[i] == _hexLand);
			}
			m_LastDrawPathMode = m_HexList.Count > 0 && m_HexListPartial.Count == 0 ? _mode : FTKHex.ActiveMode.OutOfRange;
		}
		return true;
	}

	void ShowStep(HexLand _hexLand, int _step, FTKHex.ActiveMode _mode, bool _isTarget)
	{
		FTKHex hex = FTKHex.Instance;
		int number = Mathf.Min(_step, hex.m_NumberTexture.Length) - 1;
		_hexLand.m_NumberMesh = m_NumberHexBuffer.Get(_hexLand);
		if (_hexLand.IsWater())
		{
			_hexLand.m_NumberMesh.Initialize(hex.m_HexOverlayHLSea, FTKHex.gNumberMaterialSea[(int)_mode][number], hex.m_ActiveColors[(int)_mode]);
		}
		else
		{
			_hexLand.m_NumberMesh.Initialize(hex.m_HexOverlayHL, FTKHex.gNumberMaterial[(int)_mode][number], hex.m_ActiveColors[(int)_mode]);
		}
		_hexLand.m_NumberMesh.Show(false);
		if (_isTarget)
		{
			_hexLand.Flash();
		}
		else
		{
			_hexLand.HighLight();
		}
		MiniHexInfo poi = _hexLand.GetPOI();
		if (poi != null)
		{
			poi.SetSelectPathVisual(true);
		}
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
