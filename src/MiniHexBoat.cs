using UnityEngine;

public class MiniHexBoat : MiniHexInfo
{
}
