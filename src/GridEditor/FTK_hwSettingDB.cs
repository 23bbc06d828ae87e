using UnityEngine;

namespace GridEditor
{
	public class FTK_hwSettingDB : GEDataArrayEnum<FTK_hwSettingDB, FTK_hwSetting, FTK_hwSetting.ID>
	{
		public static FTK_hwSetting m_CurrentSetting;

		public static void SetCurrentLevel(FTK_hwSetting.ID _id)
		{
			m_CurrentSetting = Get(_id);
		}

		// Starts at the level the display options saved, the highest by default.
		public void InitQualityLevel()
		{
			SetCurrentLevel(FTK_hwSetting.GetEnum(QualitySettings.names[PlayerPrefs.GetInt("QualityLevel", QualitySettings.names.Length - 1)]));
		}
	}
}
