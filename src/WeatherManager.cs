/*
 * Runs the shared global weather (sun, rain, chaos, planetary), a timed storm across every hex,
 * and lightning strikes during rain. UpdateTurnMC picks each turn's weather. A weather game state
 * comes first, then full chaos, then the Disciple scourge, and otherwise a countdown clock. Each
 * change is broadcast through RPCAllSelf to SetNewGlobalWeather, which switches the per-hex rain
 * effects and starts TransitionRain to fade m_TransitionAlpha and refresh lighting. The weather
 * and both clocks are serialized, and StateDataDeserializeDone reapplies the weather after a load.
 * Lightning holds the round with SetWaitRound until UnleashLightning calls ResumeWaitRound.
 */
using Newtonsoft.Json.Linq;
using Photon;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GridEditor;

public class WeatherManager : GameLogicManagerBase 
{
    public enum EnviroDamageType
    {
        None = 0,
        Cold = 1,
    };

	public enum GlobalWeatherType
	{
		Sun = 0,
		Rain = 1,
		Chaos = 2,
		Planetary = 3,
	};
	
	public enum StormType
	{
		None = 0,
		Sandstorm = 1,
		Blizzard = 2
	};

	[FTKSerialize] public GlobalWeatherType m_CurrentGlobalWeather = GlobalWeatherType.Sun;
	/// <summary>
	/// Turns left before the weather is rolled again; UpdateTurnMC decrements it and sets it to 0
	/// while chaos or the Disciple scourge forces the weather.
	/// </summary>
	[FTKSerialize] public int m_GlobalWeatherClock = 0;
	/// <summary>
	/// Storm countdown: 0 means no storm is running, and a storm ends in the turn this counts down
	/// to 0.
	/// </summary>
	[FTKSerialize] public int m_SandStormClock = 0;
	[FTKSerialize] public bool m_SandStormActive = false;
	public float m_ChanceOfLightning;
	public LightningEffect m_LightningPrefab = null;
	public Vector2 m_LightningCountRange;
	public float m_LightningDistanceToPlayer;
	public float m_TransitionTimeTotal = 5f;
	/// <summary>
	/// Ratio of m_TransitionTime to m_TransitionTimeTotal, clamped to 0..1; with a total of 5, 2.5
	/// seconds into a fade-in gives 0.5.
	/// </summary>
	public float m_TransitionAlpha = 0f;
	private float m_TransitionTime = 0f;
	[NonSerialized] public bool m_IsInTransition = false;

	public TimeOfDayProperties.LightingValues m_DaytimeRainLighting;
	public TimeOfDayProperties.LightingValues m_NighttimeRainLighting;
	public TimeOfDayProperties.LightingValues m_ChaosRainLighting;
	public TimeOfDayProperties.LightingValues m_PlanetaryRainLighting;

	[NonSerialized] public bool m_IsRainSoundOn = false;

	public enum RainType
	{
		None,
		Normal,
		Snow,
	}

	public override void InitializeMC( GameDefinition _gameDef, bool _isLoadGame )
	{
		// The integer overload of Random.Range excludes the max, so the first roll comes after 4
		// to 7 turns.
		m_GlobalWeatherClock = UnityEngine.Random.Range (4, 8);
		m_IsInTransition = false;
		RPCAllSelf( "SetNewGlobalWeather", new object[]{m_CurrentGlobalWeather, false});
	}

	public override void StateDataDeserializeDone()
	{
		base.StateDataDeserializeDone();
		// Forcing replays the hex effects and the fade for the loaded weather even though it
		// already matches, with the previous weather treated as Sun.
		RPCAllSelf( "SetNewGlobalWeather", new object[]{m_CurrentGlobalWeather, true});
	}

