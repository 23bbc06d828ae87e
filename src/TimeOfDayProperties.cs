/*
 * HardSetTimeOfDay maps a round index to a phase, and SetTimeOfDay steps that index by one round,
 * wrapping at the game's rounds per day. UpdateLightingValues changes how many of those rounds are
 * day and recomputes the phase for the current index. Each change ends in CheckUpdateLighting,
 * which picks the phase's LightingValues, blends in the current global weather's lighting when
 * there is one, and writes the result to the three lights and to the scene's ambient and fog
 * colours. PreviewSetTimeOfDay sets a phase directly and leaves the round index alone.
 */
using System;
using UnityEngine;

// The overworld's time of day: the day rounds are split over the five day phases, the night
// rounds are Night, and the lights and ambient colours follow the phase, blended toward the
// weather's lighting as far as the weather's transition has gone.
public class TimeOfDayProperties : MonoBehaviour
{
	public enum TimeOfDay
	{
		Dawn,
		Morning,
		MidDay,
		Evening,
		Dusk,
		Night,
	}

	[Serializable]
	public class LightingValues
	{
		public float m_SunIntensity = 1f;
		public float m_MoonIntensity = 0f;
		public Color m_AmbientSky = Color.white;
		public Color m_AmbientEquator = Color.gray;
		public Color m_AmbientGround = Color.gray;
		public Color m_FogColor = Color.gray;

		public static LightingValues Lerp(LightingValues _a, LightingValues _b, float _t)
		{
			LightingValues rt = new LightingValues();
			rt.m_SunIntensity = Mathf.Lerp(_a.m_SunIntensity, _b.m_SunIntensity, _t);
			rt.m_MoonIntensity = Mathf.Lerp(_a.m_MoonIntensity, _b.m_MoonIntensity, _t);
			rt.m_AmbientSky = Color.Lerp(_a.m_AmbientSky, _b.m_AmbientSky, _t);
			rt.m_AmbientEquator = Color.Lerp(_a.m_AmbientEquator, _b.m_AmbientEquator, _t);
			rt.m_AmbientGround = Color.Lerp(_a.m_AmbientGround, _b.m_AmbientGround, _t);
			rt.m_FogColor = Color.Lerp(_a.m_FogColor, _b.m_FogColor, _t);
			return rt;
		}
	}

	public Light m_Sun;
	public Light m_MoonLight;
	public Light m_RealMoonLight;

	// One entry per TimeOfDay, in the enum's order.
	public LightingValues[] m_Lighting = new LightingValues[0];

	[NonSerialized] public TimeOfDay m_CurrentTOD = TimeOfDay.Dawn;
	int m_TimeIndex;
	int m_DayRounds = 10;

	public void UpdateLightingValues(int _dayRounds)
	{
		m_DayRounds = _dayRounds;
		HardSetTimeOfDay(m_TimeIndex);
	}

	public void HardSetTimeOfDay(int _timeIndex)
	{
		m_TimeIndex = _timeIndex;
		// e.g. 10 day rounds: rounds 0-1 are Dawn, 2-3 Morning ... 8-9 Dusk, then Night.
		m_CurrentTOD = m_TimeIndex >= m_DayRounds ? TimeOfDay.Night : (TimeOfDay)(m_TimeIndex * (int)TimeOfDay.Night / m_DayRounds);
		CheckUpdateLighting();
	}

	public void SetTimeOfDay()
	{
		// The index goes back to 0 after the last round, so every round from m_DayRounds up to
		// RoundsPerDay minus one is Night.
		HardSetTimeOfDay((m_TimeIndex + 1) % GameFlow.Instance.RoundsPerDay);
	}

	public void PreviewSetTimeOfDay(TimeOfDay _tod)
	{
		m_CurrentTOD = _tod;
		CheckUpdateLighting();
	}

	public bool IsItNight()
	{
		return m_CurrentTOD == TimeOfDay.Night;
	}

	public bool IsFirstDayIndex()
	{
		return m_TimeIndex == 0;
	}

	public bool IsFirstNightIndex()
	{
		return m_TimeIndex == m_DayRounds;
	}

	public int GetRoundsTillNight()
	{
		// Zero on the first night round and after it.
		return Mathf.Max(0, m_DayRounds - m_TimeIndex);
	}

	public void CheckUpdateLighting()
	{
		// A phase with no lighting entry leaves the lights and render settings as they are.
		if ((int)m_CurrentTOD >= m_Lighting.Length)
			return;
		LightingValues lv = m_Lighting[(int)m_CurrentTOD];
		WeatherManager wm = GameLogic.Instance.m_WeatherManager;
		if (wm != null)
		{
			LightingValues weather = null;
			switch (wm.m_CurrentGlobalWeather)
			{
				case WeatherManager.GlobalWeatherType.Rain: weather = IsItNight() ? wm.m_NighttimeRainLighting : wm.m_DaytimeRainLighting; break;
				case WeatherManager.GlobalWeatherType.Chaos: weather = wm.m_ChaosRainLighting; break;
				case WeatherManager.GlobalWeatherType.Planetary: weather = wm.m_PlanetaryRainLighting; break;
			}
			if (weather != null)
				lv = LightingValues.Lerp(lv, weather, wm.m_TransitionAlpha);
		}
		if (m_Sun) m_Sun.intensity = lv.m_SunIntensity;
		if (m_MoonLight) m_MoonLight.intensity = lv.m_MoonIntensity;
		if (m_RealMoonLight) m_RealMoonLight.intensity = lv.m_MoonIntensity;
		RenderSettings.ambientSkyColor = lv.m_AmbientSky;
		RenderSettings.ambientEquatorColor = lv.m_AmbientEquator;
		RenderSettings.ambientGroundColor = lv.m_AmbientGround;
		RenderSettings.fogColor = lv.m_FogColor;
	}
}
