// Stand-in for the RTS Camera asset's mouse and key controllers: no pointer or key moves the camera here, they hold their settings.
using UnityEngine;

public class RtsCameraMouse : MonoBehaviour
{
	public bool AllowScreenEdgeMove = true;
}

public class RtsCameraKeys : MonoBehaviour
{
}
