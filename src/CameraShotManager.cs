/*
 * Finds child transforms by name under this object and holds a tracked transform.
 */
using FullInspector;
using UnityEngine;

public class CameraShotManager : BaseBehavior<FullSerializerSerializer>
{
	public Transform GetTarget(string _targetName)
	{
		return base.transform.Find(_targetName);
	}

	public Transform m_Tracking;
}
