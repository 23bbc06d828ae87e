using UnityEngine;

public class MiniHexHazard : MiniHexInfo
{
}
