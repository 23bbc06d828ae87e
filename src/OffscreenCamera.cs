/*
 * Points a disabled camera at a single object and renders it into a RenderTexture. SetTarget
 * replaces the current target, destroying the previous one only if it was an instance created
 * here, and aims the camera through a named mount when the target has one. A stream leaves the
 * camera enabled until StopStream. Render draws one frame and then clears the target.
 */
using System;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

// Renders one object into a texture for the UI: a stream while it is shown, or a single snapshot.
public class OffscreenCamera : MonoBehaviour
{
	[NonSerialized]
	public GameObject m_TargetObject;

	private Camera m_Camera;
	private int m_Width;
	private int m_Height;
	private bool m_OwnsTarget;

	private void Awake()
	{
		m_Camera = GetComponent<Camera>();
		// Kept disabled so the camera draws only while streaming or on an explicit Render call.
		m_Camera.enabled = false;
	}

	public void SetSize(int _width, int _height)
	{
		m_Width = _width;
		m_Height = _height;
	}

	// The target's own camera mount, if it has one by that name, gives the view.
	private void SetTarget(GameObject _target, bool _owns, string _cameraName, CharacterEventListener.DisplayLayer _layer)
	{
		ClearTarget();
		m_TargetObject = _target;
		m_OwnsTarget = _owns;
		// The culling mask shows the single layer whose name matches the enum value, so only that
		// layer is drawn.
		m_Camera.cullingMask = 1 << LayerMask.NameToLayer(_layer.ToString());
		// Without a target, a name or a matching child, the camera keeps its current position.
		Transform mount = _target && _cameraName != null ? _target.transform.Find(_cameraName) : null;
		if (mount)
		{
			transform.position = mount.position;
			transform.rotation = mount.rotation;
		}
	}

	public void SetTargetObject(MiniHexInfo _poi, string _cameraName, CharacterEventListener.DisplayLayer _layer)
	{
		// A POI is not owned, so clearing the target leaves it in the scene.
		SetTarget(_poi.gameObject, false, _cameraName, _layer);
	}

	public void SetTargetObject(FTK_itembase.ID _item)
	{
		GameObject prefab = FTK_itembase.GetItemBase(_item).m_Prefab;
		// The item's prefab is instantiated and owned by this camera; a missing prefab leaves a
		// null target.
		SetTarget(prefab ? Instantiate(prefab) : null, true, null, CharacterEventListener.DisplayLayer.Overlay);
	}

	public Texture StartRenderStream(RawImage _image)
	{
		// Each stream gets a fresh texture of the set size with a 16-bit depth buffer.
		m_Camera.targetTexture = new RenderTexture(m_Width, m_Height, 16);
		m_Camera.enabled = true;
		return m_Camera.targetTexture;
	}

	public void StopStream()
	{
		m_Camera.enabled = false;
		m_Camera.targetTexture = null;
		// Clearing the target destroys an owned instance, such as an item copy.
		ClearTarget();
	}

	public void Snapshot(FTK_itembase.ID _item, Texture2D _texture)
	{
		SetTargetObject(_item);
		Render();
	}

	public void Snapshot(FTK_enemyCombat _enemy, Texture2D _texture, string _cameraName, GameObject _model, CharacterEventListener.DisplayLayer _layer)
	{
		GameObject model = _model ? _model : FTKHub.Instance.GetEnemyPrefab(_enemy.m_ID);
		SetTarget(model ? Instantiate(model) : null, true, _cameraName, _layer);
		Render();
	}

	private void Render()
	{
		// One frame is drawn into a fresh texture, and then the texture is detached and the target
		// cleared.
		m_Camera.targetTexture = new RenderTexture(m_Width, m_Height, 16);
		m_Camera.Render();
		m_Camera.targetTexture = null;
		ClearTarget();
	}

	private void ClearTarget()
	{
		// Only instances created here are destroyed; a borrowed POI object is only forgotten.
		if (m_OwnsTarget && m_TargetObject)
		{
			Destroy(m_TargetObject);
		}
		m_TargetObject = null;
		m_OwnsTarget = false;
	}
}
