using UnityEngine;

public class MiniHexEnemyCamp : MiniHexEnemy
{
}
