using System;
using System.Collections;

using Steamworks;
using UnityEngine;
using ExitGames.Client.Photon;
using GridEditor;
using Newtonsoft.Json;
public class GameStart : MonoBehaviour
{
    //============ FIELDS ====================
    //---PUBLIC FIELDS---
    public FTKHub m_FTKHub;
    public Transform m_GUIMain;
    public GameObject m_LightRig;

    [NonSerialized] public float m_SessionStartTime;

    //---PRIVATE FIELDS---
    private AutoDetectState m_AutoDetectState = AutoDetectState.Off;
    static private GameStart gGameStart = null;

    private float m_Timer;
    private float m_DeltaTime;

    
    // Use this for initialization
    void Start()
    {
        m_GUIMain.gameObject.SetActive(false);

        // video demo hooks
        GameLogic.Instance.CheckLoadGame();

        if (Application.isEditor)
        {
            Application.SetStackTraceLogType(LogType.Warning, StackTraceLogType.ScriptOnly);
        }
        else
        {
            Application.SetStackTraceLogType(LogType.Warning, StackTraceLogType.None);
        }

        FTKGameStats.Inst = new FTKGameStats();

        GridEditor.TableManager tableMgr = GridEditor.TableManager.Instance;

        // build and game info logging        
        _logBuildAndGameInfo();

        FTK_hwSettingDB.GetDB().InitQualityLevel();

        m_FTKHub.Initialize();
        Instantiate(m_LightRig);

        OverworldCamera.Instance.EnterFrontEnd();
        AudioManager.Instance.LoadPreferences();

        uiOptionsMenu optionMenu = uiOptionsMenu.Instance;

        m_SessionStartTime = Time.realtimeSinceStartup;

        PublishPlatform publishPlatform = PublishPlatform.Instance; //force startup

        UpdatePlayerProperties();
    }

    public void AfterPublishPlatformInit()
    {
        GameCache.Cache.Initialize();
    }

    private void _logBuildAndGameInfo()
    {
        // version
        try
        {
            string bitVer = FTKVersion.Instance.Is32BitBuild() ? "32bit" : "64bit";
            Debug.Log("[GameStart] VERSION: " + FTKVersion.Instance.GetVersionFull() + " " + bitVer);
        }
        catch (System.Exception)
        {
            Debug.Log("[GameStart] VERSION: Could not get version - likely in editor");
        }
        
        // command line args
        Debug.Log("[GameStart] Args: " + string.Join(" ", System.Environment.GetCommandLineArgs()));

        // unity define symbols
        #if UNITY_STANDALONE_WIN
            Debug.Log("[GameStart] UNITY_STANDALONE_WIN");
        #endif
        #if FTK_RELEASE
            Debug.Log("[GameStart] FTK_RELEASE");
        #endif
        #if DEBUG_FTK_UI
            Debug.Log("[GameStart] DEBUG_FTK_UI");
        #endif
        #if PUBLISH_STEAM
            Debug.Log("[GameStart] PUBLISH_STEAM");
        #endif
        #if VERBOSE_LOG
            Debug.Log("[GameStart] VERBOSE_LOG");
        #endif

        // input file
        string inputFileInfo = "[GameStart] FILE INPUT:\r\n" + JsonConvert.SerializeObject(IO.PCEnvironment.Arguments.InputFile.GetAll(), Formatting.Indented);
        Debug.Log(inputFileInfo);
    }

    public string GetUserName()
    {
        return PublishPlatform.Instance.GetPersonaName();
    }

    public void UpdatePlayerProperties()
    {
        PhotonNetwork.playerName = Instance.GetUserName();
        ExitGames.Client.Photon.Hashtable p = new ExitGames.Client.Photon.Hashtable();
        PhotonNetwork.SetPlayerCustomProperties(p);
    }

    public static GameStart Instance
    {
        get
        {
            if (gGameStart == null)
                gGameStart = GameObject.FindObjectOfType<GameStart>();
            return gGameStart;
        }

    }

