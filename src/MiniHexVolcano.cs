using GridEditor;

// A volcano hazard; it goes when either of its two destroy rules comes due.
public class MiniHexVolcano : MiniHexHazard
{
	public FTK_enemyCombat.DestroyHex m_OrDestroy = FTK_enemyCombat.DestroyHex.NextRound;
}
