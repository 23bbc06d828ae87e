using UnityEngine;

// Passes animation triggers named by the FSMs to one character's animator.
public class CharacterTriggerSetter : MonoBehaviour
{
	public Animator m_Animator;

	public void SetTrigger(string _triggerName)
	{
		m_Animator.SetTrigger(_triggerName);
	}
}
