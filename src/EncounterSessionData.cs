using System.Collections.Generic;
using GridEditor;

// What an encounter session is played on (diorama, place, hexes, boat) and its encounters, sent to
// every client as JSON when the session starts.
public class EncounterSessionData
{
	public string DioramaName;
	public string DioramaExtra;
	public EncounterSessionMC.EncounterLocation Location;
	public HexLandID[] HexLandIDs;
	public HexLandID BoatHex;
	public RewardData ExtraRewards = new RewardData();
	public List<EncounterData> EncounterDatas = new List<EncounterData>();

	public void Reset()
	{
		DioramaName = string.Empty;
		DioramaExtra = string.Empty;
		HexLandIDs = null;
		BoatHex = null;
		ExtraRewards = new RewardData();
		EncounterDatas.Clear();
	}

	public void Initialize(string _diorama, EncounterSessionMC.EncounterLocation _location, string _dioramaExtra, HexLandID[] _hexLandIDs, FTK_itembase.ID[] _extraLoot, int _gold, int _xp, int _chaos, int _life, int _lore, HexLandID _boatHex)
	{
		DioramaName = _diorama;
		Location = _location;
		DioramaExtra = _dioramaExtra;
		HexLandIDs = _hexLandIDs;
		BoatHex = _boatHex;
		ExtraRewards = new RewardData(_extraLoot, _gold, _xp, _chaos, _life, _lore);
	}

	public void AddEncounter(EncounterData _encounter)
	{
		EncounterDatas.Add(_encounter);
	}
}