	private IEnumerator TransitionRain( bool _toggle, GlobalWeatherType _fromWeatherType )
	{
		if( _toggle == true )
		{
			bool playRainSound = true;

			// A game definition that overrides the rain type to Snow keeps the rain sound off.
			if( GameLogic.Instance.GetGameDef().m_OverrideRainType == true && GameLogic.Instance.GetGameDef().m_RainType == RainType.Snow )
			{
				playRainSound = false;
			}

			if( playRainSound == true )
			{
				AudioManager.Instance.AudioEvent( (int)AK.EVENTS.PLAY_AMB_EX_SPC_RAIN );
				m_IsRainSoundOn = true;
			}

			m_IsInTransition = true;
			m_TransitionTime = 0f;
			// Fade-in: the time rises from 0 to the total over frames and refreshes lighting each
			// frame.
			while( m_TransitionTime < m_TransitionTimeTotal )
			{
				m_TransitionTime += Time.deltaTime;
				m_TransitionAlpha = Mathf.Clamp01( m_TransitionTime / m_TransitionTimeTotal );
				FTKHub.Instance.m_TimeOfDayProperties.CheckUpdateLighting();
				yield return null;
			}
		}
		else
		{
			m_IsInTransition = true;
			// Fade-out starts fully faded in and counts down to 0.
			m_TransitionTime = m_TransitionTimeTotal;
			while( m_TransitionTime > 0 )
			{
				m_TransitionTime -= Time.deltaTime;
				m_TransitionAlpha = Mathf.Clamp01( m_TransitionTime / m_TransitionTimeTotal );
				FTKHub.Instance.m_TimeOfDayProperties.CheckUpdateLighting();
				yield return null;
			}

			// After the fade, the hex effect for the weather being left is switched off again; a
			// previous weather of Sun matches no branch.
			if( _fromWeatherType == GlobalWeatherType.Rain )
			{
				GlobalRainToggle( false );
			}
			else if( _fromWeatherType == GlobalWeatherType.Chaos )
			{
				GlobalChaosRainToggle( false );
			}
			else if( _fromWeatherType == GlobalWeatherType.Planetary )
			{
				GlobalPlanetaryRainToggle( false );
			}

			if( m_IsRainSoundOn == true )
			{
				m_IsRainSoundOn = false;
				AudioManager.Instance.AudioEvent( (int)AK.EVENTS.STOP_AMB_EX_SPC_RAIN );
			}
		}
		// The final clamp leaves the alpha at 1 after a fade-in and 0 after a fade-out, even if
		// the last frame overshot.
		m_IsInTransition = false;
		m_TransitionAlpha = Mathf.Clamp01( m_TransitionTime / m_TransitionTimeTotal );
		FTKHub.Instance.m_TimeOfDayProperties.CheckUpdateLighting();
	}

	public bool IsInTransition()
	{
		return m_IsInTransition;
	}

	[PunRPC]
	public void StormToggle( bool _toggle )
	{
		foreach( HexInfo currentHexInfo in FTKHex.Instance.m_HexInfos )
		{
			currentHexInfo.EnableStorm( _toggle );
		}

		// Only the master client resets the clock, while every client records whether the storm is
		// active.
		if( _toggle == false && PhotonNetwork.isMasterClient )
		{
			m_SandStormClock = 0;
		}

		m_SandStormActive = _toggle;
	}

	public void GlobalChaosRainToggle(GlobalWeatherType pWeather)
	{
		// True only for Chaos, so any other weather turns chaos rain off.
		this.GlobalChaosRainToggle(pWeather == GlobalWeatherType.Chaos);
	}

	public void GlobalChaosRainToggle( bool _toggle )
	{
		foreach( HexInfo currentHexInfo in FTKHex.Instance.m_HexInfos )
		{
			currentHexInfo.EnableChaosRain( _toggle );
		}
	}

	public void GlobalPlanetaryRainToggle(GlobalWeatherType pWeather)
	{
		this.GlobalPlanetaryRainToggle(pWeather == GlobalWeatherType.Planetary);
	}

	public void GlobalPlanetaryRainToggle( bool _toggle )
	{
		foreach( HexInfo currentHexInfo in FTKHex.Instance.m_HexInfos )
		{
			currentHexInfo.EnablePlanetaryRain( _toggle );
		}
	}

	public void GlobalRainToggle(GlobalWeatherType pWeather)
	{
		this.GlobalRainToggle(pWeather == GlobalWeatherType.Rain);
	}

