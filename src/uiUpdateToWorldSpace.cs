/*
 * Component whose enable handler is empty, so enabling it does nothing.
 */
using UnityEngine;

public class uiUpdateToWorldSpace : MonoBehaviour {

	void OnEnable () {
	}
}
