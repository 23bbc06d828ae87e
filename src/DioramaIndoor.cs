using UnityEngine;

public class DioramaIndoor : Diorama
{
}
