/*
 * Drives one action button on a point-of-interest panel. A ButtonInfo record names methods on the
 * owner panel, and the button calls them through Unity's SendMessage on select, deselect, left
 * click and enable. Awake binds the button's own handlers as its FTKSelectable callbacks.
 * m_ButtonLock gates those handlers, and SetButtonLock also dims and disables the control. A left
 * click also shows the button text over the owner's CurrentCow, may lock all of the owner's
 * buttons, and passes the button type to MessageCoordinator.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Google2u;

public class uiPoiButton : uiFTKButton
{
	[NonSerialized]
	public SubPanelBaseBase 	m_Owner;
	
	[NonSerialized]
	public SubPanelBaseBase.ButtonInfo 		m_ButtonInfo;
	
	[NonSerialized]
	public CanvasGroup 		m_CanvasGroup;
	
	[NonSerialized]
	public Button m_Button;
	
	[NonSerialized]
	public Text m_ButtonText;
	
	/// <summary>
	/// While true, clicks and the enter and exit calls are ignored. Change it through SetButtonLock
	/// so that the alpha and interactable state stay in step.
	/// </summary>
	[NonSerialized]
	public bool m_ButtonLock;
	
	[NonSerialized]
	public FTKSelectable	m_Selectable = null;
	
	
	public override void Awake()
	{
		base.Awake();
		
		m_CanvasGroup = GetComponent<CanvasGroup>();
		
		m_Button 		= GetComponent<Button>();
		m_ButtonText 	= GetComponentInChildren<Text>();
		
		// Wires the handlers only when no selectable was assigned, and then the button registers
		// itself as its own FTKSelectable.
		if (m_Selectable == null)
		{
			m_Selectable = this;
			
			m_Selectable.m_OnDeselect = OnDeselect;
			m_Selectable.m_OnSelect = OnSelect;
			m_Selectable.AssignButtonClickAction(OnLeftClick);
			m_Selectable.m_OnRightClick = OnRightClick;
		}
	}
	
	private void OnEnable()
	{
		// Repeats OnSelect's enter call when the button becomes active while it is already the
		// EventSystem's selected object and the pointer is over UI.
		if (FTKUI.IsMouseOverUI() && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == this.gameObject 
		    && m_ButtonLock == false && string.IsNullOrEmpty(m_ButtonInfo.m_EnterFunc) == false)
		{
			m_Owner.SendMessage (m_ButtonInfo.m_EnterFunc);
		}
	}
	
	public void SetTextDisplay ()
	{
		string _s = string.Empty;
		
		// Without a DisplayAs key the button type is shown between exclamation marks, so type X
		// shows as "!X!".
		if (string.IsNullOrEmpty (m_ButtonInfo.m_DisplayAs))
		{
			_s = "!" + m_ButtonInfo.m_ButtonType + "!";
		}
		else
		{
			_s = FTKHub.Localized<TextMenu>(m_ButtonInfo.m_DisplayAs);
		}
		
		m_ButtonText.text = _s;
	}
	
	public void OnLeftClick()
	{
		if (m_ButtonLock == false)
		{ 
			// With m_SendArgument set, the integer in m_Arguments is passed as SendMessage's
			// single parameter.
			if (m_ButtonInfo.m_SendArgument)
			{
				m_Owner.SendMessage (m_ButtonInfo.m_Func, m_ButtonInfo.m_Arguments.m_Int);
			}
			else
			{
				m_Owner.SendMessage (m_ButtonInfo.m_Func);
			}
			
			m_Owner.CurrentCow.SpawnHudText(m_ButtonText.text, string.Empty, false);
			
			// A click on a slot button locks every button on the owner.
			if (m_ButtonInfo.m_SlotButton)
			{
				m_Owner.SetAllButtonLock(true);
			}
			
			MessageCoordinator.Instance.SelectEncounterAction(m_ButtonInfo.m_ButtonType, m_Owner.GetRemoteButtonParams(m_ButtonInfo.m_ButtonType));
		}
	}
	
	public void OnRightClick()
	{
		// Right click focuses the slot only for slot buttons that are not locked.
		if (m_ButtonInfo.m_SlotButton == true)
		{
			if (m_ButtonLock == false)
			{
				m_Owner.FocusSlot();
			}
		}
	}
    
    public void SetButtonLock(bool _lock)
    {
        if (_lock)
        {
            // Half alpha marks a locked button, and interactable is turned off along with it.
            m_CanvasGroup.alpha = 0.5f;
        }
        else
        {
            m_CanvasGroup.alpha = 1f;
        }

        m_ButtonLock = _lock;
        m_Button.interactable = !_lock;
    }
	
	/// <summary>
	/// Switches between the ability style (gold text) and the generic style (white text). The image
	/// is set to the pressed sprite of the chosen set.
	/// </summary>
	public void SetAsCharacterAbility (bool _ability)
	{
		Button _b = GetComponent<Button> ();
		if (_ability)
		{
			_b.spriteState = FTKUI.Instance.m_ButtonAbility;
			_b.GetComponent<Image> ().sprite = FTKUI.Instance.m_ButtonAbility.pressedSprite;
			m_ButtonText.color = VisualParams.Instance.m_ColorTints.m_Gold;
		}
		else
		{
			_b.spriteState = FTKUI.Instance.m_ButtonGeneric;
			_b.GetComponent<Image> ().sprite = FTKUI.Instance.m_ButtonGeneric.pressedSprite;
			m_ButtonText.color = Color.white;
		}
	}
	
	public void OnSelect()
	{
		// Selection is ignored until the owner's zoom has finished.
		if (m_Owner.m_ZoomFinished && m_ButtonLock == false)
		{
			m_Owner.CurrentCow.FocusInterrupt(m_Owner);
			
			if (string.IsNullOrEmpty(m_ButtonInfo.m_EnterFunc) == false)
			{
				m_Owner.SendMessage(m_ButtonInfo.m_EnterFunc);
			}
		}
	}
	
	public void OnDeselect()
	{
		if (m_ButtonLock == false && string.IsNullOrEmpty(m_ButtonInfo.m_ExitFunc) == false)
		{
			m_Owner.SendMessage(m_ButtonInfo.m_ExitFunc);
		}
	}
	
	/// <summary>
	/// The focus cursor appears only on slot buttons that are not locked.
	/// </summary>
	public override bool IsShowFocusCursor ()
	{
		return m_ButtonInfo.m_SlotButton && !m_ButtonLock;
	}
}
