/*
 * Represents an overworld enemy standing on a map hex, built from networked instantiation data
 * that carries an enemy-type string. ResolveInstantiationData reads that string, and Awake2 looks
 * up the matching combat-table entry and builds the hex art from it. That combat entry then drives
 * the display name, title colours, the info profile, decay rules and the list of foes assembled
 * for a fight. Decay is never done directly here: UpdateTurnMC and EnemyDayTimeCleanupMC ask for
 * it by sending "DecayHexRPC" to all clients.
 */
using System;
using System.Collections.Generic;
using Google2u;
using GridEditor;
using UnityEngine;

public class MiniHexEnemy : MiniHexInfo
{
    public enum InstantiationDataEnemy
    {
        /// <summary>
        /// Enemy indexes continue after the base POI's COUNT, so enemy data is appended after the
        /// base entries in the same instantiation array; COUNT here is where a further subclass
        /// would start.
        /// </summary>
        EnemyType = MiniHexInfo.InstantiationDataPOI.COUNT,
        
        COUNT,
    }

    /// <summary>
    /// String ID used both as the key into the enemy combat table and to build localization keys of
    /// the form "STR_" + type.
    /// </summary>
    public string m_EnemyType;
    /// <summary>
    /// Not serialized; Awake2 rebuilds it from m_EnemyType.
    /// </summary>
    [NonSerialized]
    public FTK_enemyCombat m_EnemyCombat;

    /// <summary>
    /// Taken from the attached art only when a real enemy asset is generated; the Deimos
    /// placeholder path leaves it untouched.
    /// </summary>
    Animator m_Controller;

    /// <summary>
    /// True while the Deimos placeholder is shown; it makes the display name read as an unknown
    /// enemy and skips the camp's alternate asset.
    /// </summary>
    [HideInInspector]
    public bool m_IsDemisVisual = false;

    protected override void ResolveInstantiationData()
    {
        // The array position comes from the enum above, which sits after all base POI entries.
        m_EnemyType = (string)m_PhotonView.instantiationData[(int)InstantiationDataEnemy.EnemyType];
        // A missing type is only logged; execution continues with a null type.
        if (m_EnemyType == null)
        {
            Debug.LogError("[MiniHexEnemy.ResolveInstantiationData] Fatal error - Instantiation data returned a null enemy type. This will cause problems...");
        }
    }

    public override void Awake2()
    {
        base.Awake2();
        // Must run before _instantiateArtAsset, because GenerateEnemyHexAsset reads m_EnemyCombat
        // for the Deimos check, the prefab ID and the overworld controller.
        m_EnemyCombat = TableManager.Instance.Get<FTK_enemyCombatDB>().GetEntryByStringID(m_EnemyType);
        _instantiateArtAsset();
        // Decay is switched off for a hex that is being created rather than deserialized, and only
        // when the game has not yet started.
        if (!m_IsDeserializing && !uiStartGame.Instance.m_GameStarted)
            m_AllowDecay = false;
    }

    protected override void _instantiateArtAsset()
    {
        GenerateEnemyHexAsset(true);
    }

    public override bool IsEncounterable()
    {
        return true;
    }

    public override MenuPOIDisplayValues GetMenuDisplayValues()
    {
        MenuPOIDisplayValues mpdv = new MenuPOIDisplayValues(this);
        // The description key is "STR_" plus the type string, looked up in the enemy-description
        // table.
        mpdv.m_Bottom = FTKHub.Localized<TextEnemyDescription>("STR_" + m_EnemyType);
        if(m_EnemyCombat.m_IsBoss || m_EnemyCombat.m_IsScourge)
			mpdv.m_TitleColor = VisualParams.Instance.m_ColorTints.m_ScourgeColor;
        return mpdv;
    }

