// A front-end screen: shown when it gets the focus, hidden when closed; gCurrent is the focused one.
public class uiScreen : FTKInputFocus
{
	public static uiScreen gCurrent;

	public static void CloseCurrent()
	{
		if (gCurrent)
		{
			gCurrent.Close();
		}
	}

	public virtual void Show()
	{
		FTKInput.Instance.SetFocus(this);
	}

	public override void OnPreSetFocus()
	{
		base.OnPreSetFocus();
		gameObject.SetActive(true);
	}

	public override void OnSetFocus()
	{
		base.OnSetFocus();
		gCurrent = this;
	}

	public override void OnClose()
	{
		if (gCurrent == this)
		{
			gCurrent = null;
		}
		gameObject.SetActive(false);
		base.OnClose();
	}

	protected virtual void Update()
	{
	}
}
