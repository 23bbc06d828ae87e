/*
 * Stages an encounter scene. It picks a layout and turns that layout's named child transforms into
 * player and enemy standing slots, then paints the background, lights and weather effects for the
 * current time of day and weather. InitializeDiorama calls _initForEncounter, which records the
 * party and enemy counts. _resetTargetQueue then builds the slot lists, the queues and the
 * per-pair attack distances that PopTarget and EnemyPopTarget hand out one at a time. Chest rooms
 * spawn a prop that EncounterOpen opens before _encounterOpenComplete settles the result.
 * Coroutines drop props in or sink character objects before destroying them, and the reset and
 * cleanup methods halt them with StopAllCoroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FullInspector;

public class Diorama : BaseBehavior
{
	/// <summary>
	/// Renderer whose material receives the time-of-day colours in _applyLighting; when it is null,
	/// _applyLighting also leaves the day and night light roots untouched.
	/// </summary>
	public Renderer m_Background;
    /// <summary>
    /// After _applyLighting only one of the day and night roots is active, chosen by whether the
    /// current time of day is Night.
    /// </summary>
    public Transform m_DayLightRoot;
    public Transform m_NightLightRoot;

    /// <summary>
    /// Main and emissive colour pairs for each time of day; when it is not raining, the current
    /// pair is written to the background's _Color and _EmissionColor.
    /// </summary>
    public Color m_DawnMain;
    public Color m_DawnEmissive;
    public Color m_MorningMain;
    public Color m_MorningEmissive;
    public Color m_MiddayMain;
    public Color m_MiddayEmissive;
    public Color m_EveningMain;
    public Color m_EveningEmissive;
    public Color m_DuskMain;
    public Color m_DuskEmissive;
    public Color m_NightMain;
    public Color m_NightEmissive;

	/// <summary>
	/// These replace the time-of-day pairs whenever it is raining: the night pair at Night, the day
	/// pair at every other time.
	/// </summary>
	public Color m_DayRainMain = Color.gray;
	public Color m_DayRainEmissive = Color.gray;
	public Color m_NightRainMain = Color.black;
	public Color m_NightRainEmissive = Color.black;

    public Color m_BackgroundColor;
	/// <summary>
	/// Maps each LayoutID to its target root and camera shots; _resetTargetQueue and
	/// GetCameraShotManager index it directly, so a layout missing from the table throws.
	/// </summary>
	public	Dictionary<LayoutID, Layout>	m_LayoutTable;
	/// <summary>
	/// Multiplies every player-to-enemy distance stored in the dummies' m_Distances.
	/// </summary>
	public float 					m_AttackDistanceScale = 1.0f;		

	public float 					m_MarkerOffset;
	public HitEffect				m_EncounterFallImpactFX;

	[NonSerialized] public SceneDiorama 	m_SceneDiorama;
	public CameraCutSequence[] 				m_CameraCutSequences;
	public TimeOfDayProperties.TimeOfDay 	m_PreviewTimeOfDay;

    public AkEventID m_StartSoundEvent = new AkEventID();
	public AkEventID m_StopSoundEvent = new AkEventID();
	public AkEventID m_StartSound2Event = new AkEventID();
	public AkEventID m_StopSound2Event = new AkEventID();
	public AkEventID m_CharacterDeathEvent = new AkEventID();

    /// <summary>
    /// Player slots still to be handed out, in order; _resetTargetQueue fills it and PopTarget
    /// consumes it from the front.
    /// </summary>
    [NonSerialized]	public List<Transform>	m_TargetQueues = new List<Transform>(GameFlowMC.gMaxPlayers);

	[NonSerialized]	private List<Transform>	m_EnemyTargetQueues = new List<Transform>(GameFlowMC.gMaxPlayers);

	/// <summary>
	/// True when the last _initForEncounter received a different player count than the call before
	/// it.
	/// </summary>
	public  bool    m_PlayerCountChanged = true;
	/// <summary>
	/// Every player slot found under the layout's target root, plus the two generated inBetween
	/// points; PopTarget reports a slot's position in this list as its ID.
	/// </summary>
	[NonSerialized]	public List<Transform>	m_PlayerTargets = new List<Transform>();
	[NonSerialized]	public List<Transform>	m_EnemyTargets	= new List<Transform>();
	/// <summary>
	/// Unnormalised vector from the player centre to the enemy centre, and the point halfway
	/// between them; _resetTargetQueue sets both.
	/// </summary>
	[NonSerialized]	public Vector3 				m_AlignmentDir;
	[NonSerialized]	public Vector3 				m_CentreOfDiorama;
					private Transform 			m_CenterPlayerTarget;
					private Transform 			m_CenterEnemyTarget;
	[NonSerialized]	public Transform 			m_ExitTarget;
	
	public	EncounterProps				m_EncounterProps;
	public	DungeonEncounterReceiver    m_DungeonEncounter;
    /// <summary>
    /// Objects destroyed by CleanUpDiorama; SpawnChest registers each chest here.
    /// </summary>
    public  List<GameObject>			m_DioramaCleanup;
	protected	LayoutID				m_LayoutID;

	/// <summary>
	/// Set when this diorama started the rain audio loop, so OnDisable knows to stop it.
	/// </summary>
	private bool    m_RainPlaying      = false;
	/// <summary>
	/// Counts from the last _initForEncounter; _getTargetQueue uses them as queue lengths and the
	/// pop methods derive indices from them.
	/// </summary>
	private int     _dioramaPlayerCount { get; set; }
	private int	    _dioramaEnemyCount  { get; set; }


    

    protected override void Awake()
    {
        base.Awake();
    }

	/// <summary>
	/// An event ID of 0 marks an unset event; each of the two start events plays independently on
	/// the overlay camera's object.
	/// </summary>
	public void StartSoundEvent()
	{
		if (m_StartSoundEvent != null && m_StartSoundEvent.m_EventID != 0)
		{
			AudioManager.Instance.AudioEvent(m_StartSoundEvent, OverlayCamera.Instance.gameObject);
		}
		if (m_StartSound2Event != null && m_StartSound2Event.m_EventID != 0)
		{
			AudioManager.Instance.AudioEvent(m_StartSound2Event, OverlayCamera.Instance.gameObject);
		}
	}

	public void StopSoundEvent()
	{
		if (m_StopSoundEvent != null && m_StopSoundEvent.m_EventID != 0)
		{
			AudioManager.Instance.AudioEvent(m_StopSoundEvent, OverlayCamera.Instance.gameObject);
		}
		if (m_StopSound2Event != null && m_StopSound2Event.m_EventID != 0)
		{
			AudioManager.Instance.AudioEvent(m_StopSound2Event, OverlayCamera.Instance.gameObject);
		}
	}

	public void CharacterDeathEvent(){
		if (m_CharacterDeathEvent != null && m_CharacterDeathEvent.m_EventID != 0){
			AudioManager.Instance.AudioEvent(m_CharacterDeathEvent, OverlayCamera.Instance.gameObject);
		}
	}

	/// <summary>
	/// Uses the layout chosen by the most recent _resetTargetQueue call.
	/// </summary>
	public CameraShotManager GetCameraShotManager()
	{
		return m_LayoutTable[m_LayoutID].m_CameraShotManager;
	}

    public virtual string GetEncounterCameraCutName()
    {
        return "Encounter";
    }

	/// <summary>
	/// Collects, in child order, every child of the layout's target root whose name contains _name.
	/// The match is case-sensitive, so callers pass "Player" and "enemy". It then makes sure two
	/// inBetween slots exist after the base slots.
	/// </summary>
	private void 	SetupTargets(LayoutID _layout, string _name, List<Transform>	_targetList)
	{
		_targetList.Clear();
		bool midFound = false;
		foreach (Transform child in m_LayoutTable[_layout].m_TargetRoot)
		{
			if (child.name.Contains(_name))
			{
				_targetList.Add(child);
				if (child.name == _name + "inBetween"){
					midFound = true;
				}
			}
		}

		// For players the first two slots found trade places, so index 0 holds the second child
		// found and index 1 the first.
		if (_name == "Player" && _targetList.Count>0)
		{
			Transform oldFirst = _targetList[0];
			_targetList[0]=_targetList[1];
			_targetList[1]=oldFirst;
		}

		// The clones are parented under the same root, so later calls find them by name, set
		// midFound and reuse them instead of cloning again. As the root's last children they
		// always follow the base slots.
		if (!midFound)
		{   
			// Both clones copy slot 0, including its DummyAttackSlide, which is then pointed
			// between two base slots.
			Transform MidPoint = 	GameObject.Instantiate(_targetList[0]);
			Transform MidPoint2 = 	GameObject.Instantiate(_targetList[0]);
			MidPoint.name = _name + "inBetween";
		    MidPoint2.name = _name + "inBetween";
			MidPoint.parent = _targetList[0].parent;
			MidPoint2.parent = _targetList[0].parent;
			DummyAttackSlide slide = MidPoint.GetComponent<DummyAttackSlide>();
			// For players the first midpoint lies between slots 0 and 1 and the second between 1
			// and 2; for enemies, between 0 and 2, then between 0 and 1. With three base slots the
			// midpoints land at indices 3 and 4.
			if (_name == "Player")
			{
				slide.SetMidPoint(_targetList[0],_targetList[1]);
			}
			else
			{
				slide.SetMidPoint(_targetList[0],_targetList[2]);
			}

			_targetList.Add(slide.transform);

			slide = MidPoint2.GetComponent<DummyAttackSlide>();
			if (_name == "Player")
			{
				slide.SetMidPoint(_targetList[1],_targetList[2]);
			}
			else
			{
				slide.SetMidPoint(_targetList[0],_targetList[1]);
			}

			_targetList.Add(slide.transform);
		}
	}    

	protected virtual void _initForEncounter(int _playerCount, int _enemyCount)
	{
		// Compares against the count stored by the previous call before that count is overwritten
		// below.
		m_PlayerCountChanged = !(_dioramaPlayerCount == _playerCount);

		// When a dungeon section is current, its counts are set as well as this diorama's.
		if( this is DioramaDungeon && DungeonScroller.Instance.m_SectionCurrent ) {
			DioramaDungeon _section = DungeonScroller.Instance.m_SectionCurrent;
			_section._dioramaPlayerCount = _playerCount;
			_section._dioramaEnemyCount	 = _enemyCount;
		}

		// The counts must be stored before _resetTargetQueue runs, because it sizes both queues
		// from them.
		_dioramaPlayerCount = _playerCount;
		_dioramaEnemyCount	= _enemyCount;
		_resetTargetQueue( EncounterSession.Instance.GetDioramaLayoutID() );
		_applyLighting();
		_applyWeather();
	}
	
	/// <summary>
	/// Chooses _count consecutive slots starting at an offset and returns the group's centre. One
	/// player takes slot 1. Two of either side take slots 3 and 4, the inBetween points. Any other
	/// count starts at slot 0. Example: two enemies take slots 3 and 4 and the centre is the
	/// average of their positions; three take slots 0 to 2 and the centre is slot 0's position.
	/// </summary>
	private void 	_getTargetQueue( bool _isPlayer, List<Transform> _targetList, int _count, ref List<Transform> _queue, ref Transform _center, out Vector3 _centerPos)
	{
		_queue.Clear();

		int _offset = 0;

		if( _isPlayer && _count == 1 ) {
			_offset = 1;
		} else if( _count == 2 ){
			_offset = 3;
		} 

		for (int i = 0; i < _count; ++i) {
			Transform _target = _targetList[_offset+i];
			if( i == 0 ) {
				// The first chosen slot becomes this side's centre target.
				_center = _target;
			}
			
			_queue.Add(_target);
		}
	
		if( _count == 1 || _count == 3 ) {
			_centerPos = _center.position;
		} else {
			_centerPos = ( _targetList[_offset].position + _targetList[_offset+1].position ) * 0.5f;
		}
	}
	
	/// <summary>
	/// Rebuilds both sides' slots and queues for the given layout, then derives the facing
	/// direction, the diorama centre and the attack distances.
	/// </summary>
	protected void _resetTargetQueue( LayoutID _layoutID ) {
        m_LayoutID = _layoutID;
        // Find returns null when the root has no Exit_target child, and GetLookAtPosition then
        // skips it.
        m_ExitTarget = m_LayoutTable[_layoutID].m_TargetRoot.Find("Exit_target");

		SetupTargets(_layoutID, "Player", m_PlayerTargets);

		Vector3 _enemyCenterPosition	= Vector3.zero;
		Vector3 _playerCenterPosition	= Vector3.zero;
		_getTargetQueue( true, m_PlayerTargets, _dioramaPlayerCount, ref m_TargetQueues, ref m_CenterPlayerTarget, out _playerCenterPosition );

		SetupTargets(_layoutID, "enemy", m_EnemyTargets);
		_getTargetQueue( false, m_EnemyTargets, _dioramaEnemyCount, ref m_EnemyTargetQueues, ref m_CenterEnemyTarget, out _enemyCenterPosition );


		m_AlignmentDir = _enemyCenterPosition - _playerCenterPosition;
		m_CentreOfDiorama = (_enemyCenterPosition + _playerCenterPosition) * 0.5f;

		// Each player dummy stores its distance to every queued enemy at that enemy's queue index,
		// and each enemy stores the same value at the player's queue index. Example: with a scale
		// of 1.5, a player and an enemy 4 units apart both store 6.
		int _playerChar = 0;
		foreach (Transform playerT in m_TargetQueues)
		{
			DummyAttackSlide playerDummyAttack = playerT.GetComponent<DummyAttackSlide>();
			
			int _enemyChar = 0;
			foreach (Transform enemyT in m_EnemyTargetQueues)
			{
				DummyAttackSlide enemyDummyAttack = enemyT.GetComponent<DummyAttackSlide>();
				float distance =  (enemyT.position-playerT.position).magnitude;
				playerDummyAttack.m_Distances[_enemyChar++] = distance * m_AttackDistanceScale;
				enemyDummyAttack.m_Distances[_playerChar] = distance * m_AttackDistanceScale;
			}
			
			_playerChar++;
		}
	}

    /// <summary>
    /// Falls back in order: the first queued enemy slot, then the exit target, then a point 100
    /// units ahead of the first player slot.
    /// </summary>
    public Vector3 GetLookAtPosition()
    {
		if (m_EnemyTargetQueues.Count > 0)
		{
			return m_EnemyTargetQueues[0].position;
		}

		if (m_ExitTarget){
            return m_ExitTarget.position;
		}

        return m_PlayerTargets[0].transform.position + (m_PlayerTargets[0].transform.forward * 100);
    }

    /// <summary>
    /// Removes the front of the player queue, which must not be empty. The index counts the slots
    /// popped before this one: with 3 players and 3 queued it is 0, then 1, then 2. The ID is the
    /// popped slot's position in m_PlayerTargets.
    /// </summary>
    public void PopTarget(out int _dioramaIndex, out int _dioramaID)
	{
        _dioramaIndex = _dioramaPlayerCount - m_TargetQueues.Count;
        Transform _target = m_TargetQueues[0];
        m_TargetQueues.RemoveAt( 0 );
	
		int _targetNumber = 0;
		foreach( Transform dummyTarget in m_PlayerTargets ) {
			if( dummyTarget == _target )
				break;
			_targetNumber++;
		}
		
		_dioramaID = _targetNumber;
	}

	public	Transform	GetTarget( int _requireTarget )
	{
		return m_PlayerTargets[_requireTarget];
	}
	
	public	Transform	GetTargetEnemy( int _requireTarget )
	{
		return m_EnemyTargets[_requireTarget];
	}
	
	/// <summary>
	/// Uses the same scheme as PopTarget, applied to the enemy queue and m_EnemyTargets.
	/// </summary>
	public void EnemyPopTarget(out int _dioramaIndex, out int _dioramaID)
	{
        _dioramaIndex = _dioramaEnemyCount - m_EnemyTargetQueues.Count;
        Transform _target = m_EnemyTargetQueues[0];
        m_EnemyTargetQueues.RemoveAt( 0 );
	
		int _targetNumber = 0;
		foreach( Transform dummyTarget in m_EnemyTargets ) {
			if( dummyTarget == _target )
				break;
			_targetNumber++;
		}
		
		_dioramaID = _targetNumber;
	}

	/// <summary>
	/// Stops this diorama's running coroutines, such as a fall or sink in progress, before
	/// resetting the dungeon encounter.
	/// </summary>
	public virtual void ResetDioramaAssets(bool _softTransition)
	{
        StopAllCoroutines();
		if (m_DungeonEncounter){
			m_DungeonEncounter.ResetDungeonEncounter(_softTransition);
		}
	}

	/// <summary>
	/// Destroys every registered cleanup object and empties the list, so the next encounter starts
	/// without them.
	/// </summary>
	public virtual void CleanUpDiorama(bool _softTransition)
	{
        StopAllCoroutines();
		foreach(var cleanupObject in m_DioramaCleanup)
			Destroy(cleanupObject);
			
		m_DioramaCleanup.Clear();
	}

	public virtual void ClearCurrentEncounterProps()
	{
		if (m_EncounterProps)
			Destroy(m_EncounterProps.gameObject);
	}

	/// <summary>
	/// Subclasses return false to skip all weather effects.
	/// </summary>
	public virtual bool IsShowWeather(){
        return true;
    }

    /// <summary>
    /// Picks at most one of chaos rain, planetary rain, plain rain or snow, and sandstorm, in that
    /// priority, and moves the chosen shared effect owned by DioramaManager to this diorama.
    /// Ambient snow is separate: it shows in snow realms when it is not raining, alongside
    /// whichever effect was chosen.
    /// </summary>
    private void _applyWeather()
    {
        if (IsShowWeather()){
            var currentRealm = GameLogic.Instance.GetGameDef().GetRainType(GameLogic.Instance.GetCurrentCOW().m_HexLand.GetRealm());
            // Snow replaces rain only where the realm's rain type is Snow.
            bool canSnow = currentRealm == WeatherManager.RainType.Snow;
            bool isRaining = GameLogic.Instance.m_WeatherManager.IsItRaining();
            var showSnowFX = canSnow && isRaining ? true : false;
            if (canSnow && !showSnowFX)
            {
                FTKHub.Instance.m_DioramaManager.m_DioramaAmbientSnowFX.transform.position = this.transform.position;
                FTKHub.Instance.m_DioramaManager.m_DioramaAmbientSnowFX.gameObject.SetActive(true);
            }

            if (GameLogic.Instance.m_WeatherManager.IsItChaosWeather())
            {
                FTKHub.Instance.m_DioramaManager.m_DioramaChaosRainFX.transform.position = this.transform.position;
                FTKHub.Instance.m_DioramaManager.m_DioramaChaosRainFX.gameObject.SetActive(true);
                AudioManager.Instance.AudioEvent("Play_amb_com_rain_lp_st");
                m_RainPlaying = true;
            }
            else if (GameLogic.Instance.m_WeatherManager.IsItPlanetaryWeather())
            {
                FTKHub.Instance.m_DioramaManager.m_DioramaPlanetaryRainFX.transform.position = this.transform.position;
                FTKHub.Instance.m_DioramaManager.m_DioramaPlanetaryRainFX.gameObject.SetActive(true);
                AudioManager.Instance.AudioEvent("Play_amb_com_rain_lp_st");
                m_RainPlaying = true;
            }
            else if (isRaining)
            {
                GameObject rainFXToUse;
                // Snow plays no rain loop, so m_RainPlaying is left unchanged on this path.
                if (showSnowFX)
                {
                    rainFXToUse = FTKHub.Instance.m_DioramaManager.m_DioramaSnowFX;
                }
                else{
                    rainFXToUse = FTKHub.Instance.m_DioramaManager.m_DioramaRainFX;
                    AudioManager.Instance.AudioEvent("Play_amb_com_rain_lp_st");
                    m_RainPlaying = true;
                }
                rainFXToUse.transform.position = this.transform.position;
                rainFXToUse.gameObject.SetActive(true);
            }
            else if (GameLogic.Instance.m_WeatherManager.m_SandStormActive &&
                     GameLogic.Instance.GetCurrentCOW().m_HexLand.GetRealm() == GridEditor.FTK_realm.ID.ParchedWaste)
            {
                // Sand shows only while a sandstorm is active and the current hex is in the
                // ParchedWaste realm.
                FTKHub.Instance.m_DioramaManager.m_DioramaSandFX.transform.position = this.transform.position;
                FTKHub.Instance.m_DioramaManager.m_DioramaSandFX.gameObject.SetActive(true);
            }
        }
    }

    public void LoadSound()
    {
    }

    public void UnloadSound()
    {
    }

    /// <summary>
    /// Hides all six shared weather effects whenever this diorama is disabled, whichever ones it
    /// turned on, and stops the rain loop only if this diorama started it. Everything is skipped
    /// when the hub or its DioramaManager is absent.
    /// </summary>
    private void OnDisable()
    {
        if( FTKHub.Instance && FTKHub.Instance.m_DioramaManager ) {
            DioramaManager _dioramaManager = FTKHub.Instance.m_DioramaManager;
            
            _dioramaManager.m_DioramaRainFX.gameObject.SetActive(false);
            _dioramaManager.m_DioramaSnowFX.gameObject.SetActive(false);
            _dioramaManager.m_DioramaAmbientSnowFX.gameObject.SetActive(false);
            _dioramaManager.m_DioramaSandFX.gameObject.SetActive(false);
            _dioramaManager.m_DioramaChaosRainFX.gameObject.SetActive(false);
            _dioramaManager.m_DioramaPlanetaryRainFX.gameObject.SetActive(false);
            if (m_RainPlaying)
            {
                AudioManager.Instance.AudioEvent("Stop_amb_com_rain_lp_st");
            }
        }
    }

    /// <summary>
    /// Inspector button that applies the preview time of day, then repaints the background so the
    /// result can be seen outside play mode.
    /// </summary>
    [FullInspector.InspectorButton]
    public void PreviewLighting()
    {
        FTKHub.Instance.m_TimeOfDayProperties.PreviewSetTimeOfDay(m_PreviewTimeOfDay);
        _applyLighting();
    }

    private void _applyLighting()
    {
        // Outside play mode, the session's active diorama is pointed at this one.
        if (!Application.isPlaying)
            EncounterSession.Instance.m_ActiveDiorama = this;

        if (m_Background != null)
        {
            Material mat = null;
            
            // In play mode, .material gives this renderer its own copy so the material asset is
            // not changed; in the editor, the shared material is edited directly.
            if (Application.isPlaying)
            {
                mat = m_Background.material;
            }
            else
            {
                mat = m_Background.sharedMaterial;
            }

            // The emissive colour set below only shows while the _EMISSION keyword is enabled.
            mat.EnableKeyword("_EMISSION");

            if (FTKHub.Instance.m_TimeOfDayProperties.m_CurrentTOD == TimeOfDayProperties.TimeOfDay.Night)
            {
                if( m_NightLightRoot )
                    m_NightLightRoot.gameObject.SetActive(true);
                if( m_DayLightRoot )
                    m_DayLightRoot.gameObject.SetActive(false);
            }
            else
            {
                if( m_NightLightRoot )
                    m_NightLightRoot.gameObject.SetActive(false);
                if( m_DayLightRoot )
                    m_DayLightRoot.gameObject.SetActive(true);
            }

            // Rain takes precedence over the per-time-of-day colours.
            if (GameLogic.Instance.m_WeatherManager.IsItRaining())
            {
                if (FTKHub.Instance.m_TimeOfDayProperties.m_CurrentTOD == TimeOfDayProperties.TimeOfDay.Night)
                {
                    mat.SetColor("_Color", m_NightRainMain);
                    mat.SetColor("_EmissionColor", m_NightRainEmissive);
                }
                else
                {
                    mat.SetColor("_Color", m_DayRainMain);
                    mat.SetColor("_EmissionColor", m_DayRainEmissive);
                }
            }
            else {
					switch( FTKHub.Instance.m_TimeOfDayProperties.m_CurrentTOD ) {
						case TimeOfDayProperties.TimeOfDay.Dawn:
							mat.SetColor("_Color",	m_DawnMain);
							mat.SetColor("_EmissionColor",	m_DawnEmissive);
							break;
						case TimeOfDayProperties.TimeOfDay.Morning:
							mat.SetColor("_Color",	m_MorningMain);
							mat.SetColor("_EmissionColor",	m_MorningEmissive);
							break;
						case TimeOfDayProperties.TimeOfDay.MidDay:
							mat.SetColor("_Color",	m_MiddayMain);
							mat.SetColor("_EmissionColor",	m_MiddayEmissive);
							break;
						case TimeOfDayProperties.TimeOfDay.Evening:
							mat.SetColor("_Color",	m_EveningMain);
							mat.SetColor("_EmissionColor",	m_EveningEmissive);
							break;
						case TimeOfDayProperties.TimeOfDay.Dusk:
							mat.SetColor("_Color",	m_DuskMain);
							mat.SetColor("_EmissionColor",	m_DuskEmissive);
							break;
						case TimeOfDayProperties.TimeOfDay.Night:
							mat.SetColor("_Color",	m_NightMain);
							mat.SetColor("_EmissionColor",	m_NightEmissive);
							break;
					}
            }
            // Refreshes global illumination so the new emissive colour reaches the scene lighting.
            m_Background.UpdateGIMaterials();
            DynamicGI.UpdateEnvironment();
        }
    }

    /// <summary>
    /// A DioramaIndoor counts as indoors unless m_ForceOutdoorLight is set. Indoors, the sun and
    /// moon lights are turned off and ambient colours and intensity come from the indoor diorama;
    /// outdoors, only the reverb changes. Both paths set the overlay camera's background colour.
    /// </summary>
    public void UpdateLighting()
    {
        //Determine if we are an outdoor diorama or an Indoor one
        bool isIndoors = false;
        if (this is DioramaIndoor)
        {
            DioramaIndoor meIndoor = (DioramaIndoor)this;
            isIndoors = !meIndoor.m_ForceOutdoorLight;
        }

        if (isIndoors)
        {
            OverlayCamera.Instance.SetReverb(OverlayCamera.ReverbType.Dungeon);
            DioramaIndoor meIndoor = (DioramaIndoor)this;
            FTKHub.Instance.m_TimeOfDayProperties.m_Sun.enabled = false;
            FTKHub.Instance.m_TimeOfDayProperties.m_RealMoonLight.enabled = false;
            RenderSettings.ambientSkyColor = meIndoor.m_SkyColor;
            RenderSettings.ambientGroundColor = meIndoor.m_GroundColor;
            RenderSettings.ambientEquatorColor = meIndoor.m_EquatorColor;
            RenderSettings.ambientIntensity = meIndoor.m_AmbientIntensity;
        }
        else
        {
            OverlayCamera.Instance.SetReverb(OverlayCamera.ReverbType.Exterior);
        }

        //Camera setup
        Camera cam = OverlayCamera.Instance.m_Camera;
        cam.backgroundColor = m_BackgroundColor;
    }

    /// <summary>
    /// Paints the background once at startup, before any encounter has set the diorama up.
    /// </summary>
    void Start()
    {
        _applyLighting();
    }	
	
	public Transform 	GetCenterTargetPlayer()
	{
		return m_CenterPlayerTarget;
	}
	
	public Transform 	GetCenterTargetEnemy()
	{
		return m_CenterEnemyTarget;
	}

	/// <summary>
	/// Slot 0 of the enemy list; InitializeDiorama spawns chest props here.
	/// </summary>
	public Transform GetDefaultEnemyTarget()
	{
		return m_EnemyTargets[0];
	}
	
	/// <summary>
	/// Returns false and leaves the camera alone when no CameraModifier is on this object.
	/// </summary>
	public bool 	ModifyCameraTransform(Transform _cam)
	{
		CameraModifier modifier = GetComponent<CameraModifier>();
		if (!modifier)
			return false;
	
		modifier.ModifyCamera(_cam);
		return true;
	}	

	/// <summary>
	/// Instantiates the skin's chest asset at the target's position and rotation, makes it the
	/// current encounter prop and registers it for cleanup. With a soft transition, the given
	/// diorama, which need not be this one, runs the fall on it.
	/// </summary>
	public void 	SpawnChest(Diorama _diorama, GridEditor.FTK_treasureChestSkins.ID _skinID, MiniHexDungeon.EncounterType _chestType, Transform _target, bool _softTransition)
	{
		EncounterChest encounter = GameObject.Instantiate(GridEditor.FTK_treasureChestSkinsDB.GetDB().GetEntry(_skinID).m_Asset, _target.position, _target.rotation) as EncounterChest;
		encounter.InitializeChest(_skinID, _chestType);
		m_EncounterProps = encounter;
		m_DioramaCleanup.Add(m_EncounterProps.gameObject);
		
		if (_softTransition){
			_diorama.FallAndSettleEncounterObject(m_EncounterProps.gameObject);
		}
	}

	/// <summary>
	/// With a prop present, chest types hand the finish to the chest's Open, which receives
	/// _encounterOpenComplete as its completion event; every other case finishes straight away. A
	/// player with the mimic whisper skill plays that ability when the chest is a mimic.
	/// </summary>
	public void EncounterOpen(FTKPlayerID _player)
	{
		EncounterSession _session = EncounterSession.Instance;
		if (m_EncounterProps != null)
		{
			CharacterOverworld _playerOverworld =  FTKHub.Instance.GetCharacterOverworldByFID(_player);
			if (_session.m_EncounterType == MiniHexDungeon.EncounterType.LockedChestMimic || _session.m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChestMimic)
			{
				if (_playerOverworld.m_CharacterStats.m_CharacterSkills.m_MimicWhisper)
				{
					_playerOverworld.GetCurrentDummy().PlayCharacterAbilityEventRPC(GridEditor.FTK_characterSkill.ID.MimicWhisper);
				}
			}

			if (_session.m_EncounterType == MiniHexDungeon.EncounterType.LockedChest || _session.m_EncounterType == MiniHexDungeon.EncounterType.LockedChestMimic
			    || _session.m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChestMimic || _session.m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChest
			    || _session.m_EncounterType == MiniHexDungeon.EncounterType.RoyalChest)
			{
				m_EncounterProps.Open(new SessionEvent<FTKPlayerID, MiniHexDungeon.EncounterType>(_encounterOpenComplete, _player, _session.m_EncounterType));
			}
            else
            {
                _encounterOpenComplete(_player, _session.m_EncounterType);
            }
        }
        else
        {
            _encounterOpenComplete(_player, _session.m_EncounterType);
        }
    }
	
	private void _encounterOpenComplete(FTKPlayerID _player, MiniHexDungeon.EncounterType _encounterType)
	{
		CharacterOverworld _playerOverworld =  FTKHub.Instance.GetCharacterOverworldByFID(_player);
        EncounterSession   _session         = EncounterSession.Instance;

		// Mimic whisper turns a mimic into its ordinary chest type here, so only an unwhispered
		// mimic removes the prop and starts a fight.
		_encounterType = _getActualEncounterType( _playerOverworld, _encounterType);

		if( _encounterType == MiniHexDungeon.EncounterType.LockedChestMimic || _encounterType == MiniHexDungeon.EncounterType.UnlockedChestMimic ) {
			ClearCurrentEncounterProps();
		}
		
		// A mini encounter that is not a dead adventurer resolves on whichever client runs this;
		// every other outcome is sent only from the master client.
		if (_encounterType == MiniHexDungeon.EncounterType.DungeonMiniEncounter && !( m_DungeonEncounter.m_EncounterObject is DungeonDeadAdventurer ))
		{
			m_DungeonEncounter.m_EncounterObject.AttemptSuccess(_playerOverworld);
		}
		else if (PhotonNetwork.isMasterClient)
		{
			if (_encounterType == MiniHexDungeon.EncounterType.LockedChestMimic || _encounterType == MiniHexDungeon.EncounterType.UnlockedChestMimic)
			{
				// The mimic's enemy ID comes from the chest database entry named by the first
				// encounter object.
				GridEditor.FTK_enemyCombat.ID _mimicID = GridEditor.FTK_treasureChestsDB.GetDB().GetEntryByStringID(_session.m_EncounterObjects[0]).m_MimicID;
				EncounterSessionMC.Instance.RPC("CommenceRevealBattle", new string[] { _mimicID.ToString() }, _player);
			}
			else
			{
				if ( _encounterType == MiniHexDungeon.EncounterType.LockedChest ||
					_encounterType == MiniHexDungeon.EncounterType.UnlockedChest ||
					_encounterType == MiniHexDungeon.EncounterType.RoyalChest  )	  			
				{
						EncounterSessionMC.Instance.CombatPlayerVictory(
							new string[] {_session.m_EncounterObjects[0]},
							new string[0],
							_player,_encounterType);
				}
				else if (_encounterType == MiniHexDungeon.EncounterType.DungeonMiniEncounter && ( m_DungeonEncounter.m_EncounterObject is DungeonDeadAdventurer ))
				{
					EncounterSessionMC.Instance.CombatPlayerVictory(
							new string[] {m_DungeonEncounter.m_EncounterObject.GetIDString()},
							new string[0],
							_player,_encounterType);
				}
			}
		}
	}

	/// <summary>
	/// Example: UnlockedChestMimic with the mimic whisper skill becomes UnlockedChest. Without the
	/// skill, or for any other type, the input is returned unchanged.
	/// </summary>
	private MiniHexDungeon.EncounterType _getActualEncounterType( CharacterOverworld _player, MiniHexDungeon.EncounterType _encounterType )
	{
		if( _encounterType == MiniHexDungeon.EncounterType.UnlockedChestMimic ) {
			if( _player.m_CharacterStats.m_CharacterSkills.m_MimicWhisper ) {
				return MiniHexDungeon.EncounterType.UnlockedChest;
			}
		} else if( _encounterType == MiniHexDungeon.EncounterType.LockedChestMimic ) {
			if( _player.m_CharacterStats.m_CharacterSkills.m_MimicWhisper ) {				
				return MiniHexDungeon.EncounterType.LockedChest; 
			}
		}
		
		return _encounterType;
	}

	/// <summary>
	/// Prepares targets, lighting and weather for the room, then sets up dummies and props by room
	/// type. Every case either calls _finishEvent directly or hands it to the encounter camera cut.
	/// Chest and mini-encounter rooms first chain their own setup step ahead of it.
	/// </summary>
	public virtual void InitializeDiorama(EncounterSession _encounterSession, MiniHexInfo _sourcePOI, MiniHexDungeon.RoomInfo _room, bool _isLastRoom, bool _softTransition, bool _snapStartCameraPos, ISessionEvent _finishEvent, bool _dungeonScroller)
    {
        // The enemy count is the number of encounter objects in the room.
        _initForEncounter(_encounterSession.m_Players.Length, _room.m_EncounterObjects.Count);

        //bug fix: For the cases where we use and existing diorama and and we need a camera position to start at because we are doing a below spawning of dummies.
        if (_snapStartCameraPos){
            OverlayCamera.Instance.ApplyStartPosition();
        }

        switch (_room.m_Type)
        {
            case MiniHexDungeon.EncounterType.UnlockedChest:
            case MiniHexDungeon.EncounterType.LockedChest:
            case MiniHexDungeon.EncounterType.UnlockedChestMimic:
            case MiniHexDungeon.EncounterType.LockedChestMimic:
            case MiniHexDungeon.EncounterType.RoyalChest:
				_encounterSession.InitPlayerDummiesForCombat(_softTransition);
				_encounterSession.CleanupEnemyDummyAvatars(_softTransition);

				// An encounter object whose name is not a chest ID falls back to treasureA.
				GridEditor.FTK_treasureChests.ID _chestDBID = GridEditor.FTK_treasureChests.ID.None;
				try
				{
					_chestDBID = (GridEditor.FTK_treasureChests.ID)Enum.Parse(typeof(GridEditor.FTK_treasureChests.ID), _room.m_EncounterObjects[0]);
				}
				catch(ArgumentException)
				{
					_chestDBID = GridEditor.FTK_treasureChests.ID.treasureA;
				
				}
				GridEditor.FTK_treasureChestSkins.ID _skin = GridEditor.FTK_treasureChestsDB.Get(_chestDBID).m_Skin;
				// The chest stands on the default enemy slot; the camera cut's event runs
				// _initializeTreasureChest, then _finishEvent.
				SpawnChest(this, _skin, _room.m_Type, GetDefaultEnemyTarget(), _softTransition);
				{
					SessionEvent<MiniHexDungeon.EncounterType> e = new SessionEvent<MiniHexDungeon.EncounterType>(_initializeTreasureChest, _room.m_Type);
					e.Add(_finishEvent);
					CameraCutManager.Instance.PlayCameraCutSequence(GetEncounterCameraCutName(), e, false);
				}
                break;
            case MiniHexDungeon.EncounterType.EmptyRoom:
                // Empty and break rooms set up player dummies without the soft transition and
                // clear the enemy dummies.
                _encounterSession.InitPlayerDummiesForCombat(false);
                _encounterSession.CleanupEnemyDummyAvatars(_softTransition);
                CameraCutManager.Instance.PlayCameraCutSequence(GetEncounterCameraCutName(), _finishEvent, false);
                break;
			// Ready rooms set up player dummies only and do not touch enemy dummies.
			case MiniHexDungeon.EncounterType.Ready:
                _encounterSession.InitPlayerDummiesForCombat(_softTransition);
                CameraCutManager.Instance.PlayCameraCutSequence(GetEncounterCameraCutName(), _finishEvent, false);
                break;
            case MiniHexDungeon.EncounterType.Break:
                _encounterSession.InitPlayerDummiesForCombat(false);
                _encounterSession.CleanupEnemyDummyAvatars(_softTransition);
                
                _encounterSession.ToggleGameTrackerMode();
                
                CameraCutManager.Instance.PlayCameraCutSequence(GetEncounterCameraCutName(), _finishEvent, false);
                break;

            // Enemy rooms skip the camera cut and finish at once; the dummy setup is told whether
            // the session's encounter index is above zero.
            case MiniHexDungeon.EncounterType.Enemy:
                _encounterSession.InitPlayerDummiesForCombat(_softTransition);
                _encounterSession.InitEnemyDummiesForCombat(FTKUtil.ListToArray(_room.m_EncounterObjects), _encounterSession.m_EncounterIndex > 0, _softTransition);
                _finishEvent.Call();
                break;

			case MiniHexDungeon.EncounterType.DungeonMiniEncounter:
				_encounterSession.InitPlayerDummiesForCombat(_softTransition);
				_encounterSession.InitEnemyDummiesForCombat(FTKUtil.ListToArray(_room.m_EncounterObjects), _encounterSession.m_EncounterIndex > 0, _softTransition);
				{
					SessionEvent<MiniHexInfo, MiniHexDungeon.RoomInfo, bool> e = new SessionEvent<MiniHexInfo, MiniHexDungeon.RoomInfo, bool>(_initializeDungeonMiniEncounter, _sourcePOI, _room, _softTransition);
					e.Add(_finishEvent);
					CameraCutManager.Instance.PlayCameraCutSequence(GetEncounterCameraCutName(), e, false);
				}
                break;
            // Unsupported types are logged but still call _finishEvent, so the caller is not left
            // waiting.
            default:
                Debug.LogError("" + _room.m_Type + " is not currently supported");
				_finishEvent.Call();
                break;
        }
    }

	/// <summary>
	/// Any exception, such as one from an absent encounter or encounter object, is reported as
	/// false.
	/// </summary>
	public bool CanPlayerSellItems()
	{
        try
        {
            return m_DungeonEncounter.m_EncounterObject.CanPlayerSellItems();
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Runs from the camera cut's event: builds the mini encounter from the room's first encounter
    /// object, then shows its name.
    /// </summary>
    private void _initializeDungeonMiniEncounter(MiniHexInfo _poi, MiniHexDungeon.RoomInfo _room, bool _softTransition) {
		m_DungeonEncounter.Initialize(this, GridEditor.FTK_dungeonMiniEncounter.GetEnum(_room.m_EncounterObjects[0]), _poi, _room, _softTransition);
		m_DungeonEncounter.m_EncounterObject.DisplayStaticName();
	}

	private void _initializeTreasureChest(MiniHexDungeon.EncounterType _encounterType)
	{
		m_EncounterProps.DisplayStaticMessage(_encounterType, false);
	}

    /// <summary>
    /// The coroutine runs on this diorama, so StopAllCoroutines in reset or cleanup cuts it short.
    /// </summary>
    public void FallAndSettleEncounterObject(GameObject _gameObject)
	{
        StartCoroutine(_fallAndSettleEncounterObjectSequence(_gameObject));
	}

    /// <summary>
    /// Each frame the object sits above its spawn point by fallHeight times the curve value at the
    /// elapsed fraction of fallTime. At 85% of fallTime the camera shakes and the impact effect
    /// plays once; with a 2 second fall, that happens at 1.7 seconds.
    /// </summary>
    private IEnumerator _fallAndSettleEncounterObjectSequence(GameObject _gameObject)
    {
        Vector3 spawnPos = _gameObject.transform.position;
        float fallHeight = VisualParams.Instance.m_DioramaEncounterFallHeight;
        float fallTime = VisualParams.Instance.m_DioramaEncounterFallTime;
		float impactTime = fallTime * .85f;
        AnimationCurve fallCurve = VisualParams.Instance.m_DioramaEncounterFallCurve;

        float currentTime = 0f;
		bool playedImpact = false;

        while (currentTime < fallTime)
        {
            currentTime += Time.deltaTime;
            float heightLerp = Mathf.Lerp(0f, fallHeight, fallCurve.Evaluate(currentTime / fallTime));
            _gameObject.transform.position = new Vector3(spawnPos.x, spawnPos.y + heightLerp, spawnPos.z);

			if (!playedImpact && currentTime >= impactTime){
				playedImpact = true;
				FTKHub.Instance.m_CameraShakeManager.CameraShake(1, OverlayCamera.Instance.m_Camera);
				if(m_EncounterFallImpactFX != null){
                    m_EncounterFallImpactFX.Play(LayerMask.NameToLayer("Overlay"),  spawnPos, Quaternion.identity, _gameObject);
                }
            }

            yield return null;
        }

        // The last frame can overshoot fallTime, so the object is snapped exactly back to the
        // spawn point.
        _gameObject.transform.position = spawnPos;
    }
	
	public	void SinkAndDeleteEncounterObjectSequence(CharacterEventListener _eventListener)
	{
        StartCoroutine(_sinkAndDeleteEncounterObjectSequence(_eventListener));
	}

	/// <summary>
	/// Freezes the animator and makes the body's rigidbodies non-kinematic, except arrows. It then
	/// lowers the object by fallDistance over fallTime and destroys it. Example: a 2 unit sink over
	/// 1 second is 1 unit down at 0.5 seconds.
	/// </summary>
	private	IEnumerator _sinkAndDeleteEncounterObjectSequence(CharacterEventListener _eventListener)
	{
        float fallTime = VisualParams.Instance.m_CombatDummySinkTime;
		float fallDistance = VisualParams.Instance.m_CombatDummySinkDistance;
		float currentTime = 0f;
		
        _eventListener.m_Animator.enabled = false;
        GameObject	_gameObject = _eventListener.gameObject;
		
        Vector3 startPos = _gameObject.transform.position;
        Vector3 endPos = new Vector3(startPos.x, startPos.y-fallDistance, startPos.z);
		
		Rigidbody[] rb = _eventListener.m_AnimRoot.GetComponentsInChildren<Rigidbody>();
		
		foreach (Rigidbody rbody in rb)
		{
			FTKArrow soft = rbody.GetComponent<FTKArrow>();
			if (!soft)
				rbody.isKinematic = false;
		}
		
        // Each frame the non-arrow bodies are put to sleep with collision detection off while the
        // transform is moved; null entries are skipped.
        while (currentTime < fallTime)
        {
            currentTime += Time.deltaTime;
			foreach (Rigidbody rbody in rb)
			{
				if (rbody!=null)
				{
					//arrows will remain kinematic
					FTKArrow soft = rbody.GetComponent<FTKArrow>();
					if (!soft)
					{
						rbody.Sleep();
						rbody.detectCollisions=false;					
					}
				} 
		    }

			// Vector3.Lerp clamps its fraction, so overshooting fallTime on the last frame still
			// ends at endPos.
			Vector3 newPos = Vector3.Lerp(startPos, endPos, currentTime / fallTime);
            _gameObject.transform.position = newPos;
            yield return null;
        }

        Destroy(_gameObject);
	}

	/// <summary>
	/// Selects an entry in m_LayoutTable.
	/// </summary>
	public enum LayoutID      {Default, Kraken, KrakenGod, EnemyBoat };
	 /// <summary>
	 /// Per-layout scene references; the children of m_TargetRoot whose names contain Player or
	 /// enemy become slots, and Exit_target becomes the exit target.
	 /// </summary>
	 public class Layout
    {
        public Transform m_TargetRoot;
        public CameraShotManager m_CameraShotManager;
        public Transform m_Others;
    }
}
