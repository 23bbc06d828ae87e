/*
 * Shows a button prompt for a controller or the mouse. It creates a prompt prefab under this
 * object on demand and passes it a prompt type, an input device type, a controller brand and a
 * flag. The device comes from the start-game settings in single player or when no character is
 * given. Otherwise it comes from the given character's Rewired player. Initialize derives the flag
 * from who may close the current message, while InitializeActionSlot sets it when the character is
 * not local.
 */
using UnityEngine;

public class uiButtonPromptTag : MonoBehaviour
{
	public PromptType m_PromptType;
	public bool m_AlwaysLocalPrompt;

	[System.NonSerialized]
	public uiButtonPromptPrefab m_Prefab = null;

	public enum PromptType
	{
		Continue = 0,
		Focus,
        MoreInfo,
		StartGame,
        WeaponInfo,
        Equipped
    }

	public enum ControllerModel
	{
		Sony = 0,
		Xbox,
		Logitech,
		Unknown
	}
	
	/// <summary>
	/// Maps a joystick name to a brand with case-insensitive substring checks, in the order Sony,
	/// XInput, Logitech. For example, "XInput Gamepad 1" gives Xbox, and a name with none of these
	/// gives Unknown.
	/// </summary>
	public static ControllerModel NameToModel(string _s)
	{
		string _tmp = _s.ToLower();
		
		if (_tmp.Contains("sony"))
		{
			return ControllerModel.Sony;
		}
		else if (_tmp.Contains("xinput"))
		{
			return ControllerModel.Xbox;
		}
		else if (_tmp.Contains("logitech"))
		{
			return ControllerModel.Logitech;
		}
		else
		{
			return ControllerModel.Unknown;
		}
	}
	
	public void Initialize(CharacterOverworld _cow = null)
	{
		// Unity's bool conversion makes this true for a null or destroyed prefab. The prefab is
		// created once and then reused.
		if (m_Prefab == false)
		{
			m_Prefab = Instantiate(FTKUI.Instance.m_ButtonPromptPrefab) as uiButtonPromptPrefab;
			m_Prefab.transform.SetParent(transform, false);
			m_Prefab.transform.localPosition = Vector3.zero;
			m_Prefab.transform.localScale = Vector3.one;
		}
		
		// These defaults remain when the given character uses neither a controller nor the mouse.
		// In single player the model also stays Unknown unless the type is a joystick.
		Rewired.ControllerType _controllerType = Rewired.ControllerType.Mouse;
		ControllerModel _controllerModel = ControllerModel.Unknown;
		
		if (GameLogic.Instance.m_GameMode == GameLogic.GameMode.SinglePlayer)
		{
			_controllerType = uiStartGame.Instance.m_PromptControllerType;
			if (_controllerType == Rewired.ControllerType.Joystick)
			{
				_controllerModel = uiStartGame.Instance.m_PromptControllerModel;
			}
		}
		else if (_cow != null)
		{
			// Needs controller use, no mouse use and at least one joystick. The model comes from
			// the first joystick's name.
			if (_cow.m_IsUseController && !_cow.m_IsUseMouse && _cow.m_RewiredPlayer.controllers.joystickCount > 0)
			{
				_controllerType = Rewired.ControllerType.Joystick;
				
				_controllerModel = uiButtonPromptTag.NameToModel(_cow.m_RewiredPlayer.controllers.Joysticks[0].name);
			}
			else if (_cow.m_IsUseMouse)
			{
				_controllerType = Rewired.ControllerType.Mouse;
			}
		}
		else
		{
			// Without a character in multiplayer, both the start-game type and model are used,
			// even when the type is not a joystick.
			_controllerType = uiStartGame.Instance.m_PromptControllerType;
			_controllerModel = uiStartGame.Instance.m_PromptControllerModel;
		}
		
		// Start-game prompts are hidden outright for mouse input, and the prefab is not
		// initialized.
		if (m_PromptType == PromptType.StartGame)
		{
			if (_controllerType == Rewired.ControllerType.Mouse)
			{
				m_Prefab.gameObject.SetActive(false);
				return;
			}
		}
        
		bool _showButton = true;
		// The flag starts true and ends false in single player and for m_AlwaysLocalPrompt tags.
		// In multiplayer it depends on who may close the current message, with Anyone assumed when
		// no message is open. Anyone clears it. CurrentCOW clears it for a local character.
		// Initator clears it when this client sent the message. MasterClient clears it on the
		// master client. Any other value clears it only for MoreInfo prompts.
		if (GameLogic.Instance.IsMultiplayer() && !m_AlwaysLocalPrompt)
		{
			MessageCoordinator.CanCloseBy _msgClose = MessageCoordinator.CanCloseBy.Anyone;
			
			if (MessageCoordinator.Instance.CurrentMessageType() != MessageCoordinator.MessageType.None)
			{ 
				_msgClose = MessageCoordinator.Instance.CurrentMsgCloseBy();
			}
			
			if (_msgClose == MessageCoordinator.CanCloseBy.Anyone)
			{ 
				_showButton = false; 
			}
			else if (_msgClose == MessageCoordinator.CanCloseBy.CurrentCOW)
			{
				if (_cow != null)
				{
					if (_cow.m_FTKPlayerID.IsLocal()) 
					{
						_showButton = false;
					}
				}
			}
			else if (_msgClose == MessageCoordinator.CanCloseBy.Initator)
			{
				if (MessageCoordinator.Instance.CurrentMsgSender() == PhotonNetwork.player.ID)
				{ 
					_showButton = false; 
				}
			}
			else if (_msgClose == MessageCoordinator.CanCloseBy.MasterClient)
			{
				if (uiStartGame.Instance.IsMasterClient)
				{ 
					_showButton = false; 
				}
			}
            else
            {
                if (m_PromptType == PromptType.MoreInfo)
                {
                    _showButton = false;
                }
            }
		}
		else
		{
			_showButton = false;
		}
		
		
		
		m_Prefab.Initialize(m_PromptType, _controllerType, _controllerModel, _showButton);
	}
	
