using UnityEngine;

// The mini-tile layout of a hex prefab: one entry per master position that is walkable, below
// zero in y for sea and at or above zero for land, and the spot of the town tile.
public class HexVector3Array : MonoBehaviour
{
	public Vector3 m_mmTown_pos;
	public Vector3[] m_mmHexArrayVector3 = new Vector3[0];
}
