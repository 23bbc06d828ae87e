/*
 * Drives one action button in the battle stance bar. A click or right-click is routed by
 * m_ButtonType to the matching action on the owning uiBattleStanceButtons, and selecting the
 * button shows that action's info and enlarges it. Awake turns off the Button's own color
 * transition, so Update paints the Image every frame from colors cached in Awake, flashing while
 * the button is selected and usable. SetCanUse decides both whether clicks act and what the idle
 * tint is, and OnEnable derives the flash color from that tint.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

public class uiBattleButton : uiFTKButton, IPointerClickHandler,  IPointerEnterHandler,  IPointerExitHandler  {

	public enum BattleButtonType
	{
		flee = 0,
		shieldtaunt, 
		attack,
		attackcrit,
		proficiency,
		equipweapon,
        partyheal,
        reload,
        revive,
	}

	public BattleButtonType m_ButtonType;

	public uiBattleStanceButtons m_Owner;

	public Button m_Button;
	private Image m_Image;
	private Color m_OriginalColor;
	private Color m_FlashColor;

	private Color m_HLColor;
    private Color m_PressColor;
	private Color m_DisableColor;
	public float m_FlashTime = 0.5f;
	private FTKSelectable m_SelectablePrivate = null;
	public FTKSelectable m_Selectable{
		get { 
			if (m_SelectablePrivate == null) {
				GetSelectable ();
			}

			return m_SelectablePrivate;
		}
	}

    public bool m_CanUse {
		get;
		private set;
	}

	public override void Awake ()
	{
		base.Awake ();

		m_Image = GetComponent<Image> ();
		m_OriginalColor = m_Image.color;
		// The Button's transition colors are cached before the transition is switched off below;
		// from then on only Update sets m_Image.color.
		m_HLColor = m_Button.colors.highlightedColor;

		m_DisableColor = m_Button.colors.disabledColor;

        m_PressColor = m_Button.colors.pressedColor;

        m_Button.transition = Selectable.Transition.None;
		GetSelectable ();
	}

	bool m_Selected = false;

	public void SetCanUse(bool _canUse){
		m_CanUse = _canUse;
		// Unusable buttons idle gray instead of white. The flash color is only recomputed in
		// OnEnable, so it keeps the tint that was set at the last enable.
		m_OriginalColor = m_CanUse? Color.white : Color.gray;
	}

	public void GetSelectable ()
	{
		// The null check stops the select, deselect and click callbacks from being registered
		// twice, since both Awake and the m_Selectable getter call this.
		if (m_SelectablePrivate == null) {
			m_SelectablePrivate = this;

			m_SelectablePrivate.m_OnSelect = OnSelect;
			m_SelectablePrivate.m_OnDeselect = OnDeselect;
			AssignButtonClickAction (OnLeftClick);
			m_SelectablePrivate.m_OnRightClick = OnRightClick;
		}
	}

	public void OnEnable ()
	{
		if (FTKUI.IsMouseOverUI () && EventSystem.current.currentSelectedGameObject == gameObject) {
			m_Owner.DisplayBattleActionInfo (this, true);
		}

		m_FlashColor = Color.Lerp (m_OriginalColor, Color.black, 0.5f);

	}

	public void OnLeftClick ()
	{
		if (m_CanUse == false) {
			return;
		}
		
		switch (m_ButtonType) {
			case BattleButtonType.flee:
				m_Owner.EngageFlee ();
				break;
			case BattleButtonType.shieldtaunt:
				m_Owner.EngageShieldTaunt ();
			break;
			case BattleButtonType.attack:
				m_Owner.Attack();
			break;
			case BattleButtonType.proficiency:
				m_Owner.AttackProficiency(this);
			break;
			case BattleButtonType.equipweapon:
				m_Owner.EngageEquipWeapon();
			break;
            case BattleButtonType.partyheal:
                m_Owner.EngagePartyHeal();
            break;
            case BattleButtonType.reload:
                m_Owner.EngageReload();
                break;
            case BattleButtonType.revive:
                m_Owner.EngageCombatRevive();
                break;

        }
    }

	public void OnRightClick()
	{
		if (m_CanUse == false) {
			return;
		}

		// Only flee, shield taunt, attack and proficiency buttons reach FocusSlot; every other
		// type returns first.
		switch (m_ButtonType) {
			case BattleButtonType.flee:
				break;
			case BattleButtonType.shieldtaunt:
				break;
			case BattleButtonType.attack:
				break;
			case BattleButtonType.proficiency:
				break;
			default: 
			// return every other time
			return;
		}
		m_Owner.FocusSlot (this);
	}

	public void OnSelect(){
		m_Owner.CombatCow.FocusInterrupt(m_Owner);
		m_Owner.DisplayBattleActionInfo (this, true);

		transform.localScale = Vector3.one * 1.2f;
		m_Selected = true;
	}

	public override bool IsShowFocusCursor ()
	{
		bool showFocus = false;

		// The cursor shows while the character has focus points and has spent fewer than the
		// action profile's slot count.
		if (m_Owner.CombatCow.m_CharacterStats.m_FocusPoints > 0 && 
			m_Owner.CombatCow.m_CharacterStats.SpentFocus < m_Owner.m_CombatActionProfile.m_Slots) {
			showFocus = true;
		}

		return showFocus;
	}


	public void OnDeselect(){
		m_Owner.DisplayBattleActionInfo (this, false);

		transform.localScale = Vector3.one;
		m_Selected = false;
	}


	public void Update (){
		// With the default m_FlashTime of 0.5, PingPong swings between 0 and 0.5 (for example 0.3
		// at time 0.7), so the color moves at most halfway from the highlight color to the flash
		// color.
		float alpha = Mathf.PingPong (Time.time, m_FlashTime);
		if (m_CanUse && m_Selected) {
			//Better to use Lerp than to change the Alpha directly, that would end up to be frame driven
			m_Image.color = Color.Lerp (m_HLColor, m_FlashColor, alpha);
            // force to show the pressed colour
            if (FTKInput.Instance.GetButtonDown("OkMouse"))
            {
                m_Image.color = m_PressColor;
            }
        }
        else if (m_Button.interactable)
        {
			m_Image.color = m_OriginalColor;
		} else {
			m_Image.color = m_DisableColor;
		}
	}
}
