using UnityEngine;

public class MiniHexSanctum : MiniHexInfo
{
}
