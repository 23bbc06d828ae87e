using UnityEngine;

public class MiniHexVolcano : MiniHexHazard
{
}
