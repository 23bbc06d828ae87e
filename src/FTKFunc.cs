using UnityEngine;

// The scene's helper component that the PlayMaker graphs reach through the compFTKFunc global.
public class FTKFunc : MonoBehaviour
{
	private static FTKFunc gInstance;

	public static FTKFunc Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<FTKFunc>();
			}
			return gInstance;
		}
	}
}
