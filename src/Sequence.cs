using System.Collections;
using UnityEngine;

// A timed show: each step's object is switched on after its delay, one after the other.
public class Sequence : MonoBehaviour
{
	[System.Serializable]
	public class Step
	{
		public GameObject m_Object;
		public float m_Delay;
	}

	public Step[] m_Steps = new Step[0];

	public IEnumerator Play()
	{
		foreach (Step step in m_Steps)
		{
			yield return new WaitForSeconds(step.m_Delay);
			step.m_Object.SetActive(true);
		}
	}
}