    /// <summary>
    /// Under the Deimos scourge, enemies that can be randomized get a shared placeholder and skip
    /// all animator and listener setup. Other enemies get their own prefab, scale, controller and
    /// optional intro. Camps then add their own visuals, and every path ends with AppearHex.
    /// </summary>
    public void GenerateEnemyHexAsset(bool _playIntro)
    {
        bool genAsset = true;

        m_IsDemisVisual = false;

        if (HauntManager.IsScourgeActive(HauntManager.Scourge.Deimos) &&
            m_EnemyCombat.CanBeRandomized())
        {
            //If deimos dont pick a random asset for them because its the shapeshifting scourge.
            genAsset = false;
            m_IsDemisVisual = true;
            AttachGameObject(Instantiate(FTKHex.Instance.m_DemisEnemyPlaceHolderPrefab) as GameObject, true);
        }
        else
        {
            var enemyType = m_EnemyCombat == null ? null : m_EnemyCombat.m_ID;
            if (enemyType == null)
            {
                Debug.LogError("[MiniHexEnemy.GenerateEnemyHexAsset] Got null id. Is m_EnemyType null?");
            }
            GameObject enemyPrefab = FTKHub.Instance.GetEnemyPrefab(enemyType);
            AttachGameObject(Instantiate(enemyPrefab) as GameObject, true);
        }

        if (genAsset)
        {
            m_Controller = m_AttachedObject.GetComponent<Animator>();

            var cel = m_AttachedObject.GetComponent<CharacterEventListener>();
            cel.m_EnemyID = FTK_enemyCombat.GetEnum(m_EnemyType);
            cel.m_MiniHexInfo = this;
            // Scales the model uniformly by the listener's overworld scale, e.g. 0.5 on all three
            // axes.
            m_AttachedObject.transform.localScale = new Vector3(cel.m_OverworldScale, cel.m_OverworldScale, cel.m_OverworldScale);
            cel.InitializeOverworldHex(m_EnemyType, true);

            // Unity objects convert to false when unassigned, so the prefab's own controller is
            // kept unless the table entry supplies an overworld one.
            if(m_EnemyCombat.m_OverworldController)
            {
                cel.GetComponent<Animator>().runtimeAnimatorController = m_EnemyCombat.m_OverworldController;
            }

            if (_playIntro)
            {
                // Awake2 passes true, so a newly built hex plays the "Appear" trigger and sound.
                m_Controller.SetTrigger("Appear");
                cel.PlayOverworldAppearSound();
            }
        }

        if (this is MiniHexEnemyCamp)
        {
            var enemyCamp = (MiniHexEnemyCamp)this;
            // The alternate camp asset is skipped while the Deimos placeholder is showing; the
            // camp asset itself is still generated.
            if (m_IsDemisVisual == false)
                enemyCamp.GenerateAsAlternateAsset();
            enemyCamp.GenerateEnemyCampAsset();
        }

        AppearHex(FTK_hexDecayTime.ID.Average);
    }

    /// <summary>
    /// The base name is hidden under the Deimos placeholder. A camp wraps the name in the ship or
    /// camp format unless the entry sets m_DontUseCampName. If it does, or if the hex is not a
    /// camp, a crew enemy gets the swarm format instead.
    /// </summary>
    public override string GetPOIDisplayValue()
    {
        string ret = string.Empty;
        if(m_IsDemisVisual)
        {
            ret = FTKHub.Localized<TextEnemy>("STR_UnknownEnemy");
        }
        else
        {
            ret = m_EnemyCombat.GetEnemyDisplay();
        }

        if (this is MiniHexEnemyCamp && !m_EnemyCombat.m_DontUseCampName)
        {
            var mheCamp = (MiniHexEnemyCamp)this;
            if (mheCamp.IsBoat())
            {
                // The localized string is used as a format pattern with the enemy name as its
                // single argument.
                ret = string.Format(FTKHub.Localized<TextMisc>("STR_enemyShip"), ret);
            }
            else
            {
                ret = string.Format(FTKHub.Localized<TextMisc>("STR_enemyCamp"), ret);
            }
        }
        else if (m_EnemyCombat.m_OverworldCrew)
        {
            ret = string.Format(FTKHub.Localized<TextMisc>("STR_enemySwarm"), ret);
        }
        return ret;
    }