	public void GlobalRainToggle( bool _toggle )
	{
		foreach( HexInfo currentHexInfo in FTKHex.Instance.m_HexInfos )
		{
			currentHexInfo.EnableRain( _toggle );
		}
	}

	[PunRPC]
	public void SetNewGlobalWeather( GlobalWeatherType _weather, bool _forceUpdate )
	{
		// Unchanged weather is ignored unless forced.
		if( m_CurrentGlobalWeather != _weather || _forceUpdate )
		{
			GlobalWeatherType prevWeather = m_CurrentGlobalWeather;
			if(_forceUpdate)
			{
				prevWeather = GlobalWeatherType.Sun;
			}

			m_CurrentGlobalWeather = _weather;

			// Despite its name, this holds whether the new weather is not Sun, and it sets the
			// fade direction: true fades in.
			bool wasRainNotSun = m_CurrentGlobalWeather != GlobalWeatherType.Sun;
			// Each toggle enables only its matching type, so Chaos gives EnableRain(false),
			// EnableChaosRain(true) and EnablePlanetaryRain(false).
			GlobalRainToggle(m_CurrentGlobalWeather);
			GlobalChaosRainToggle(m_CurrentGlobalWeather);
			GlobalPlanetaryRainToggle(m_CurrentGlobalWeather);
			StartCoroutine( TransitionRain( wasRainNotSun, prevWeather ) );
			
			// Any weather other than Sun ends a storm.
			if( m_CurrentGlobalWeather != GlobalWeatherType.Sun )
			{
				StormToggle( false );
			}
		}
	}

	private void ApplyLightning()
	{
		// Lightning only happens while the overworld camera is active; the round is held until
		// UnleashLightning finishes.
		if( FTKHub.Instance.m_OverworldCamera.gameObject.activeSelf )
		{
			GameLogic.Instance.SetWaitRound();

			// This is the float overload, and the cast truncates, so a range of (1,4) mostly
			// yields 1 to 3 and yields 4 only at exactly the max.
			int currentRunningLightningCount = (int)UnityEngine.Random.Range( m_LightningCountRange.x, m_LightningCountRange.y );
			StartCoroutine( UnleashLightning( currentRunningLightningCount ) );
		}
	}

	private IEnumerator UnleashLightning( int _count )
	{
		while( _count > 0 )
		{
			// If no hex is found, the strike is skipped but still counts against the total.
			HexLand randomHL = FTKHex.Instance.GetRandomHexNearPlayers(
					m_LightningDistanceToPlayer, 0f, true, true,
					false, true, false, FTK_realm.ID.None, null );
			if( randomHL != null )
			{
				GameObject lightningEffect = PhotonNetwork.InstantiateSceneObject( m_LightningPrefab.name,
						randomHL.transform.position, Quaternion.identity, 0, null );

				if( randomHL.m_POI == null && !randomHL.IsWater() && UnityEngine.Random.value < 0.35 )
				{
				}

				// Strikes run one at a time: the loop waits until the networked effect object is
				// destroyed, which makes the Unity reference compare equal to null.
				while( lightningEffect != null )
				{
					yield return null;
				}
			}
			
			--_count;
			yield return null;
		}

		// Releases the hold set in ApplyLightning.
		GameLogic.Instance.ResumeWaitRound();
	}

	private void CheckRain()
	{
		if( m_CurrentGlobalWeather == GlobalWeatherType.Rain )
		{
			// m_ChanceOfLightning is the probability for each call, from 0 to 1.
			if( UnityEngine.Random.value < m_ChanceOfLightning )
			{
				ApplyLightning();
			}
		}
	}

