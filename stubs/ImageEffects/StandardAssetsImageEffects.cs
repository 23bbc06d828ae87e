// Stand-in for the Standard Assets image effects: camera components holding their settings, drawing nothing.
using UnityEngine;

public class ColorCorrectionCurves : MonoBehaviour { }

public class Blur : MonoBehaviour
{
	public float blurSize = 3f;
}

public class Bloom : MonoBehaviour { }

public class TiltShiftHdr : MonoBehaviour { }

public class AntialiasingAsPostEffect : MonoBehaviour { }

public class DepthOfFieldScatter : MonoBehaviour
{
	public float focalLength = 10f;
}
