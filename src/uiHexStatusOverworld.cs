using UnityEngine;

// The status panel of the hex under the mouse on the map.
public class uiHexStatusOverworld : MonoBehaviour
{
	public bool IsOver
	{
		get { return gameObject.activeSelf; }
	}

	public void SetEnable(bool _enable)
	{
		enabled = _enable;
		if (!_enable)
		{
			AllOff();
		}
	}

	public void MouseOff()
	{
		AllOff();
	}

	public void AllOff()
	{
		gameObject.SetActive(false);
	}
}
