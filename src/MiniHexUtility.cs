using UnityEngine;

public class MiniHexUtility : MiniHexInfo
{
}
