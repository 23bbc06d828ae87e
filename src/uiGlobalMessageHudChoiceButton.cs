/*
 * Yes/No button for the global HUD message that, once Awake registers UseButton as its click
 * action, forwards the press to the matching handler on FTKUI's global message.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class uiGlobalMessageHudChoiceButton : uiFTKButton, IPointerClickHandler {
  public enum ChoiceType : int {
    Yes = 0,
    No = 1
  }

  public ChoiceType m_ButtonType;

  public override void Awake() {
    base.Awake();
    AssignButtonClickAction(UseButton);
  }

  public void UseButton() {
    switch (m_ButtonType) {
    case ChoiceType.Yes:
      FTKUI.Instance.m_GlobalMessage.UseYesButton();
      break;

    case ChoiceType.No:
      FTKUI.Instance.m_GlobalMessage.UseNoButton();
      break;
    }
  }
}