    public string GetEnemyDisplayValueForEncounterCard()
    {
        // Unlike GetPOIDisplayValue, this ignores the Deimos placeholder and reads the plain enemy
        // table.
        return FTKHub.Localized<TextEnemy>("STR_" + m_EnemyType);
    }

    public override PoiProfile GetPOIProfile()
    {
        PoiProfile profile = new PoiProfile();
        profile.m_Title = GetPOIDisplayValue();
        profile.m_StateDifficulty = true;
        profile.m_StateDifficultyValue = m_EnemyCombat.GetEnemyLevelDisplay();
        // Camps and crew enemies both count as several enemies; the same test picks the effect
        // text below.
        profile.m_StateMultiEnemy = this is MiniHexEnemyCamp || m_EnemyCombat.m_OverworldCrew;

        if(this is MiniHexEnemyCamp || m_EnemyCombat.m_OverworldCrew)
        {
            // Enum names form the key, e.g. "STR_" + EnemyCamp + "Effect" gives
            // "STR_EnemyCampEffect".
            profile.m_Effect = FTKHub.Localized<TextInfo>("STR_" + MiniHexType.EnemyCamp + "Effect");
        }
        else
        {
            profile.m_Effect = FTKHub.Localized<TextInfo>("STR_" + MiniHexType.Enemy + "Effect");
        }
        // The effect text is always tinted; the title is tinted only for scourge or boss enemies.
        profile.m_EffectColor = VisualParams.Instance.m_ColorTints.m_ScourgeColor;

        if (m_EnemyCombat.m_IsScourge || m_EnemyCombat.m_IsBoss)
            profile.m_TitleColor = VisualParams.Instance.m_ColorTints.m_ScourgeColor;

        return profile;
    }

    public override void UpdateTurnMC(bool _isNewRound)
    {
        // Side-quest cleanup is checked first and decays the hex unconditionally. Otherwise, a hex
        // serving as a quest destination is kept. Any other hex uses its table destroy rule,
        // possibly overridden by chaos, and GameLogic decides from that rule and the round state.
        base.UpdateTurnMC(_isNewRound);
        
        // if is side quest clean up
        if( NeedsSideQuestCleanup() )
        {
            // destroy it
            RPCAllSelf("DecayHexRPC", m_EnemyCombat.m_DecayTime);            
        }
        else
        {
            // if has any dest for quest POI, then don't clean up this as a normal hex
            if (m_DestForQuests != null && m_DestForQuests.Count > 0)
                return;

            FTK_enemyCombat.DestroyHex destroy = m_EnemyCombat.m_DestroyHex;

            // override if there is chaos
            if (GameFlow.Instance.FullChaos)
            {
                // Under full chaos, dungeon-spawning enemies last half a day and all others are
                // cleaned up at end of turn.
                if (m_EnemyCombat.m_SpawnDungeon)
                    destroy = FTK_enemyCombat.DestroyHex.HalfDay;
                else
                    destroy = FTK_enemyCombat.DestroyHex.EndOfTurn;
            }

            if( GameLogic.Instance.IsCleanUpHex(destroy, this, _isNewRound) )
            {
                RPCAllSelf("DecayHexRPC", m_EnemyCombat.m_DecayTime);
            }
        }
    }

    public override void OnMouseOver()
    {
        base.OnMouseOver();
    }

    public override void OnMouseOff()
    {
        // Only clears the range overlay if it is currently drawn; the base OnMouseOff is not
        // called.
        if(m_HexLand.m_InRangeDrawer.IsOn)
        {
            DrawInRange(false, false, false);
        }
    }

    public override bool ShowInRange()
    {
        return true;
    }

    public override int GetInRangeRadius(bool _enemyAmbushed)
    {
        // An ambushed enemy reaches no neighbouring hexes (radius 0); otherwise the radius comes
        // from GameLogic for this hex.
        return _enemyAmbushed ? 0 : GameLogic.Instance.GetCombatRadius(m_HexLand);
    }

