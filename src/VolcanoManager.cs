/*
 * Each turn, advances every volcano mini hex and decays, via an RPC to all clients, those whose
 * destroy condition is met. It can also decay all volcanoes at once when this manager is the
 * owner.
 */
using UnityEngine;



public class VolcanoManager : GameLogicManagerBase {

	
	//Inspector

	public int m_EruptionMin;
	public int m_EruptionMax;







	#region Overrides

	public override void InitializeMC(GameDefinition _gameDef, bool _isLoadGame)
	{
		
	}

	public override void UpdateTurnMC (GameDefinition _gameDef, bool _isNewRound)
	{
		MiniHexHaunt lHex = HauntManager.GetHaunt(GridEditor.FTK_enemyCombat.ID.scourgeH);


		foreach( MiniHexVolcano v in FTKHex.Instance.GetPOIList( MiniHexInfo.MiniHexType.Volcano ) )
		{
			v.UpdateTurnMC( _isNewRound );
			// Either of the two cleanup conditions is enough to trigger a very slow decay.
			if( GameLogic.Instance.IsCleanUpHex( v.m_Destroy, v, _isNewRound ) ||
				GameLogic.Instance.IsCleanUpHex( v.m_OrDestroy, v, _isNewRound ) )
			{
				v.RPCAllSelf("DecayHexRPC", GridEditor.FTK_hexDecayTime.ID.VerySlow);
			}
		}
	}

	#endregion

	#region Custom Public Methods

	public void DestroyAllVolcanoes()
	{
		// Only the owner sends the decay RPCs, so non-owners do nothing here.
		if( IsOwner )
		{
			foreach( MiniHexVolcano v in FTKHex.Instance.GetPOIList( MiniHexInfo.MiniHexType.Volcano ) )
			{
				v.RPCAllSelf("DecayHexRPC", GridEditor.FTK_hexDecayTime.ID.VerySlow);
			}
		}
	}

	#endregion



}
