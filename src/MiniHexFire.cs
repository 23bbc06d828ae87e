using UnityEngine;

public class MiniHexFire : MiniHexHazard
{
}
