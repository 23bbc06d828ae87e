using System;
using System.Collections.Generic;

// The Photon cloud regions in the order the region dropdowns list them, with their display names.
[Serializable]
public class RegionCodeLookup
{
	public List<CloudRegionCode> m_RegionListOrder = new List<CloudRegionCode>
	{
		CloudRegionCode.us, CloudRegionCode.usw, CloudRegionCode.cae, CloudRegionCode.sa, CloudRegionCode.eu, CloudRegionCode.ru,
		CloudRegionCode.rue, CloudRegionCode.asia, CloudRegionCode.jp, CloudRegionCode.kr, CloudRegionCode.@in, CloudRegionCode.au
	};

	private static Dictionary<CloudRegionCode, string> gRegionNames = new Dictionary<CloudRegionCode, string>
	{
		{ CloudRegionCode.us, "USA, East" }, { CloudRegionCode.usw, "USA, West" }, { CloudRegionCode.cae, "Canada, East" },
		{ CloudRegionCode.sa, "South America" }, { CloudRegionCode.eu, "Europe" }, { CloudRegionCode.ru, "Russia" },
		{ CloudRegionCode.rue, "Russia, East" }, { CloudRegionCode.asia, "Asia" }, { CloudRegionCode.jp, "Japan" },
		{ CloudRegionCode.kr, "South Korea" }, { CloudRegionCode.@in, "India" }, { CloudRegionCode.au, "Australia" },
		{ CloudRegionCode.cn, "China" }
	};

	public string GetPhotonRegionString(CloudRegionCode _code)
	{
		string name;
		return gRegionNames.TryGetValue(_code, out name) ? name : _code.ToString();
	}

	// A region not in the list (none before a best region is found) shows the first entry.
	public int GetDisplayIndex(CloudRegionCode _code)
	{
		return Math.Max(0, m_RegionListOrder.IndexOf(_code));
	}
}
