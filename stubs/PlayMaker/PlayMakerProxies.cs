// Stand-in for PlayMaker ArrayMaker's PlayMakerArrayListProxy and PlayMakerHashTableProxy components.
using System.Collections;
using UnityEngine;

public class PlayMakerArrayListProxy : MonoBehaviour
{
	public string referenceName = "";
	public ArrayList _arrayList = new ArrayList();

	public ArrayList arrayList => _arrayList;
}

public class PlayMakerHashTableProxy : MonoBehaviour
{
	public string referenceName = "";
}
