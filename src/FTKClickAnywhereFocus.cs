// A panel that closes on a click anywhere, through FTKClickAnywhere in its own input mode.
public class FTKClickAnywhereFocus : FTKInputFocus
{
	public void UpdateButtonPrompt()
	{
		foreach (uiButtonPromptTag tag in GetComponentsInChildren<uiButtonPromptTag>(true))
		{
			tag.Initialize(GameLogic.Instance.GetCurrentCOW());
		}
	}

	public void Activate(ContinueFSM _cfsm, bool _anyButton = false, bool _cancel = false)
	{
		FTKClickAnywhere.Instance.Activate(m_InputMode, _cfsm, this, _anyButton, _cancel);
	}
}
