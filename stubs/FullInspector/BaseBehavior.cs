// Stand-in for Full Inspector's BaseBehavior<TSerializer> and BaseObject.
using System;
using UnityEngine;

namespace FullInspector
{
	// The engine stand-in fills the fields itself, so there is no serialized state to restore.
	public abstract class BaseBehavior<TSerializer> : MonoBehaviour
	{
		protected virtual void Awake() { }

		protected virtual void OnValidate() { }
	}

	[Serializable]
	public abstract class BaseObject
	{
	}
}
