using UnityEngine;
using UnityEngine.UI;

// "Click anywhere to continue": holds the input until a click or Ok, then continues its caller.
public class FTKClickAnywhere : FTKInputFocus
{
	private static FTKClickAnywhere gInstance;

	public Button m_Button;

	private ContinueFSM m_ContinueFSM;
	private bool m_AnyButton;
	private float m_ActivateTime;

	public static FTKClickAnywhere Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<FTKClickAnywhere>();
			}
			return gInstance;
		}
	}

	private void Awake()
	{
		if (m_Button)
		{
			m_Button.onClick.AddListener(Click);
		}
	}

	// The owner's own buttons stay navigable; with _cancel the cancel button continues as well.
	public void Activate(FTKInput.InputMode _inputMode, ContinueFSM _cfsm, FTKInputFocus _owner, bool _anyButton = false, bool _cancel = false)
	{
		m_InputMode = _inputMode;
		m_ContinueFSM = _cfsm;
		m_AnyButton = _anyButton;
		m_Cancel = _cancel ? new OnCancel(Click) : null;
		m_SelectableParent = _owner ? _owner.transform : null;
		m_ActivateTime = Time.realtimeSinceStartup;
		gameObject.SetActive(true);
		FTKInput.Instance.SetFocus(this, null, true);
	}

	private void Update()
	{
		// The click that opened it does not count.
		if (!m_HasInputFocus || Time.realtimeSinceStartup <= m_ActivateTime)
		{
			return;
		}
		if (Input.GetMouseButtonUp(0) || GetButtonDown("Ok") || (m_AnyButton && FTKInput.Instance.GetAnyButtonDown()))
		{
			Click();
		}
	}

	public void Click()
	{
		ContinueFSM cfsm = m_ContinueFSM;
		m_ContinueFSM = null;
		Close();
		if (cfsm != null)
		{
			cfsm.Continue();
		}
	}

	public override void OnClose()
	{
		gameObject.SetActive(false);
		base.OnClose();
	}
}
