/*
 * Builds alert boxes by cloning one template instance, which InitializeSingleton records and
 * hides. Construct fills in the texts, shows only the requested buttons, and wires OK to OnOk and
 * cancel to Close. Show then raises the modal blinder and gives the box input focus. OnOk runs
 * Close before AfterOkClick, and OnClose hides the blinder and destroys the clone.
 */
using System;
using UnityEngine.UI;

// A message box made from the template in the system canvas; AfterOkClick runs when it is accepted.
public class uiAlertBox : FTKInputFocus, OnOffManager.ISingleton
{
	private static uiAlertBox gTemplate;

	public Text m_Title;
	public Text m_Message;
	public uiFTKButton m_OkButton;
	public uiFTKButton m_CancelButton;

	[NonSerialized]
	public Action<uiAlertBox> AfterOkClick;

	public void InitializeSingleton()
	{
		gTemplate = this;
		gameObject.SetActive(false);
	}

	public static uiAlertBox Construct(string _message, string _title, bool _okButton, bool _cancelButton)
	{
		uiAlertBox box = Instantiate(gTemplate);
		box.transform.SetParent(gTemplate.transform.parent, false);
		box.m_Message.text = _message;
		box.m_Title.text = _title ?? string.Empty;
		box.m_OkButton.gameObject.SetActive(_okButton);
		box.m_CancelButton.gameObject.SetActive(_cancelButton);
		box.m_OkButton.AssignButtonClickAction(box.OnOk);
		box.m_CancelButton.AssignButtonClickAction(box.Close);
		box.m_Cancel = box.Close;
		return box;
	}

	public void Show()
	{
		uiModalBlinder.Show(transform);
		gameObject.SetActive(true);
		FTKInput.Instance.SetFocus(this, m_OkButton, true);
	}

	private void OnOk()
	{
		Close();
		if (AfterOkClick != null)
		{
			AfterOkClick(this);
		}
	}

	public override void OnClose()
	{
		uiModalBlinder.Hide();
		Destroy(gameObject);
		base.OnClose();
	}
}
