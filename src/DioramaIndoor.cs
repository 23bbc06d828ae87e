using UnityEngine;

// A diorama under a roof: lit by its own ambient colours instead of the sun and moon, with no
// weather, unless it is forced to outdoor light.
public class DioramaIndoor : Diorama
{
	public bool m_ForceOutdoorLight;
	public Color m_SkyColor = Color.gray;
	public Color m_EquatorColor = Color.gray;
	public Color m_GroundColor = Color.gray;
	public float m_AmbientIntensity = 1f;
	public Color m_FadeColor = Color.black;

	public override bool IsShowWeather()
	{
		return m_ForceOutdoorLight;
	}
}
