using UnityEngine;

public class uiMarkerTimer : uiMarkerHolder
{
}
