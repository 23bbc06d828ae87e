/*
 * Switches the overworld camera between front end, exploration and combat encounters.
 * InitializeSingleton publishes this object to PlayMaker globals and caches the Blur, FadeToBlack,
 * Camera and RtsCamera components and the greyscale base alpha. Later methods read those cached
 * values. EnterGame frames the map and calls EnterNormal, while EnterCombat saves the pose and
 * swaps to the overlay camera. The Start*Encounter coroutines tween blur and fade over
 * m_EncounterTransitionDuration, then send a completion event to m_FSM. A static timer, counted
 * down in Update, gates enemy taunts, and the render hooks drive overworld audio and the greyscale
 * capture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using GridEditor;

public class OverworldCamera : MonoBehaviour, OnOffManager.ISingleton
{	
	public PlayMakerFSM	    m_FSM;
    public SelectScreenCamera m_TitleCamera;
    public Camera m_OverlayCamera;
	public float		m_EncounterTransitionDuration;
	public float		m_EncounterBlurAmount;
	public FadeToBlack	m_FadeToBlack;
    public FTKCompImage m_CompImage;
    public Camera m_GreyScaleCamera;
    public RtsCamera m_RtsCamera;
    public RenderTexture m_RenderTexture;
    [System.NonSerialized]
    public bool m_FirstTime = true;
	
	[System.NonSerialized]
	public float		m_DefaultBlur;
	[System.NonSerialized]
	public float		m_DefaultDesat;
	[System.NonSerialized]
	public ColorCorrectionCurves m_ColorCorrection;
	[System.NonSerialized]
	public Blur			m_Blur;
	[System.NonSerialized]
	public Camera		m_Camera;
	/// <summary>
	/// Camera position, rotation and RtsCamera distance recorded by EnterCombat just before the
	/// world camera is disabled.
	/// </summary>
	[System.NonSerialized]
	public Vector3 		m_LastPos;
	[System.NonSerialized]
	public Quaternion 	m_LastRot;
	[System.NonSerialized]
	public float		m_LastHeight;

    public RenderTexture GetRenderTexture()
    {
        return m_RenderTexture;
    }
    public Bloom m_CameraBloom;
	public TiltShiftHdr m_CameraTiltShift;
    public SSAOPro m_CameraSSAO;
    public AntialiasingAsPostEffect m_CameraAntiAliasing;

    static OverworldCamera	gInstance;
	/// <summary>
	/// If InitializeSingleton has not set the instance, the first access searches the scene with
	/// FindObjectOfType. The result is null when no OverworldCamera exists.
	/// </summary>
	public static OverworldCamera Instance 
	{
		get 
		{
			if (gInstance == null) 
			{
				gInstance = FindObjectOfType(typeof(OverworldCamera)) as OverworldCamera;
			}
			return gInstance; 
		}
	}
	/// <summary>
	/// Static, so every instance shares it. Update counts it down, and taunting is allowed once it
	/// reaches 0 or below.
	/// </summary>
	public static float	gEnemyOverworldTauntTimer = 0f;
	
	public void InitializeSingleton()
	{
		gInstance = this;

		// Publishes this component, the overlay camera's OverlayCamera and this GameObject as
		// PlayMaker globals, so FSMs can reach them by name.
		FsmObject fsmObj = FsmVariables.GlobalVariables.GetFsmObject("compOverworldCamera");
		fsmObj.Value = this;
		fsmObj = FsmVariables.GlobalVariables.GetFsmObject("compOverlayCamera");
        fsmObj.Value = m_OverlayCamera.GetComponent<OverlayCamera>();
        fsmObj = FsmVariables.GlobalVariables.GetFsmObject("Player Camera");
		fsmObj.Value = this.gameObject;

		m_ColorCorrection = GetComponent<ColorCorrectionCurves>();
		m_DefaultBlur = 0f;
		m_Blur = GetComponent<Blur>();
		m_Camera = GetComponent<Camera>();
        m_FadeToBlack = GetComponent<FadeToBlack>();
        m_GreyScaleCamera.gameObject.SetActive(false);
        m_RtsCamera = GetComponent<RtsCamera>();
        // The greyscale camera's starting background alpha becomes the base that SetGreyScale
        // multiplies by its scale.
        m_StartBGAlpha = m_GreyScaleCamera.backgroundColor.a;
    }

    void Awake()
    {
    }

	public bool IsTimeToTaunt()
	{
		return gEnemyOverworldTauntTimer <= 0f;
	}

    
    
    float m_StartBGAlpha;

    public Plane[] m_Planes;

	void Update()
	{
        // Frustum planes are recomputed every frame from m_Camera and exposed through m_Planes.
        m_Planes = GeometryUtility.CalculateFrustumPlanes(m_Camera);

        // The taunt countdown pauses while the location menu or the encounter menu is showing.
        if(!uiLocationMenuDisplay.Instance.IsShowing() && !FTKUI.Instance.m_EncounterMenu.m_MenuOn)
			gEnemyOverworldTauntTimer -= Time.deltaTime;
	}
	
	public void ResetEnemyTauntTimer()
	{
		float overworldTauntTime = VisualParams.Instance.m_EnemyOverworldTauntTime;
		// The timer is randomized within 10% either side of the configured time; for example, 20
		// gives a value between 18 and 22.
		gEnemyOverworldTauntTimer = Random.Range(overworldTauntTime * 0.9f, overworldTauntTime * 1.1f);
	}

	public float NormalizedHeight()
	{
		// Maps the current zoom distance onto 0..1 between MinDistance and MaxDistance, without
		// clamping. With Min 10, Max 50 and current 30, the result is 0.5.
		return (m_RtsCamera._currDistance - m_RtsCamera.MinDistance) / (m_RtsCamera.MaxDistance - m_RtsCamera.MinDistance);
	}
    
	public void Capture()
	{
        
        // Created lazily at the current screen size and then reused. RenderCombatHex shares this
        // texture, so whichever runs first fixes its size and format.
        if (m_RenderTexture == null)
        {
            m_RenderTexture = new RenderTexture(Screen.width, Screen.height, 0,RenderTextureFormat.ARGB32);
        }

        // The target texture is swapped only for this one manual Render and then restored, so
        // normal on-screen rendering is unaffected.
        RenderTexture origTargetTexture = GetComponent<Camera>().targetTexture;
        GetComponent<Camera>().targetTexture =  m_RenderTexture;
        GetComponent<Camera>().Render();
        GetComponent<Camera>().targetTexture = origTargetTexture;

	}
	
	/// <summary>
	/// Toggles the world camera together with its audio listener and RTS key and mouse input. Mode
	/// methods pair it opposite SetOverlay, except EnterFrontEnd, which turns both off.
	/// </summary>
	void SetWorldCamera(bool _enable)
	{
		m_Camera = GetComponent<Camera>();
		m_Camera.enabled = _enable;
		AkAudioListener akAudioListener = GetComponent<AkAudioListener>();
		akAudioListener.enabled = _enable;
		GetComponent<RtsCameraKeys>().enabled = _enable;
		GetComponent<RtsCameraMouse>().enabled = _enable;
	}

	void SetOverlay(bool _enable)
	{
        m_OverlayCamera.gameObject.SetActive(_enable);
        AkAudioListener akAudioListener = m_OverlayCamera.GetComponent<AkAudioListener>();
		akAudioListener.enabled = _enable;
		
		if(!_enable)
		{
			m_OverlayCamera.GetComponent<OverlayCamera>().GetComponent<FTKBlendImage>().enabled = false;
		}
	}

	public void EnterCombat()
	{
		m_LastPos		= transform.position;
		m_LastRot		= transform.rotation;
		m_LastHeight	= GetComponent<RtsCamera>().Distance;


		SetOverlay(true);
		SetWorldCamera(false);

        FTK_hwSettingDB.m_CurrentSetting.ApplyRenderPath();

		// Moonlight is switched off and diorama lighting refreshed only when the active diorama
		// exists and its object is active.
		if(EncounterSession.Instance.m_ActiveDiorama != null)
        {
            if(EncounterSession.Instance.m_ActiveDiorama.gameObject.activeSelf)
            {
                FTKHub.Instance.m_TimeOfDayProperties.m_MoonLight.enabled = false;
                EncounterSession.Instance.m_ActiveDiorama.UpdateLighting();
            }
        }

		TurnOffRealmAmbient();


        //makes sure the inverets are all invisible and back to no yolk
        FTKUI.Instance.ScreenTransitionWipe();
        AudioManager.Instance.AudioEvent("Reset_Explore_VO_Volume");
    }
	
	public void EnterGame(bool _isLoadGame)
	{
        AkAudioListener akAudioListener = m_TitleCamera.GetComponent<AkAudioListener>();
        akAudioListener.enabled = false;
        m_TitleCamera.gameObject.SetActive(false);
        m_TitleCamera.m_TitleSet.gameObject.SetActive(false);

		RtsCamera rtsCam = GetComponent<RtsCamera>();
		// Center is the midpoint of the map bounds, and extent is the full bounds size times
		// m_MapBoundScale. For example, bounds 0..100 with scale 0.5 give center 50 and extent 50,
		// so the limits are 0..100.
		Vector3 center = GameLogic.Instance.m_MapMaxBounds + GameLogic.Instance.m_MapMinBounds;
		center *= 0.5f;
		Vector3 extent = GameLogic.Instance.m_MapMaxBounds - GameLogic.Instance.m_MapMinBounds;
		extent *= GameLogic.Instance.m_MapBoundScale;
		rtsCam.MinBounds = center - extent;
		rtsCam.MaxBounds = center + extent;

		// Smoothing is off only for the Follow call, so the first move to the start hex is made
		// unsmoothed, and then the previous value is restored.
		bool smoothing = rtsCam.Smoothing;
		rtsCam.Smoothing = false;
		
        rtsCam.Follow(FTKHub.Instance.m_SessionStartHex.transform, true, false);

		rtsCam.Smoothing = smoothing;

        // Starts black when the game's starting point is a dungeon, or when the saved state is
        // inside an uncleared dungeon; otherwise it starts visible.
        if(GameLogic.Instance.GetGameDef().GetStartGamePOI_MCOnly().m_MiniHexType == MiniHexInfo.MiniHexType.Dungeon)
            EnterNormal(true);
        else if(GameLogic.Instance.GetCurrentCOW().m_EnteredDungeon)
        {
            if(!GameFlow.Instance.m_DungeonEntered.IsDungeonCleared())
                EnterNormal(true);
            else
                EnterNormal(false);
        }
        else
            EnterNormal(false);
	}
	
	public void EnterFrontEnd()
	{
        AkAudioListener akAudioListener = m_TitleCamera.GetComponent<AkAudioListener>();
        akAudioListener.enabled = true;
        m_TitleCamera.gameObject.SetActive(true);
        SetWorldCamera(false);
		SetOverlay(false);

        FTK_hwSettingDB.m_CurrentSetting.ApplyRenderPath();
    }
	
	public void EnterNormal(bool _black)
	{
		SetOverlay(false);
		SetWorldCamera(true);

		// A black start hides the POI name tags and turns FadeToBlack on at brightness 0.
		if(_black)
		{
            FTKUI.Instance.m_PoiNameTags.gameObject.SetActive(false);
            m_FadeToBlack.enabled = true;
			m_FadeToBlack.m_Brightness = 0f;
		}
        else
            FTKUI.Instance.m_PoiNameTags.gameObject.SetActive(true);

        FTK_hwSettingDB.m_CurrentSetting.ApplyRenderPath();

        // Time of day comes from the round count modulo rounds per day; for example, round 7 with
        // 3 rounds per day gives 1.
        FTKHub.Instance.m_TimeOfDayProperties.HardSetTimeOfDay(GameFlow.Instance.m_RoundCount % GameFlow.Instance.RoundsPerDay);
        TurnOnAllExplorationAmbient();

        // The party death tutorial takes precedence over a single character's death. Only the
        // first character found waiting for respawn triggers it, and break ends the search.
        if (FTKHub.Instance.IsPartyDead())
        {
            if (!m_FirstTime)
                FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.PartyDeath, false, true);
        }
        else
        {
            foreach (CharacterOverworld co in FTKHub.Instance.m_CharacterOverworlds)
            {
                if (co.m_WaitForRespawn)
                {
                    //show tutorial
                    if (!m_FirstTime)
                        FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Death, false, true);
                    break;
                }
            }
        }
       
        // Exploration music starts only after the first entry, and not right after the Vexor kill
        // or while the party is dead.
        if (!m_FirstTime && !EncounterSession.Instance.IsJustFinishedKillVexor() && !FTKHub.Instance.IsPartyDead() )
        {
            AudioManager.Instance.PlayExplorationMusic();
        }

        AudioManager.Instance.AudioEvent("Set_Explore_VO_Volume");

        m_FirstTime = false;

        //makes sure the inverets are all invisible and back to no yolk
        FTKUI.Instance.ScreenTransitionWipe();
    }

	public void StartEnterEncounter()
	{
		// Each Start method passes the current Time.time, so its coroutine measures elapsed time
		// from this call.
		StartCoroutine(UpdateEnterEncounter(Time.time));
	}

	public void StartEnterEncounterDungeon()
	{
        AudioManager.Instance.AudioEvent("Play_sfx_dungeon_enter");
        StartCoroutine(UpdateEnterEncounterDungeon(Time.time));
    }
	
	public void StartExitEncounter()
	{
		StartCoroutine(UpdateExitEncounter(Time.time));
	}

    System.Collections.IEnumerator UpdateEnterEncounter(float _startTime)
	{
		// Waits out the full transition with no visual change, then signals the FSM and disables
		// RTS control.
		while(Time.time < (_startTime + m_EncounterTransitionDuration))
		{
			yield return null;
		}
		m_FSM.SendEvent("EnterEncounterComplete");
		GetComponent<RtsCamera>().enabled = false;
	}
	
	System.Collections.IEnumerator UpdateEnterEncounterDungeon(float _startTime)
	{
		m_Blur.enabled = true;
		m_FadeToBlack.enabled = true;
		
		float duration = m_EncounterTransitionDuration;
		
		while(Time.time < (_startTime + duration))
		{
			// Progress from 0 to 1 raises blur from 0 to m_EncounterBlurAmount and lowers
			// brightness from 1 to 0; halfway, blur is half the amount and brightness 0.5. End
			// values are set after the loop because the last frame can stop short of 1.
			float alpha = Mathf.Clamp01((Time.time - _startTime) / duration);
			m_Blur.blurSize = Mathf.Lerp(0f, m_EncounterBlurAmount, alpha);
			m_FadeToBlack.m_Brightness = 1f - alpha;
			yield return null;
		}
		m_FadeToBlack.m_Brightness = 0f;
		m_Blur.blurSize = m_EncounterBlurAmount;

		m_FSM.SendEvent("EnterEncounterComplete");
	}
	
	System.Collections.IEnumerator UpdateExitEncounter(float _startTime)
	{
		// FadeToBlack is turned off at once, and only the blur is tweened back down to 0.
		m_FadeToBlack.enabled = false;

		while(Time.time < (_startTime + m_EncounterTransitionDuration))
		{
			float alpha = Mathf.Clamp01( (Time.time - _startTime) / m_EncounterTransitionDuration );
			m_Blur.blurSize = Mathf.Lerp(m_EncounterBlurAmount, 0f, alpha);
			yield return null;
		}
		m_Blur.blurSize = 0f;
		// Once the blur reaches 0, it is disabled, the FSM is told, RTS control returns and any
		// running camera cut is force-stopped.
		m_Blur.enabled = false;
		m_FSM.SendEvent("ExitEncounterComplete");
		GetComponent<RtsCamera>().enabled = true;


		CameraCutManager.Instance.ForceStopCameraCut();
    }

	public void	LoadDiorama()
	{
		Diorama dioramaGO = DioramaManager.Instance.LoadDiorama(true);

		EncounterSession.Instance.OnSetDiorama(dioramaGO, true);
	}

	public void	LoadMiniDiorama()
	{
		Debug.Log("LoadMiniDiorama Error");
    }

    /// <summary>
    /// Fires the explore sound of the 11 realms listed here, not of every ID member, then adds the
    /// cloud ambience.
    /// </summary>
    public void TurnOnAllExplorationAmbient()
    {
        TurnOnRealmAmbient(FTK_realm.ID.BurningForest);
        TurnOnRealmAmbient(FTK_realm.ID.DropstoneBadlands);
        TurnOnRealmAmbient(FTK_realm.ID.GoldenPlains);
        TurnOnRealmAmbient(FTK_realm.ID.GuardianForest);
        TurnOnRealmAmbient(FTK_realm.ID.JungleFalls);
        TurnOnRealmAmbient(FTK_realm.ID.ParchedWaste);
        TurnOnRealmAmbient(FTK_realm.ID.PoisonBog);
        TurnOnRealmAmbient(FTK_realm.ID.WaterRealm);
        TurnOnRealmAmbient(FTK_realm.ID.Arctic);
        TurnOnRealmAmbient(FTK_realm.ID.VolcanicIsles);
        TurnOnRealmAmbient(FTK_realm.ID.ForestIsles);

        TurnOnCloudAmbient();
    }

    public void TurnOffRealmAmbient()
    {
        AudioManager.Instance.AudioEvent("Stop_amb_ex_all");
    }

    public void TurnOnCloudAmbient()
    {
        AudioManager.Instance.AudioEvent("Play_amb_ex_clouds_lp_m");
    }
     
    public void TurnOnRealmAmbient(FTK_realm.ID _rt)
    {
        // Looks up the realm's data and posts its m_ExploreSound string as an audio event.
        AudioManager.Instance.AudioEvent(FTK_realmDB.Get(_rt).m_ExploreSound);
    }
    public void RenderCombatHex()
    {
        //variables
        Colorful.Grayscale greyScaleComponent = GetComponent<Colorful.Grayscale>();
        // Runs every frame from OnPostRender, but renders the greyscale camera into
        // m_RenderTexture only while the Grayscale effect is enabled.
        if (greyScaleComponent.enabled)
        {

            if (m_RenderTexture == null)
            {
                m_RenderTexture = new RenderTexture(Screen.width, Screen.height, 0);
            }

            RenderTexture origTargetTexture = m_GreyScaleCamera.GetComponent<Camera>().targetTexture;
            m_GreyScaleCamera.GetComponent<Camera>().targetTexture = m_RenderTexture;
            m_GreyScaleCamera.GetComponent<Camera>().Render();
            m_GreyScaleCamera.GetComponent<Camera>().targetTexture = origTargetTexture;
        }
    }

    public void OnPreCull()
    {
        AudioManager.Instance.PreUpdateOverworldSound();
    }


    /// <summary>
    /// Unity calls OnPreCull before this camera culls and OnPostRender after it renders, so the
    /// overworld sound update brackets each rendered frame.
    /// </summary>
    public void OnPostRender()
    {
        AudioManager.Instance.UpdateOverworldSound();
        RenderCombatHex();
    }
    
    // 0 -> 1
    public void SetGreyScale(bool _enable, bool _battleMode, float _scale)
    {
        // Scale multiplies both the greyscale background alpha and the greyscale amount, up to 1
        // in battle mode and 0.5 otherwise. Scale 0.5 gives 0.5 or 0.25. Disabling leaves the
        // alpha and amount unchanged and only switches off the effect and the comp image.
        Colorful.Grayscale greyScaleComponent = GetComponent<Colorful.Grayscale>();
        greyScaleComponent.enabled = _enable;

        if (_enable)
        {
            var temp = m_GreyScaleCamera.backgroundColor;
            temp.a = m_StartBGAlpha * _scale;

            m_GreyScaleCamera.backgroundColor = temp;
            // greyscale

            if (_battleMode)
            {
                greyScaleComponent.Amount = 1f * _scale;
            }
            else
            {
                greyScaleComponent.Amount = 0.5f * _scale;
            }
        }

        m_CompImage.enabled = _enable;
    }

    public bool Is1610()
    {

        float aspect = OverworldCamera.Instance.m_Camera.aspect;

        // Returns true for any aspect below 1.65, so both 16:10 (1.6) and 4:3 (about 1.33) pass,
        // while 16:9 (about 1.78) does not.
        float aspectDif = 1.65f - aspect; // aspect ratio is 1.6

        if (aspectDif > 0)
            return true;

        return false;
    }
}
