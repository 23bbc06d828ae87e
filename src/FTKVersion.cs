using System;
using UnityEngine;
using UnityEngine.UI;

// The build's version and kind, shown in a corner of the screen beside the bug report button.
public class FTKVersion : MonoBehaviour
{
	public enum BuildType
	{
		Release,
		Regular,
		Experimental
	}

	public string m_VersionNum = "1.0";

	public int m_SilentID;

	public BuildType m_BuildType = BuildType.Release;

	public bool m_IsDevelopment;

	public Text m_BuildName;

	public GameObject m_BugButton;

	private static FTKVersion gInstance;

	// Made from the hub's prefab, under its UI root, when the scene holds none.
	public static FTKVersion Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<FTKVersion>();
				if (gInstance == null)
				{
					gInstance = Instantiate(FTKHub.Instance.m_FTKVersionPrefab, FTKHub.Instance.m_uiRoot);
				}
			}
			return gInstance;
		}
	}

	public string GetVersion()
	{
		return m_VersionNum;
	}

	public string GetVersionFull()
	{
		return m_VersionNum + "." + m_SilentID + (m_BuildType == BuildType.Release ? string.Empty : " " + m_BuildType);
	}

	public bool Is32BitBuild()
	{
		return IntPtr.Size == 4;
	}

	public void UpdateBugButton()
	{
		m_BugButton.SetActive(PlayerPrefs.GetInt("ShowBugButton", 0) == 1);
	}

	public void OnBugButton()
	{
		SerializeGO.Instance.ShowBugForm();
	}
}