	/// <summary>
	/// Uses the same device selection as Initialize, except that the controller check ignores
	/// m_IsUseMouse. It has no StartGame or message check, and the flag passed is whether the
	/// character is remote.
	/// </summary>
	public void InitializeActionSlot (CharacterOverworld _cow = null)
	{
		if (m_Prefab == false)
		{
			m_Prefab = Instantiate(FTKUI.Instance.m_ButtonPromptPrefab) as uiButtonPromptPrefab;
			m_Prefab.transform.SetParent(transform, false);
			m_Prefab.transform.localPosition = Vector3.zero;
			m_Prefab.transform.localScale = Vector3.one;
		}
		
		Rewired.ControllerType _controllerType = Rewired.ControllerType.Mouse;
		
		// A null _cow is treated as a local slot.
		bool _networkedACS = (_cow != null && _cow.m_FTKPlayerID.IsLocal() == false);
		ControllerModel _controllerModel = ControllerModel.Unknown;
		
		if (GameLogic.Instance.m_GameMode == GameLogic.GameMode.SinglePlayer)
		{
			_controllerType = uiStartGame.Instance.m_PromptControllerType;
			if (_controllerType == Rewired.ControllerType.Joystick)
			{
				_controllerModel = uiStartGame.Instance.m_PromptControllerModel;
			}
		}
		else if (_cow != null)
		{
			if (_cow.m_IsUseController && _cow.m_RewiredPlayer.controllers.joystickCount > 0)
			{
				_controllerType = Rewired.ControllerType.Joystick;
				
				_controllerModel = uiButtonPromptTag.NameToModel(_cow.m_RewiredPlayer.controllers.Joysticks[0].name);
			}
			else if (_cow.m_IsUseMouse)
			{
				_controllerType = Rewired.ControllerType.Mouse;
			}
		}
		else
		{
			_controllerType = uiStartGame.Instance.m_PromptControllerType;
			_controllerModel = uiStartGame.Instance.m_PromptControllerModel;
		}
		
		m_Prefab.Initialize (m_PromptType, _controllerType, _controllerModel, _networkedACS);
	}

	/// <summary>
	/// Hides the prefab's button graphic and shows the given text in its place. It does nothing
	/// before the prefab exists.
	/// </summary>
	public void OverrideDisplay (string _display)
	{
		if (m_Prefab)
		{
			if (m_Prefab.m_Button)
			{
				m_Prefab.m_Button.gameObject.SetActive (false);
			}
			
			m_Prefab.m_Text.text = _display;
		}
	}
}
