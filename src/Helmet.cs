using UnityEngine;

public class Helmet : MonoBehaviour
{
}
