using System;
using System.Collections;
using System.IO;
using UnityEngine;

// Screenshots taken at the end of the frame. An autosave's shot is held back (in a .tmp file)
// and put in place by DelaySaveNow, so the save itself is not slowed down.
public class FTKScreenshot : MonoBehaviour
{
	public enum FILE_TYPE
	{
		JPG
	}

	private static FTKScreenshot gInstance;

	private static string gDelayedFile;

	private static Action<string> gDelayedCallback;

	private static FTKScreenshot Instance
	{
		get
		{
			if (gInstance == null)
			{
				GameObject go = new GameObject("FTKScreenshot");
				DontDestroyOnLoad(go);
				gInstance = go.AddComponent<FTKScreenshot>();
			}
			return gInstance;
		}
	}

	// Saves as _folder/_name plus the type's extension.
	public static void CaptureScreenshot(float _scale, FILE_TYPE _type, string _folder, string _name, int _quality, Action<string> _callback)
	{
		CaptureScreenshot(_scale, _type, Path.Combine(_folder, _name + "." + _type.ToString().ToLower()), _quality, false, _callback);
	}

	// The callback gets the file's path once it is written.
	public static void CaptureScreenshot(float _scale, FILE_TYPE _type, string _filename, int _quality, bool _delaySave, Action<string> _callback)
	{
		Instance.StartCoroutine(Capture(_filename, _delaySave, _callback));
	}

	public static void DelaySaveNow()
	{
		if (gDelayedFile != null && File.Exists(gDelayedFile + ".tmp"))
		{
			File.Move(gDelayedFile + ".tmp", gDelayedFile, true);
			if (gDelayedCallback != null)
			{
				gDelayedCallback(gDelayedFile);
			}
		}
		gDelayedFile = null;
		gDelayedCallback = null;
	}

	private static IEnumerator Capture(string _filename, bool _delaySave, Action<string> _callback)
	{
		yield return new WaitForEndOfFrame();
		if (_delaySave)
		{
			gDelayedFile = _filename;
			gDelayedCallback = _callback;
			ScreenCapture.CaptureScreenshot(_filename + ".tmp");
		}
		else
		{
			ScreenCapture.CaptureScreenshot(_filename);
			if (_callback != null)
			{
				_callback(_filename);
			}
		}
	}
}