    public override bool GetInRangeBonus(bool _enemyAmbushed)
    {
        return !_enemyAmbushed;
    }

    /// <summary>
    /// Applies only to hexes that are not already decaying, are not boss or scourge, use the
    /// NightTime destroy rule and carry no quest markers. The decay chance is 1 over the action
    /// points left before night. For example, 2 rounds left gives 6 points and a chance of 1/6; 0
    /// rounds keeps a chance of 1.
    /// </summary>
    public void EnemyDayTimeCleanupMC()
    {
        if (m_Decaying == false)
        {
            if(m_EnemyCombat.m_IsBoss == false && m_EnemyCombat.m_IsScourge == false)
            {
                if(m_EnemyCombat.m_DestroyHex == FTK_enemyCombat.DestroyHex.NightTime)
                {
                    if(m_QuestMarkers.Count == 0)
                    {
                        // Find number of action points left on avatar
                        int pointsLeft = FTKHub.Instance.m_TimeOfDayProperties.GetRoundsTillNight() * 3;

                        float chance = 1.0f;
                        if (pointsLeft > 0)
                        {
                            chance = 1.0f / pointsLeft;
                        }

                        // if this enemy is of target difficulty level and below, don't decay this
                        if (m_EnemyCombat.GetEnemyLevel() < GameLogic.Instance.GetGameDef().GetGameStage().GetCurrentProgressionTierDB().m_OverworldMinDifficulty)
                        {
                            // This sets the chance to 1.0 for enemies below the tier's minimum
                            // overworld difficulty, so the roll below succeeds whenever
                            // Random.value is under 1.
                            chance = 1.0f;
                        }

                        // Find chance of decaying based on number of action points left and decay only if RNG determines hex goes away
                        if (UnityEngine.Random.value < chance)
                            RPCAllSelf("DecayHexRPC", m_EnemyCombat.m_DecayTime);
                    }
                }
            }
        }
    }

    protected override string GetDioramaCodeInternal(int _level)
    {
		// The chaos beast overrides the diorama code with a fixed string; every other enemy uses
		// the base lookup.
		if(m_EnemyCombat.m_ID == FTK_enemyCombat.ID.chaosBeast.ToString())
			return "baseCH";

        return base.GetDioramaCodeInternal(_level);
    }

