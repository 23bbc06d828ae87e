using UnityEngine;

public class MiniHexPortal : MiniHexInfo
{
}