    public void Update()
    {
        if (!OverworldCamera.Instance.m_Camera.enabled)
        {
            return;
        }

        if (!uiOptionsMenu.Instance.m_DisplayOptions.m_RunAutoDetect)
        {
            return;
        }

        if (uiOptionsMenu.Instance.IsPaused)
            return;

        if (uiOptionsMenu.Instance.m_DisplayOptions.m_CustomRes.isOn)
        {
            //we know that we tried to go with our custom res and found out that it's not working.
            //therefore, we will go back to standard resolution and redo the auto-detect
            if (!uiOptionsMenu.Instance.m_DisplayOptions.m_AlreadyTryStandardRes)
            {
                uiOptionsMenu.Instance.m_DisplayOptions.m_AlreadyTryStandardRes = true;
                uiOptionsMenu.Instance.m_DisplayOptions.ToggleCustomRes(false);

                uiOptionsMenu.Instance.m_DisplayOptions.m_CustomRes.isOn = false;
                uiOptionsMenu.Instance.m_DisplayOptions.UpdateResolution(true);

                return;
            }
        }

        if (uiOptionsMenu.Instance.m_DisplayOptions.m_CustomPost.isOn)
        {
            //we know that we tried to go with our custom post and since it's not working we just flip it off
            uiOptionsMenu.Instance.m_DisplayOptions.ToggleCustomPost(false);
            uiOptionsMenu.Instance.m_DisplayOptions.m_CustomPost.isOn = false;

            return;
        }

        if (m_AutoDetectState == AutoDetectState.Off)
        {
            m_AutoDetectState = AutoDetectState.On;

            m_DeltaTime = Time.deltaTime;
            //start wait for next check
            m_Timer = Time.realtimeSinceStartup + 3;
        }
        else
        {
            m_DeltaTime = Time.deltaTime * 0.5f + m_DeltaTime * 0.5f;

            if (Time.realtimeSinceStartup >= m_Timer)
            {
                float FPS = 1.0f / m_DeltaTime;

                if (FPS < 30)
                {
                    if (m_AutoDetectState == AutoDetectState.On)
                    {
                        m_AutoDetectState = AutoDetectState.Down;
                    }
                    else if (m_AutoDetectState == AutoDetectState.Up)
                    {
                        //keep toggling up and down between us and when we toggle down we leave the auto-detect
                        uiOptionsMenu.Instance.m_DisplayOptions.TurnOffAutoDetect();
                        m_AutoDetectState = AutoDetectState.Off;
                    }

                    if (uiOptionsMenu.Instance.m_DisplayOptions.m_SettingIndex == 0)
                    {
                        uiOptionsMenu.Instance.m_DisplayOptions.TurnOffAutoDetect();
                        m_AutoDetectState = AutoDetectState.Off;
                    }
                    else
                    {
                        m_Timer = Time.realtimeSinceStartup + 3;
                        uiOptionsMenu.Instance.m_DisplayOptions.m_SettingIndex -= 1;

                        Debug.Log("FPS = " + FPS + ". Step down to " + QualitySettings.names[uiOptionsMenu.Instance.m_DisplayOptions.m_SettingIndex]);

                        uiOptionsMenu.Instance.m_DisplayOptions.UpdateResolution(true);
                        GridEditor.FTK_hwSettingDB.SetCurrentLevel(GridEditor.FTK_hwSetting.GetEnum(QualitySettings.names[uiOptionsMenu.Instance.m_DisplayOptions.m_SettingIndex]));
                    }
                }
                else
                {
                    if (m_AutoDetectState == AutoDetectState.On)
                    {
                        m_AutoDetectState = AutoDetectState.Up;
                    }
                    else if (m_AutoDetectState == AutoDetectState.Down)
                    {
                        //keep toggling up and down between us and when we toggle down we leave the auto-detect
                        m_AutoDetectState = AutoDetectState.Off;
                        uiOptionsMenu.Instance.m_DisplayOptions.TurnOffAutoDetect();
                    }


                    if (uiOptionsMenu.Instance.m_DisplayOptions.m_SettingIndex == (QualitySettings.names.Length - 1))
                    {
                        m_AutoDetectState = AutoDetectState.Off;
                        uiOptionsMenu.Instance.m_DisplayOptions.TurnOffAutoDetect();
                    }
                    else
                    {
                        m_Timer = Time.realtimeSinceStartup + 3;
                        uiOptionsMenu.Instance.m_DisplayOptions.m_SettingIndex += 1;

                        Debug.Log("FPS = " + FPS + ". Step up to " + QualitySettings.names[uiOptionsMenu.Instance.m_DisplayOptions.m_SettingIndex]);

                        uiOptionsMenu.Instance.m_DisplayOptions.UpdateResolution(true);
                        GridEditor.FTK_hwSettingDB.SetCurrentLevel(GridEditor.FTK_hwSetting.GetEnum(QualitySettings.names[uiOptionsMenu.Instance.m_DisplayOptions.m_SettingIndex]));
                    }
                }
            }

        }



    }

    private void OnApplicationQuit()
    {
        if (uiStartGame.Instance.m_GameStarted && FTKGameStats.Inst.m_GameStartTime != 0)
        {
            FTKGameStats.Inst.SendEndSession();
        }
    }

    //============ ENUMS ====================
    enum AutoDetectState
    {
        Off,
        On,
        Up,
        Down
    }
}
//============ NON-MONO OBJECTS ====================
public class UserPlatformID
{
    public UserPlatformID()
    {
    }

    public UserPlatformID(string _userId, string _platformID)
    {
        m_UserID = _userId;
        m_PlatformID = _platformID;
    }

    public string m_UserID;
    public string m_PlatformID;
}
//==================================================
public class QuestDestInfo
{
	public QuestDestInfo(QuestLogicBase _q, HexLandID _hid)
	{
		m_HexLand = _hid.GetHexLand();
		m_CameraPan = true;
		bool _hidden = false;
		
		if (m_HexLand.m_POI)
		{
			if (m_HexLand.m_POI.m_Hidden)
			{
				_hidden = true;
			}
		}
		else if (_q.HasQuestDefID() && _q.m_QuestDef is SingleQuestDefBase)
		{
			SingleQuestDefBase _q2 = _q.m_QuestDef as SingleQuestDefBase;
			if (_q2.m_HiddenDestination)
			{
				_hidden = true;
			}
		}

		if (_q.HasQuestDefID())
		{
			m_CameraPan = !_q.m_QuestDef.m_NoCameraPan;
		}

		if (_hidden)
		{
			if (_q.HasQuestDefID() && _q.m_QuestDef is SingleQuestDefBase && ((SingleQuestDefBase)_q.m_QuestDef).m_RevealIfHidden)
			{
				m_CameraPanPos = m_HexLand.transform.position;
				m_Hidden = false;
				m_RevealPOI = true;
			}
			else
			{
				try
				{
					m_CameraPanPos = FTKHex.Instance.m_RealmAverageCenters[_q.m_DestStageIndex][m_HexLand.m_HexInfo.m_Realm];
				}
				catch (System.Exception e)
				{
					Debug.LogError("Realm average center not found: " + e.Message);
				}
				m_Hidden = true;
			}
		}
		else
		{
			m_CameraPanPos = m_HexLand.transform.position;
			m_Hidden = false;
		}
	}
	public HexLand m_HexLand;
	public Vector3 m_CameraPanPos;
	public bool m_Hidden;
	public bool m_CameraPan;
	public bool m_RevealPOI;
}