    /// <summary>
    /// Fills parallel lists: nearbyEnemiesList and hexLandIDList stay index-aligned, _enemyPOI
    /// collects the hex objects and enemyCount counts the slots still open. The chaos beast clears
    /// all lists and fights alone. The kraken head and the sea king add themselves plus two parts,
    /// all on their own hex. Fight types pull in neighbours and then crew, and any other combat
    /// type adds only this enemy.
    /// </summary>
    public virtual void GetNearbyEnemiesForCombat(
        GameFlow.CombatType _initiatives,
        List<HexLand> nearbyHex,
        ref int enemyCount,
        List<MiniHexEnemy> _enemyPOI,
        List<string> nearbyEnemiesList,
        List<HexLandID> hexLandIDList,
        bool _hideCrew
        )
    {
        bool isASpecialBossEnemy = false;
		
		if(m_EnemyCombat.m_ID == FTK_enemyCombat.ID.chaosBeast.ToString())
		{
			isASpecialBossEnemy = true; 
		}

        if (isASpecialBossEnemy)
        {
            // Clearing discards whatever the caller had already gathered, so only the chaos beast
            // remains.
            nearbyEnemiesList.Clear();
            hexLandIDList.Clear();
            _enemyPOI.Clear();
            nearbyEnemiesList.Add(m_EnemyType);
            hexLandIDList.Add(new HexLandID(m_HexLand));
            enemyCount = 0;
            _enemyPOI.Add(this);
        }
        else if (m_EnemyCombat.m_ID == FTK_enemyCombat.ID.krakenHead.ToString())
        {
            nearbyEnemiesList.Add(m_EnemyType);
            hexLandIDList.Add(new HexLandID(m_HexLand));
            nearbyEnemiesList.Add(FTK_enemyCombat.ID.krakenTentacle.ToString());
            hexLandIDList.Add(new HexLandID(m_HexLand));
            nearbyEnemiesList.Add(FTK_enemyCombat.ID.krakenTentacleMirror.ToString());
            hexLandIDList.Add(new HexLandID(m_HexLand));

            enemyCount = 0;
            _enemyPOI.Add(this);
        }
        else if (m_EnemyCombat.m_ID == FTK_enemyCombat.ID.seaKing.ToString())
        {
            nearbyEnemiesList.Add(m_EnemyType);
            hexLandIDList.Add(new HexLandID(m_HexLand));
            nearbyEnemiesList.Add(FTK_enemyCombat.ID.seaKingTentacleA.ToString());
            hexLandIDList.Add(new HexLandID(m_HexLand));
            nearbyEnemiesList.Add(FTK_enemyCombat.ID.seaKingTentacleB.ToString());
            hexLandIDList.Add(new HexLandID(m_HexLand));

            enemyCount = 0;
            _enemyPOI.Add(this);
        }
        else if (_initiatives == GameFlow.CombatType.Fight ||
            _initiatives == GameFlow.CombatType.FightSolo ||
            _initiatives == GameFlow.CombatType.FightDefend)
        {
            // put enemies from nearby hex in list
            foreach (HexLand neighbourHex in nearbyHex)
            {
                // Stops pulling once no slots remain; camps are never pulled in as neighbours.
                if (enemyCount > 0 &&
                    neighbourHex.HasPOI() &&
                    neighbourHex.m_POI is MiniHexEnemy &&
                    !(neighbourHex.m_POI is MiniHexEnemyCamp))
                {
                    MiniHexEnemy enemyPOI = (MiniHexEnemy)neighbourHex.m_POI;

                    nearbyEnemiesList.Add(enemyPOI.m_EnemyType);
                    hexLandIDList.Add(new HexLandID(neighbourHex));
                    _enemyPOI.Add(enemyPOI);
                    --enemyCount;
                }
            }

            // if there are still enemies to put into the combat, then throw crew in for this enemy object
            if (enemyCount != 0)
            {
                int maxCrewCount = 0;
                List<FTK_enemyCombat.ID> crew = new List<FTK_enemyCombat.ID>();

                if (m_EnemyCombat.m_OverworldCrew)
                {
                    maxCrewCount = 2;
                    // Only crew-type enemies add followers, at most two, drawn from crew between
                    // one level below and this enemy's own level.
                    crew = m_EnemyCombat.GetCrew(3, m_EnemyCombat.GetEnemyLevel() - 1, m_EnemyCombat.GetEnemyLevel());
                }

                if (maxCrewCount > 0)
                {
                    while(enemyCount != 0 && maxCrewCount != 0)
                    {
                        // enemy follow without having to walk into the hex (crew)
                        var enum_crew = crew[UnityEngine.Random.Range(0, crew.Count)];

                        bool hideCrew = _hideCrew;
                        if (hideCrew)
                        {
                            // Hidden crew still fill a slot, but under the None ID.
                            nearbyEnemiesList.Add(FTK_enemyCombat.ID.None.ToString());
                        }
                        else
                        {
                            nearbyEnemiesList.Add(enum_crew.ToString());
                        }

                        // Crew share the hex ID at index 0, so the caller must have put at least
                        // one entry in hexLandIDList. Example: 3 open slots and no neighbours give
                        // 2 crew, leaving enemyCount at 1.
                        hexLandIDList.Add(hexLandIDList[0]);
                        --enemyCount;
                        --maxCrewCount;
                    }
                }                
            }
        }
        else
        {
            // Non-fight combat types add only this enemy and leave enemyCount unchanged.
            nearbyEnemiesList.Add(m_EnemyType);
            hexLandIDList.Add(new HexLandID(m_HexLand));
            _enemyPOI.Add(this);
        }
    }
}
