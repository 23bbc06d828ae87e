/*
 * Central audio controller that turns game requests into Wwise calls: posted events, Music states,
 * switches and RTPC values. Instance finds the scene's AudioManager on first use and caches it.
 * Update pushes the volume fields to RTPCs and PlayerPrefs whenever they differ from the last
 * pushed values, and LoadPreferences forces that push. Combat music works as a level machine:
 * StartCombatMusic restarts a PlayMaker FSM, the Combat*Update methods check the victory flags and
 * send the FSM events, and _setBattleLevel builds the Music state name. Ambient volumes need
 * PreUpdateOverworldSound to clear the per-realm distances, m_RealmHexDist to be refilled, and
 * then UpdateOverworldSound.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using FullInspector;
using GridEditor;

public class AudioManager : BaseBehavior {

	/// <summary>
	/// Cache for Instance. It is filled lazily by the getter, not in Awake.
	/// </summary>
	private static AudioManager _gInstance;
	
	// Volume
	[InspectorRange( 0f, 100f )]
	public float m_MusicVolume;
	[InspectorRange( 0f, 100f )]
	public float m_FXVolume;
	public bool m_IsGame = true;
	public float m_DefaultMusicVolume = 100;
	public float m_DefaultFXVolume = 100;
	/// <summary>
	/// PlayerPrefs keys. LoadPreferences reads them and Update writes them back whenever a volume
	/// changes.
	/// </summary>
	private static string PREF_MUSIC_VOLUME = "Music_Volume";
	private static string PREF_FX_VOLUME = "FX_Volume";

	// Events
	public AkEventID m_GameStartMusic;
	public AkEventID m_CloudDisappearSound;
	public AkEventID m_ArrowHit;
	public AkEventID m_ArrowMiss;
	public AkEventID m_TextChangeSound;

	#region Music

	public FTK_realm.ID m_Realm;

	// Combat Music
	[NonSerialized, HideInInspector]
	public BattleLevel m_BattleLevel;
	public Dictionary<BattleLevel, int> m_BattleLevelTable = new Dictionary<BattleLevel, int>();
	/// <summary>
	/// Awake disables this FSM and StartCombatMusic restarts it. It receives the StepUp,
	/// PlayerVictory, EnemyVictory and TotalDefeat events sent below.
	/// </summary>
	public PlayMakerFSM m_CombatFSM;
	/// <summary>
	/// Volumes last sent to Wwise. Update compares them with the public fields, so the RTPC calls
	/// and PlayerPrefs writes happen only when a value changed.
	/// </summary>
	float m_LastMusicVolume;
	float m_LastFXVolume;
	/// <summary>
	/// Set by SetCombatPlayerVictory and SetCombatEnemyVictory, and cleared by StartCombatMusic.
	/// CheckCombatStatus turns them into FSM events, and player victory wins if both are set.
	/// </summary>
	bool m_CombatPlayerVictory = false;
	bool m_CombatEnemyVictory = false;
	
	[NonSerialized]
	public float m_HeightRTPC;

	/// <summary>
	/// Seconds to wait after a dungeon fight ends before PlayDungeonMusic sets the dungeon Music
	/// state.
	/// </summary>
	static readonly float DUNGEON_MUSIC_DELAY = 5f;
	#endregion
	#region SFX

	public Dictionary<FTK_realm.GroundMaterial, AkFootStepID> m_FootSteps = new Dictionary<FTK_realm.GroundMaterial, AkFootStepID>();

	public Dictionary<FTK_realm.GroundMaterial, AkBodyFallID> m_BodyFall = new Dictionary<FTK_realm.GroundMaterial, AkBodyFallID>();
	/// <summary>
	/// AssignWeaponImpactSound indexes these tables directly, so a weapon type without an entry
	/// throws KeyNotFoundException.
	/// </summary>
	public Dictionary<Weapon.WeaponType, AkEventID> m_WeaponImpactOneHand = new Dictionary<Weapon.WeaponType, AkEventID>();
	public Dictionary<Weapon.WeaponType, AkEventID> m_WeaponImpactTwoHands = new Dictionary<Weapon.WeaponType, AkEventID>();

	/// <summary>
	/// Guard flags so repeated play requests don't restart a travel loop, and stop events are
	/// posted only while a loop is marked as playing.
	/// </summary>
	[NonSerialized]
	private bool m_BoatMoveSoundPlaying = false;
	[NonSerialized]
	private bool m_AirshipMoveSoundPlaying = false;

	#endregion

	#region Stingers

	public Dictionary<LootLevel, AkEventID> m_LootStingerLevels = new Dictionary<LootLevel, AkEventID>();
	/// <summary>
	/// Health ratios used by CombatMidUpdate: music rises to High when all health is below 0.7 or
	/// any player's health is below 0.1.
	/// </summary>
	public float m_CombatTenseHealth = 0.7f;
	public float m_CombatCriticalHealth = 0.1f;

	public AkEventID m_FocusSound = new AkEventID();

	#endregion

	#region Real Time Parameters

	/// <summary>
	/// Smoothing weight for the ambient RTPCs: each update moves a value this fraction toward its
	/// target. For example, 0.8 takes a value from 0 toward 50 to 40, then to 48.
	/// </summary>
	public float m_RTPCSpeed = 0.8f;
	/// <summary>
	/// Distance samples per realm. PreUpdateOverworldSound clears them and UpdateOverworldSound
	/// reads them. Awake creates one list for every realm ID so indexing never fails.
	/// </summary>
	[NonSerialized]
	public Dictionary<FTK_realm.ID, List<float>> m_RealmHexDist = new Dictionary<FTK_realm.ID, List<float>>();
	/// <summary>
	/// One weight per distance sample, rebuilt on each UpdateOverworldSound call as the padded
	/// maximum distance minus the sample.
	/// </summary>
	[NonSerialized]
	public Dictionary<FTK_realm.ID, List<float>> m_RealmHexScale = new Dictionary<FTK_realm.ID, List<float>>();
	/// <summary>
	/// Smoothed ambient volume per realm as a percentage. This is the value sent to Wwise.
	/// </summary>
	[NonSerialized]
	public Dictionary<FTK_realm.ID, float> m_RealmRTPC = new Dictionary<FTK_realm.ID, float>();

	#endregion

	/// <summary>
	/// Returns null while no AudioManager exists in the scene, and searches again on each access
	/// until one is found.
	/// </summary>
	public static AudioManager Instance
    {
        get
        {
            if( _gInstance == null )
            {
                _gInstance = FindObjectOfType<AudioManager>();
            }
            return _gInstance;
        }
    }

	#region Enums

	/// <summary>
	/// None has no case of its own in _setBattleLevel, so it takes that method's default score.
	/// </summary>
	public enum BattleLevel
	{
		None = -1,

		Encounter = 0,
		Low,
		Mid,
		High,
		End,
		EndDefeat,
		EndTotalDefeat,
		ArenaEncounter
	}

	public enum CombatLevel
	{
		None = -1,

		Easy = 0,
		Normal,
		Boss,
		HarazuelArrival,
		Naval,
		Arena,
	}

	public enum LootLevel
	{
		Small = 0,
		Medium,
		Big
	}

	#endregion

	#region Unity Methods

	/// <summary>
	/// Disables the combat FSM so combat music can't run before StartCombatMusic. It also gives
	/// every realm ID its own entries in the three realm dictionaries.
	/// </summary>
	protected override void Awake() {
		base.Awake();

		if (m_CombatFSM)
		{
			m_CombatFSM.enabled = false;
		}

		foreach ( object o in Enum.GetValues( typeof(FTK_realm.ID) ) )
		{
			m_RealmHexDist[(FTK_realm.ID)o] = new List<float>(20);
			m_RealmHexScale[(FTK_realm.ID)o] = new List<float>(20);
			m_RealmRTPC[(FTK_realm.ID)o] = 0f;
		}

		m_HeightRTPC = 0f;
	}

	/// <summary>
	/// Loads the saved volumes, falling back to the inspector defaults.
	/// </summary>
	public void LoadPreferences()
	{
		m_MusicVolume = PlayerPrefs.GetFloat( PREF_MUSIC_VOLUME, m_DefaultMusicVolume );
		m_FXVolume = PlayerPrefs.GetFloat( PREF_FX_VOLUME, m_DefaultFXVolume );

		// Volumes range from 0 to 100, so -1 never matches. The next Update therefore sends both
		// values to Wwise and saves them again.
		m_LastMusicVolume = -1;
		m_LastFXVolume = -1;
	}

	// Use this for initialization
	void Start () {
		// Only the game scene plays start music. Instances with m_IsGame cleared stay silent at
		// start.
		if (m_IsGame)
		{
			AudioEvent( m_GameStartMusic );
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Sends each volume change to its master-volume RTPC once, and stores it right away so the
		// slider setting persists.
		if ( m_LastMusicVolume != m_MusicVolume )
		{
			AkSoundEngine.SetRTPCValue("MUSIC_MASTER_VOLUME", m_MusicVolume);
			m_LastMusicVolume = m_MusicVolume;
			PlayerPrefs.SetFloat( PREF_MUSIC_VOLUME, m_MusicVolume );
		}

		if ( m_LastFXVolume != m_FXVolume )
		{
			AkSoundEngine.SetRTPCValue("SFX_MASTER_VOLUME", m_FXVolume);
			m_LastFXVolume = m_FXVolume;
			PlayerPrefs.SetFloat( PREF_FX_VOLUME, m_FXVolume );
		}
	}

	#endregion

	#region Music Methods

	/// <summary>
	/// Silences music, travel loops, rain, realm ambience and diorama sound in one call.
	/// </summary>
	public void StopAllSound()
	{
		StopMainMenuMusic();
		SetInGameMusic( false );

		StopBoatMoveSound();
		PlayAirShipMoveSound( false );
		// Clears the rain flag after posting the stop, so the weather code can start rain sound
		// again later.
		if (GameLogic.Instance.m_WeatherManager.m_IsRainSoundOn)
		{
			AudioEvent((int)AK.EVENTS.STOP_AMB_EX_SPC_RAIN);
			GameLogic.Instance.m_WeatherManager.m_IsRainSoundOn = false;
		}

		OverworldCamera.Instance.TurnOffRealmAmbient();

		AudioEvent("Stop_all_diorama_sound");
	}

	public void SetInGameMusic( bool _en )
	{
		if ( _en )
		{
			AkSoundEngine.PostEvent("Play_Music", this.gameObject);
			AkSoundEngine.SetState( "Music", "new_game_start" );
		} else
		{
			AkSoundEngine.PostEvent("Stop_Music", this.gameObject);
		}
	}

	public void MainMenuToGameStartMusic()
	{
		StartCoroutine( MainMenuToGameStartMusicSequence() );
	}

	/// <summary>
	/// Stops the menu ambience first and waits 0.35 seconds before posting Play_Music and the
	/// new_game_start state.
	/// </summary>
	IEnumerator MainMenuToGameStartMusicSequence()
	{
		StopMainMenuMusic();

		yield return new WaitForSeconds(0.35f);

		SetInGameMusic( true );
	}

	/// <summary>
	/// Resets the encounter's music info and both victory flags before the FSM runs, so earlier
	/// results don't end the new fight at once.
	/// </summary>
	public void StartCombatMusic( AudioManager.BattleLevel _battleLevel = AudioManager.BattleLevel.Low )
	{
		EncounterSession.Instance.InitializeCombatMusicInfo();
		_setBattleLevel( _battleLevel );
		m_CombatPlayerVictory = false;
		m_CombatEnemyVictory = false;
		// Disabling and then re-enabling makes the FSM go through an enable even when it was
		// already running from a previous fight.
		m_CombatFSM.enabled = false;
		m_CombatFSM.enabled = true;
	}

	public void PlayDungeonMusic()
	{
		string combat_event;

		// Endless dungeon mode uses one fixed state. Other dungeons build "dungeon_" plus the
		// music state from their database entry.
		if (GameLogic.Instance.GetGameDef().m_ModeType == GameDefinitionBase.ModeType.EndlessDungeon) 
			combat_event = "dungeon_endless_dungeon";
		else
		{
			FTK_dungeonEncounter.ID dungeon_id = EncounterSession.Instance.GetCurrentDungeon();
			FTK_dungeonEncounter current_dungeon = FTK_dungeonEncounterDB.Get(dungeon_id);

			combat_event = "dungeon_" + current_dungeon.m_MusicState;
		}

		AkSoundEngine.SetState("Music", combat_event);
		Debug.Log("Dungeon Music: "+combat_event);
	}

	public void SetCombatPlayerVictory()
	{
		m_CombatPlayerVictory = true;
	}

	public void SetCombatEnemyVictory()
	{
		m_CombatEnemyVictory = true;
	}

	/// <summary>
	/// Raises Low to Mid once the enemy has attacked or two rounds have passed. Arena fights never
	/// step up here.
	/// </summary>
	public void CombatLowUpdate()
	{
		if ( !CheckCombatStatus() )
		{
			if (EncounterSession.Instance.m_CombatDifficultyLevel != CombatLevel.Arena && (EncounterSession.Instance.m_HasEnemyAttacked || EncounterSession.Instance.m_CombatRoundCount >= 2))
			{
				// Resets the round counter so CombatMidUpdate's own two-round check starts over.
				// For example, step up at round 2, then two more rounds reach High.
				EncounterSession.Instance.m_CombatRoundCount = 0;
				_setBattleLevel( BattleLevel.Mid );
				m_CombatFSM.SendEvent( "StepUp" );
			}
		}
	}

	/// <summary>
	/// Raises Mid to High after two more rounds, when all health is below m_CombatTenseHealth, or
	/// when any player is below m_CombatCriticalHealth.
	/// </summary>
	public void CombatMidUpdate()
	{
		if ( !CheckCombatStatus() )
		{
			if (EncounterSession.Instance.m_CombatDifficultyLevel != CombatLevel.Arena && (EncounterSession.Instance.m_CombatRoundCount >= 2 || EncounterSession.Instance.IsAllHealthBelow(m_CombatTenseHealth) || EncounterSession.Instance.IsAnyPlayerHealthBelow(m_CombatCriticalHealth)))
			{
				_setBattleLevel( BattleLevel.High );
				m_CombatFSM.SendEvent( "StepUp" );
			}
		}
	}

	// Returns true for victory/defeat
	public bool CheckCombatStatus()
	{
		// Player victory is checked first, so if both flags are set the FSM gets PlayerVictory.
		if ( m_CombatPlayerVictory )
		{
			m_CombatFSM.SendEvent( "PlayerVictory" );
			return true;
		} else if ( m_CombatEnemyVictory )
		{
			// Total defeat only when every character waits for respawn. An empty character list
			// also counts as total defeat.
			bool allDead = true;
			foreach (CharacterOverworld c in FTKHub.Instance.m_CharacterOverworlds)
			{
				if (!c.m_WaitForRespawn)
				{
					allDead = false;
					break;
				}
			}
			if (allDead)
			{
				m_CombatFSM.SendEvent("TotalDefeat");
			}
			else
			{
				m_CombatFSM.SendEvent("EnemyVictory");
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// High is the top combat level, so from here the only change is to an end state.
	/// </summary>
	public void CombatHiUpdate()
	{
		CheckCombatStatus();
	}

	public void CombatPlayerVictory()
	{
		_setBattleLevel( BattleLevel.End );

		// The end score plays first and dungeon music returns after DUNGEON_MUSIC_DELAY. A Vexor
		// kill in a dungeon skips the return.
		if ( EncounterSession.Instance.m_EncounterLocation == EncounterSessionMC.EncounterLocation.Dungeon && !EncounterSession.Instance.IsKillVexorBattle() )
		{
			StartCoroutine( TriggerDungeonMusicDelay( DUNGEON_MUSIC_DELAY ) );
		}
	}

	public void CombatEnemyVictory()
	{
		_setBattleLevel( BattleLevel.EndDefeat );

		if (EncounterSession.Instance.m_EncounterLocation == EncounterSessionMC.EncounterLocation.Dungeon)
		{
			StartCoroutine( TriggerDungeonMusicDelay( DUNGEON_MUSIC_DELAY ) );
		}
	}


	public void CombatTotalDefeat()
	{
		_setBattleLevel( BattleLevel.EndTotalDefeat );
	}

	IEnumerator TriggerDungeonMusicDelay( float _sec )
	{
		yield return new WaitForSeconds( _sec );

		PlayDungeonMusic();
	}

	public void PlayArenaEncounter()
	{
		_setBattleLevel( BattleLevel.ArenaEncounter );
	}

	public void PlayEnemyEncounter()
	{
		_setBattleLevel( BattleLevel.Encounter );
	}

	/// <summary>
	/// Builds the Music state as base + "_" + score. The base comes from the encounter's
	/// CombatLevel and the score from the requested level. For example, Boss with Mid gives
	/// "combat_3_med". Easy and None use "combat_1".
	/// </summary>
	void _setBattleLevel( BattleLevel _lvl )
	{
		CombatLevel combatLevel = EncounterSession.Instance.GetCombatMusicLevel();

		string base_string = string.Empty;
		string score_level = string.Empty;

		switch (combatLevel)
		{
		case CombatLevel.Normal:
			base_string = "combat_2";
			break;
		case CombatLevel.Boss:
			base_string = "combat_3";
			break;
		case CombatLevel.HarazuelArrival:
			base_string = "combat_harazuel_arrival";
			break;
		case CombatLevel.Naval:
			base_string = "combat_naval";
			break;
		case CombatLevel.Arena:
			base_string = "combat_arena";
			break;
		default:
			base_string = "combat_1";
			break;
		}

		// Arena uses numbered scores, and Encounter falls to "neutral" here.
		if (combatLevel == CombatLevel.Arena)
		{
			// Arena scores
			switch (_lvl) {
			case BattleLevel.ArenaEncounter:
				score_level = "arrival";
				break;
			case BattleLevel.Low:
				score_level = "1";
				break;
			case BattleLevel.Mid:
				score_level = "2";
				break;
			case BattleLevel.High:
				score_level = "3";
				break;
			// m_BattleLevel still holds the level before this call, so an arena win after High
			// gives "combat_arena_3_end".
			case BattleLevel.End:
				switch (m_BattleLevel)	// Peek at the old battle stat
				{
				case BattleLevel.Mid:
					score_level = "2_end";
					break;
				case BattleLevel.High:
					score_level = "3_end";
					break;
				default:
					score_level = "1_end";
					break;
				}
				break;
			case BattleLevel.EndDefeat:
				// fall through on purpose
			case BattleLevel.EndTotalDefeat:
				score_level = "end_total_defeat";
				break;
			default:
				score_level = "neutral";
				break;
			}
		}

		else
		{
			// non-arena scores
			switch (_lvl)
			{
			case BattleLevel.Encounter:
				score_level = "encounter";
				break;
			case BattleLevel.Low:
				score_level = "low";
				break;
			case BattleLevel.Mid:
				score_level = "med";
				break;
			case BattleLevel.High:
				score_level = "high";
				break;
			case BattleLevel.End:

				// Vexor assets play a different ending score
				if (EncounterSession.Instance.IsKillVexorBattle())
				{
					score_level = "end_vexor_defeated";
				}
				else
				{
					score_level = "end";
				}
				break;
			case BattleLevel.EndDefeat:
				score_level = "end_defeat";
				break;
			case BattleLevel.EndTotalDefeat:
				score_level = "end_total_defeat";
				break;
			// ArenaEncounter and None outside the arena play the encounter score.
			default:
				score_level = "encounter";
				break;
			}
		}

		// Stored only after the switch, because the arena End case reads the previous value.
		m_BattleLevel = _lvl;
		AkSoundEngine.SetState( "Music", base_string + "_" + score_level );
	}



	public void PlayHarauelExplode()
	{
		AkSoundEngine.SetState( "Music", "harazuel_explode" );
	}

	public void PlayCreditMusic()
	{
		AkSoundEngine.SetState( "Music", "endgame_credits" );
	}

	public void PlayFanFareMusic()
	{
		AkSoundEngine.SetState( "Music", "end_fanfare" );
	}

	/// <summary>
	/// Chaos weather takes priority over night, and night over the realm's own state. The realm
	/// state is the database music event in lower case.
	/// </summary>
	public void PlayExplorationMusic()
	{
		if ( GameLogic.Instance.m_WeatherManager.IsItChaosWeather() )
		{
			AkSoundEngine.SetState( "Music", "explore_high_chaos" );
		}
		else if (FTKHub.Instance.m_TimeOfDayProperties.IsItNight())
		{
			AkSoundEngine.SetState( "Music", "explore_nightfall" );
		} else
		{
			string state = GridEditor.FTK_realmDB.Get( m_Realm ).m_MusicEvent.ToLower();
			AkSoundEngine.SetState( "Music", state );
		}
	}

	/// <summary>
	/// Switching realm immediately re-picks the exploration Music state.
	/// </summary>
	public void ChangeRealm( FTK_realm.ID _rl )
	{
		m_Realm = _rl;
		PlayExplorationMusic();
	}

	public void StopMainMenuMusic()
	{
		AkSoundEngine.PostEvent( "Stop_menu_amb_plains_lp", this.gameObject );
	}
	#endregion

	#region SFX Methods

	public void ArrowMissEvent( GameObject _go = null )
	{
		if ( _go == null )
		{
			_go = this.gameObject;
		}
		AudioEvent( m_ArrowMiss, _go );
	}

	public void AudioEventPlaymaker( string _eventName, GameObject _go = null )
	{
		AudioEvent( _eventName, _go );
	}

	/// <summary>
	/// A null GameObject makes the event play on the manager's own object. The int and AkEventID
	/// overloads below behave the same way.
	/// </summary>
	public void AudioEvent( string _eventName, GameObject _go = null )
	{
		if ( _go == null )
		{
			_go = this.gameObject;
		}
		AkSoundEngine.PostEvent( _eventName, _go );
	}

	/// <summary>
	/// The ID is cast to uint for Wwise, so a negative int wraps to a large unsigned ID.
	/// </summary>
	public void AudioEvent( int _eventID, GameObject _go = null )
	{
		if ( _go == null )
		{
			_go = this.gameObject;
		}
		AkSoundEngine.PostEvent( (uint)_eventID, _go );
	}

	public void AudioEvent( AkEventID _eventID, GameObject _go = null )
	{
		if ( _go == null )
		{
			_go = this.gameObject;
		}
		AkSoundEngine.PostEvent( (uint)_eventID.m_EventID, _go );
	}

	public void MainMenuButtonClick()
	{
		AkSoundEngine.PostEvent( "Play_gui_main_menu_click", this.gameObject );
	}

	public void MainMenuButtonOver()
	{
		AkSoundEngine.PostEvent( "Play_gui_main_menu_highlight", this.gameObject );
	}

	#endregion

	#region Wwise Methods

	public void SetState( string _state, string _val )
	{
		AkSoundEngine.SetState( _state, _val );
	}

	public void SetSwitch( string _group, string _val, GameObject _go )
	{
		AkSoundEngine.SetSwitch(_group, _val, _go);
	}

	public void SetSwitch( uint _group, uint _val, GameObject _go )
	{
		AkSoundEngine.SetSwitch( _group, _val, _go );
	}

	public void GetSwitch( uint _group, GameObject _go, out AKRESULT _res, out uint _switch )
	{
		_res = AkSoundEngine.GetSwitch( _group, _go, out _switch );
	}

	/// <summary>
	/// Prepares a transform for Wwise: it gets a trigger collider, a kinematic rigidbody without
	/// gravity and an environment-aware AkGameObj. It can then overlap triggers without being moved
	/// by physics.
	/// </summary>
	public static void CheckAddAkSoundComponents( Transform _trn )
	{
		Collider c = _trn.GetComponent<Collider>();
		if ( c == null )
		{
			SphereCollider sphereCollider = _trn.gameObject.AddComponent<SphereCollider>();
			sphereCollider.radius = 0.1f;
			sphereCollider.isTrigger = true;
		} else
		{
			// An existing collider is turned into a trigger rather than replaced. An existing
			// Rigidbody or AkGameObj keeps its settings.
			c.isTrigger = true;
		}

		Rigidbody rb = _trn.GetComponent<Rigidbody>();
		if ( rb == null )
		{
			rb = _trn.gameObject.AddComponent<Rigidbody>();
			rb.useGravity = false;
			rb.isKinematic = true;
		}

		AkGameObj a = _trn.gameObject.GetComponent<AkGameObj>();
		if ( a == null )
		{
			a = _trn.gameObject.AddComponent<AkGameObj>();
			a.isEnvironmentAware = true;
		}
	}
	#endregion



	//WEAPON IMPACTS
	#region Weapon Impacts

	public void AssignWeaponImpactSound( Weapon _weapon )
	{
		// The one-hand sound is set first as a fallback. It stays when no database entry matches
		// this prefab or the hand count is neither 1 nor 2.
		_weapon.m_ImpactSound = m_WeaponImpactOneHand[_weapon.m_WeaponType];

		FTK_weaponStats2DB weaponDB = FTK_weaponStats2DB.GetDB();
		// do have sound override here?
		if (_weapon.m_ImpactSoundOverride != null && _weapon.m_ImpactSoundOverride.m_EventID != 0)
		{
			_weapon.m_ImpactSound = _weapon.m_ImpactSoundOverride;
		}
		else
		{		
			// Linear scan for the stats entry whose prefab is this weapon. The break stops at the
			// first match.
			foreach ( FTK_weaponStats2 weaponStats in weaponDB.m_Array )
			{
				if ( weaponStats.m_Prefab == _weapon )
				{
					if ( weaponStats.m_WeaponHands == 1 )
					{
						_weapon.m_ImpactSound = m_WeaponImpactOneHand[_weapon.m_WeaponType];
					} else if ( weaponStats.m_WeaponHands == 2 )
					{
						_weapon.m_ImpactSound = m_WeaponImpactTwoHands[_weapon.m_WeaponType];
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Looks up stats by item ID instead of scanning. If the hand count is neither 1 nor 2,
	/// m_ImpactSound is left as it was.
	/// </summary>
	public void AssignWeaponImpactSound( Weapon _weapon, FTK_itembase.ID _wid )
	{
		if (_weapon.m_ImpactSoundOverride != null && _weapon.m_ImpactSoundOverride.m_EventID != 0)
		{
			_weapon.m_ImpactSound = _weapon.m_ImpactSoundOverride;
		}
		else
		{
			FTK_weaponStats2 ws = FTK_weaponStats2DB.Get(_wid);
			if (ws.m_WeaponHands == 1)
			{
				_weapon.m_ImpactSound = m_WeaponImpactOneHand[_weapon.m_WeaponType];
			}
			else if (ws.m_WeaponHands == 2)
			{
				_weapon.m_ImpactSound = m_WeaponImpactTwoHands[_weapon.m_WeaponType];
			}
		}
	}
	#endregion

	#region Stingers

	/// <summary>
	/// Throws KeyNotFoundException if the stinger table has no entry for the level.
	/// </summary>
	public void PlayLootStinger( LootLevel _lootLevel )
	{
		AudioEvent( m_LootStingerLevels[_lootLevel] );
	}

	public void PlayFocusSound()
	{
		AudioEvent( m_FocusSound );
	}

	#endregion

	#region Real Time Properties

	/*
	 * Whenever you are in a different realm, an RTPC controls the volume of that realm's ambience.
	 * The "hex distance" is a measure of your distance to other realms.
	 * 
	 * For now, the method of determining an RTPC value for any realm is:
	 * * (Max Hex Distance) - (This realm's Hex Distance)
	 * * Normalize all realms to a sum of 100
	 */
	public void PreUpdateOverworldSound()
	{
		// Empties only the distance lists. The scale lists are cleared later, inside
		// UpdateOverworldSound.
		foreach ( FTK_realm.ID id in m_RealmHexDist.Keys )
		{
			m_RealmHexDist[id].Clear();
		}
	}

	/// <summary>
	/// Weights each realm by the sum of (padded max distance − sample) over its samples, turns the
	/// sums into percentages and smooths them. Example: A=[1] and B=[3] give a max of 3.03 and
	/// weights of 2.03 and 0.03, about 98.5% and 1.5%.
	/// </summary>
	public void UpdateOverworldSound()
    {
		// Store max hex distance in max_distsum
		float max_distsum = float.NegativeInfinity;
		foreach ( FTK_realm.ID id in m_RealmHexDist.Keys )
		{
			foreach ( float f in m_RealmHexDist[id] )
			{
				if ( f > max_distsum )
				{
					max_distsum = f;
				}
			}
		}
		// The 1% padding keeps the farthest sample's weight positive when distances are positive.
		// With no samples the max stays at negative infinity, but no weights are built.
		max_distsum *= 1.01f;

		foreach ( FTK_realm.ID id in m_RealmHexDist.Keys )
		{
			m_RealmHexScale[id].Clear();
			foreach ( float f in m_RealmHexDist[id] )
			{
				m_RealmHexScale[id].Add( max_distsum - f );
			}
		}

		// Normalize the hex scales and convert them into RTPC values
		Dictionary<FTK_realm.ID, float> m_RealmRTPCRaw = new Dictionary<FTK_realm.ID, float>();
		{
			// Normalize and sum the hex scales
			float rtpc_norm = 0;
			foreach ( FTK_realm.ID id in m_RealmHexDist.Keys )
			{
				// A realm with no samples sums to 0 and so moves toward 0% volume.
				float rtpc_sum = 0f;
				foreach ( float f in m_RealmHexScale[id] )
				{
					rtpc_sum += f;
				}
				m_RealmRTPCRaw[id] = rtpc_sum;
				rtpc_norm += rtpc_sum;
			}

			// Normalize all values and convert to a ratio
			foreach ( FTK_realm.ID id in m_RealmHexDist.Keys )
			{
				// Each realm's share of the total weight as a percentage. If no distances were
				// added, the total is 0 and the current value is kept.
				float new_rtpc = rtpc_norm > 0f ? m_RealmRTPCRaw[id] / rtpc_norm : m_RealmRTPC[id] / 100f;
				new_rtpc *= 100f;

				// Exponential smoothing with m_RTPCSpeed. With 0.8, a realm at 10% and a 60%
				// target becomes 50%.
				m_RealmRTPC[id] = m_RealmRTPC[id] * ( 1f - m_RTPCSpeed ) + m_RTPCSpeed * new_rtpc;
			}

			// Send all values outside
			AkSoundEngine.SetRTPCValue( "AMB_BURNING_FOREST_VOLUME", m_RealmRTPC[FTK_realm.ID.BurningForest] );
			AkSoundEngine.SetRTPCValue( "AMB_DROPSTONE_BADLANDS_VOLUME", m_RealmRTPC[FTK_realm.ID.DropstoneBadlands] );
			AkSoundEngine.SetRTPCValue( "AMB_GOLDEN_PLAINS_VOLUME", m_RealmRTPC[FTK_realm.ID.GoldenPlains] );
			AkSoundEngine.SetRTPCValue( "AMB_GUARDIAN_FOREST_VOLUME", m_RealmRTPC[FTK_realm.ID.GuardianForest] );
			AkSoundEngine.SetRTPCValue( "AMB_JUNGLE_VOLUME", m_RealmRTPC[FTK_realm.ID.JungleFalls] );
			AkSoundEngine.SetRTPCValue( "AMB_PARCHED_WASTE_VOLUME", m_RealmRTPC[FTK_realm.ID.ParchedWaste] );
			AkSoundEngine.SetRTPCValue( "AMB_SEA_VOLUME", m_RealmRTPC[FTK_realm.ID.WaterRealm] );
			// Arctic and Tundra share one snow RTPC, driven by the louder of the two.
			float snow_volume = Mathf.Max(
				m_RealmRTPC[FTK_realm.ID.Arctic], m_RealmRTPC[FTK_realm.ID.Tundra]);
			AkSoundEngine.SetRTPCValue( "AMB_SNOW_VOLUME", snow_volume);
			AkSoundEngine.SetRTPCValue( "AMB_SWAMP_VOLUME", m_RealmRTPC[FTK_realm.ID.PoisonBog]);
			AkSoundEngine.SetRTPCValue("Amb_Forest_Isles_Volume", m_RealmRTPC[FTK_realm.ID.ForestIsles]);
			AkSoundEngine.SetRTPCValue("Amb_Volcanic_Isles_Volume", m_RealmRTPC[FTK_realm.ID.VolcanicIsles]);
		}

		// Maps camera zoom to 0 at the minimum distance and 100 at the maximum, then smooths it
		// like the realm values before driving the high-clouds ambience.
		float cc_height_to_audio_ratio = (OverworldCamera.Instance.m_RtsCamera.Distance - OverworldCamera.Instance.m_RtsCamera.MinDistance) / (OverworldCamera.Instance.m_RtsCamera.MaxDistance - OverworldCamera.Instance.m_RtsCamera.MinDistance);
		cc_height_to_audio_ratio *= 100f;
		m_HeightRTPC = m_HeightRTPC * ( 1f - m_RTPCSpeed ) + m_RTPCSpeed * cc_height_to_audio_ratio;
		AkSoundEngine.SetRTPCValue( "AMB_HIGH_CLOUDS_VOLUME", m_HeightRTPC );
	}

	#endregion
	#region Chat System

	public void TextEnterSound()
	{
		// Goes through the int overload, so the event plays on the manager's object.
		AudioManager.Instance.AudioEvent( m_TextChangeSound.m_EventID );
	}

	#endregion
	#region GUI
	
	public void PlayInvalidActionSound()
	{
		AudioEvent( "Play_gui_ex_invalid_action" );
	}


	#endregion


	#region Travel

	/// <summary>
	/// Starts the boat loop only on the first call. Later calls do nothing until StopBoatMoveSound
	/// clears the flag.
	/// </summary>
	public void PlayBoatMoveSound( BoatPrefab _bp )
	{
		if (!m_BoatMoveSoundPlaying)
		{
			_bp.PlayMoveSound();
			m_BoatMoveSoundPlaying = true;
		}
	}

	/// <summary>
	/// Posts the stop even when no loop is marked as playing.
	/// </summary>
	public void StopBoatMoveSound()
	{
		AudioEvent( "Stop_sfx_ship_all_lps" );
		m_BoatMoveSoundPlaying = false;
	}

	/// <summary>
	/// Posts start or stop only on a change of state, so repeated calls with the same value do
	/// nothing.
	/// </summary>
	public void PlayAirShipMoveSound( bool _en )
	{
		if ( _en )
		{
			if ( !m_AirshipMoveSoundPlaying )
			{
				AudioEvent( "Play_sfx_airship_travel_start" );
				m_AirshipMoveSoundPlaying = true;
			}
		} else if ( m_AirshipMoveSoundPlaying )
		{
			AudioEvent( "Stop_sfx_airship_travel_stop" );
			m_AirshipMoveSoundPlaying = false;
		}
	}

	#endregion
}