	public override void UpdateTurnMC( GameDefinition _gameDef, bool _isNewRound )
	{
		// An active weather game state overrides every other rule and leaves both clocks
		// untouched.
		GameStateWeather weatherState = _gameDef.GetActiveGameState<GameStateWeather>();
		if(weatherState != null)
		{
			if(this.m_CurrentGlobalWeather != weatherState.m_GlobalWeather)
			{
				RPCAllSelf("SetNewGlobalWeather", new object[]{weatherState.m_GlobalWeather, false});
			}
			return;
		}

		if(this.ShouldBeChaosWeather())
		{
			m_GlobalWeatherClock = 0;
			if(this.m_CurrentGlobalWeather != GlobalWeatherType.Chaos)
			{
				RPCAllSelf( "SetNewGlobalWeather", new object[]{GlobalWeatherType.Chaos, false});
			}
			return;
		}
		else
		{
			// Leaving chaos goes straight to Sun and skips the rest of this turn, including the
			// storm logic.
			if(this.m_CurrentGlobalWeather == GlobalWeatherType.Chaos)
			{
				RPCAllSelf( "SetNewGlobalWeather", new object[]{GlobalWeatherType.Sun, false});
				return;
			}
		}

		// The Disciple scourge keeps rain on and holds the clock at 0.
		if(HauntManager.IsScourgeActive(HauntManager.Scourge.Disciple))
		{
			m_GlobalWeatherClock = 0;
			if(this.m_CurrentGlobalWeather != GlobalWeatherType.Rain)
			{
				RPCAllSelf( "SetNewGlobalWeather", new object[]{GlobalWeatherType.Rain, false});
			}
			return;
		}

		// For example, a clock of 1 drops to 0 here, which triggers a new roll.
		m_GlobalWeatherClock--;

		if( m_GlobalWeatherClock <= 0 )
		{
			if( UnityEngine.Random.value < _gameDef.m_ChanceOfRain )
			{
				// This runs before the RPC, while the stored weather is still the old one, so
				// lightning can strike only if it was already raining.
				CheckRain();
				m_GlobalWeatherClock = _gameDef.m_HoldRainForTurns;
				RPCAllSelf( "SetNewGlobalWeather", new object[]{GlobalWeatherType.Rain, false});
			}
			else
			{
				m_GlobalWeatherClock = _gameDef.m_HoldNoRainForTurns;
				RPCAllSelf( "SetNewGlobalWeather", new object[]{GlobalWeatherType.Sun, false});
			}
		}
		else
		{
			CheckRain();
		}

		if( m_SandStormClock < 1 ) 
		{
			// A storm can start only while it is not raining and not night, and it runs for
			// Random.Range(1,4) turns, which is 1 to 3.
			if( UnityEngine.Random.value < _gameDef.m_ChanceOfStorm && !IsItRaining() && 
				!FTKHub.Instance.m_TimeOfDayProperties.IsItNight() )
			{
				RPCAllSelf( "StormToggle", new object[]{true});
				m_SandStormClock = UnityEngine.Random.Range(1,4);
			}
		}
		else
		{
			// For example, a clock of 2 reaches 1 next turn and 0 the turn after, and the storm is
			// switched off then.
			--m_SandStormClock;
			if( m_SandStormClock == 0 )
			{
				RPCAllSelf( "StormToggle", new object[]{false});
			}
		}
	}

	public bool ShouldBeChaosWeather() 
	{
		// Chaos weather is never wanted before the game has started.
		if(!uiStartGame.Instance.m_GameStarted)
		{
			return false;
		}

		if(GameFlow.Instance.FullChaos)
		{
			return true;
		}

		return false;
	}

	public bool IsItChaosWeather()
	{
		if(m_CurrentGlobalWeather == GlobalWeatherType.Chaos)
		{
			return true;
		}

		return false;
	}

	public bool IsItPlanetaryWeather()
	{
		// Planetary weather counts only after the game has started, even if it is already stored.
		if(!uiStartGame.Instance.m_GameStarted)
		{
			return false;
		}

		if(m_CurrentGlobalWeather == GlobalWeatherType.Planetary)
		{
			return true;
		}

		return false;
	}

	public bool IsItRaining()
	{
		if(m_CurrentGlobalWeather == GlobalWeatherType.Rain)
		{
			return true;
		}

		return false;
	}

	public bool IsItBadWeather()
	{
		// Any weather other than Sun counts as bad, except planetary weather before the game
		// starts.
		return IsItRaining() || IsItChaosWeather() || IsItPlanetaryWeather();
	}
}
