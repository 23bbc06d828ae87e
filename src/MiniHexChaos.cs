using UnityEngine;

public class MiniHexChaos : MiniHexHazard
{
}
