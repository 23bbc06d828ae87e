using System;
using System.Collections.Generic;
using FullInspector;
using GridEditor;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

// One character slot of the create screen: its owner and device, name, class and ready flag.
// Made by the master as a scene object; CreatePlayer has the owner's client make the hero.
public class uiQuickPlayerCreate : FTKNetworkNonMC
{
	public FTKInputFocus m_InputFocus;
	public FTKInputFieldSelectable m_PlayerNameInput;
	public Text m_ClassText;
	public Transform m_Avatar;
	public Color m_SkinColor = new Color(0.9f, 0.75f, 0.6f);
	public Color m_HairColor = new Color(0.3f, 0.2f, 0.1f);

	[NonSerialized]
	public int m_TurnIndex;
	[NonSerialized]
	public int m_PhotonID = -1;
	[NonSerialized]
	public AssignDevice m_ClaimDevice = new AssignDevice(AssignDevice.Type.None, 0);
	[NonSerialized]
	public Player m_RewiredPlayer;
	[NonSerialized]
	public PlayerSerialize m_SerializedData;
	[NonSerialized]
	public bool m_IsReady;
	[NonSerialized]
	public FTK_playerGameStart.ID m_ClassID;

	private static int gClassCount = Enum.GetValues(typeof(FTK_playerGameStart.ID)).Length - 1;

	public static string GetCharacterName(int _slot)
	{
		return "Hero " + (_slot + 1);
	}

	// Data: slot, name and the saved player when resuming.
	public void OnPhotonInstantiate(PhotonMessageInfo _info)
	{
		object[] data = m_PhotonView.instantiationData;
		m_TurnIndex = (int)data[0];
		m_PlayerNameInput.text = (string)data[1];
		if (!string.IsNullOrEmpty((string)data[2]))
		{
			m_SerializedData = SerializationHelpers.DeserializeFromContent<PlayerSerialize, FullSerializerSerializer>((string)data[2]);
		}
		SetClass((FTK_playerGameStart.ID)(m_TurnIndex % gClassCount));
		transform.SetParent(uiStartGame.Instance.m_CreateCharacterRoot.m_CreateUITargets[m_TurnIndex], false);
		transform.localPosition = Vector3.zero;
		uiStartGame.Instance.RegisterUI(this);
	}

	public void AssignPhotonID(int _photonID, AssignDevice.Type _type, int _deviceID, bool _allClients)
	{
		if (_allClients)
		{
			RPCAllSelf("AssignPhotonIDRPC", _photonID, _type, _deviceID);
		}
		else
		{
			AssignPhotonIDRPC(_photonID, _type, _deviceID);
		}
	}

	// The owner's client gives the slot a player of its own; a controller claim brings its joystick.
	[PunRPC]
	public void AssignPhotonIDRPC(int _photonID, AssignDevice.Type _type, int _deviceID)
	{
		m_PhotonID = _photonID;
		m_ClaimDevice = new AssignDevice(_type, _deviceID);
		m_IsReady = GameLogic.Instance.IsSinglePlayer();
		if (_photonID != PhotonNetwork.player.ID)
		{
			return;
		}
		List<Player> unused = uiStartGame.Instance.GetUnusedRewiresPlayers();
		m_RewiredPlayer = unused.Count > 0 ? unused[0] : ReInput.players.GetPlayer(m_TurnIndex);
		if (_type == AssignDevice.Type.Controller)
		{
			m_RewiredPlayer.controllers.AddController(ControllerType.Joystick, _deviceID, true);
			m_InputFocus.m_RewiredPlayer = m_RewiredPlayer;
		}
	}

	public void OnNextClass()
	{
		RPCAllSelf("SetClassRPC", (int)(m_ClassID + 1) % gClassCount);
	}

	[PunRPC]
	public void SetClassRPC(int _classID)
	{
		SetClass((FTK_playerGameStart.ID)_classID);
	}

	private void SetClass(FTK_playerGameStart.ID _classID)
	{
		m_ClassID = _classID;
		m_ClassText.text = _classID.ToString();
	}

	public void OnReady()
	{
		RPCAllSelf("SetReadyRPC", !m_IsReady);
	}

	[PunRPC]
	public void SetReadyRPC(bool _ready)
	{
		m_IsReady = _ready;
		uiStartGame.Instance.OnPlayerReady();
	}

	public void CreatePlayer(int _turnIndex, HexLandID _startHexID)
	{
		RPC_Client("CreatePlayerRPC", new FTKPlayerID(0, m_PhotonID), _turnIndex, _startHexID);
	}

	// A saved hero reports back through PlayerClientCreatedRPC once its state is restored.
	[PunRPC]
	public void CreatePlayerRPC(int _turnIndex, HexLandID _startHexID)
	{
		if (m_SerializedData != null)
		{
			m_SerializedData.Deserialize(PhotonNetwork.player.ID, false);
			return;
		}
		Color mainColor = VisualParams.Instance.m_ChatColors[_turnIndex % VisualParams.Instance.m_ChatColors.Length];
		CharacterOverworld cow = FTKHub.Instance.CreatePlayerDeserialize(_turnIndex, PhotonNetwork.player.ID, m_PlayerNameInput.text, (int)m_ClassID, _startHexID.m_BigIndex, _startHexID.m_SmallIndex, mainColor, m_SkinColor, m_HairColor, false, FTK_playerGameStart.SkinType.None, FTK_customizeHelmet.ID.None, FTK_customizeBackpack.ID.None, FTK_customizeArmor.ID.None);
		// A new hero has no saved state: its stats hand out the class's starting kit instead.
		cow.m_CharacterStats.m_IsDeserializing = false;
		cow.m_CharacterStats.StateDataDeserializeDone();
		PlayerClientCreatedRPC(_startHexID);
	}

	[PunRPC]
	public void PlayerClientCreatedRPC(HexLandID _startHexID)
	{
		uiStartGame.Instance.RPC("CreatePlayerFinishedRPC", _startHexID);
	}
}
