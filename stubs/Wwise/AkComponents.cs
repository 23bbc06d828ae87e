// Stand-in for Wwise's AkGameObj and AkAudioListener components: they hold their settings, nothing is heard.
using UnityEngine;

public class AkGameObj : MonoBehaviour
{
	public bool isEnvironmentAware;
}

public class AkAudioListener : MonoBehaviour
{
}
