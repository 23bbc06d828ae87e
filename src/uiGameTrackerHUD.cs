/*
 * Drives the in-game tracker HUD: location and current player, the day label, lore total, chaos
 * and life meters, weather and kraken icons, and story and side quest lists. ToggleGameTrackerMode
 * picks which panels show for overworld, dungeon, combat or multi-encounter play. Meter markers
 * are built as clones of a template marker and kept in lists whose indices match the counts in
 * GameFlow. Quest rows come from one prefab through CreateQuestItem. Story rows are tracked in a
 * list and rebuilt whole, while side rows are found again from their parent's children and changed
 * only where they differ. Start must run after GameFlow and LorePersistence exist, because it
 * reads both.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class uiGameTrackerHUD : MonoBehaviour, OnOffManager.ISingleton
{
	public enum GameTrackerMode
    {
        Overworld,
        Dungeon,
        Combat,
        MultiEncounter
    }

    private static uiGameTrackerHUD guiGameTracker;

	public Text m_LocationDisplay;
    public Text m_CurrentPlayer;
    public RectTransform m_CurrentPlayerBG;
    public RectTransform m_SideQuestRoot;
    public RectTransform m_SideQuestParent;
    public Transform m_StoryQuestRoot;
    public Transform m_StoryQuestParent;
    public uiQuestItem m_QuestItemPrefab;
    public Text m_CurrentDay;
    public Text m_CurrentLoreValue;
    public Transform m_ChaosMeterGrid;
    public RectTransform m_ChaosMeterMarker;
    public List<Transform> m_ChaosMarkerIcons;
    public float m_BarTransition = 0.5f;
    public Transform m_LifeMeterGrid;
    public RectTransform m_LifeMeterMarker;
    public List<Transform> m_LifeMeterIcons;
    public GameObject m_InfiniteLivesIcon;
    public Image m_RainState;
    public Image m_SnowState;
    public Image m_KrakenState;
    public uiConveyorBelt m_ConveyorBelt;
    public uiDungeonProgress m_DungeonProgress;
    public uiGameTrackerFlagAlert m_FlagAlert;

	/// <summary>
	/// Story rows made by CreateQuestItem, kept so SetStoryQuestGoals can destroy them before
	/// building new ones.
	/// </summary>
	private List<uiQuestItem> m_StoryQuestItems = new List<uiQuestItem> ();

    public static uiGameTrackerHUD Instance
    {
        get
        {
            if (guiGameTracker == null)
            {
                guiGameTracker = FindObjectOfType<uiGameTrackerHUD>();
            }
            return guiGameTracker;
        }
    }
    /// <summary>
    /// Lets OnOffManager set the cached instance directly instead of waiting for the
    /// FindObjectOfType lookup in Instance.
    /// </summary>
    public void InitializeSingleton()
    {
        guiGameTracker = this;
    }

	void Awake()
	{
        m_CurrentPlayerBG.gameObject.SetActive(false);
        m_SideQuestParent.gameObject.SetActive(false);
        m_KrakenState.gameObject.SetActive(false);
        m_RainState.gameObject.SetActive(false);
        m_SnowState.gameObject.SetActive(false);

        string cur_day_txt = FTKHub.Localized<Google2u.TextMenu>("STR_day");
        // Fills the day format with an empty string, so the label shows no number until
        // SetCurrentGameTimeDisplay runs.
        cur_day_txt = string.Format(cur_day_txt, string.Empty);
        m_CurrentDay.text = cur_day_txt;
    }

	void Start()
	{
        GenerateChaosMeter();
        SetLifeMeter();
        SetLoreDisplay();
        // The meter markers are templates for cloning, so they are hidden once the meters are
        // built from them.
        m_ChaosMeterMarker.gameObject.SetActive(false);
		m_LifeMeterMarker.gameObject.SetActive(false);

		ToggleGameTrackerMode(GameTrackerMode.Overworld);
    }

    /// <summary>
    /// Destroys the current chaos markers and clones one per MaxChaosCounter slot, each showing the
    /// sprite for the current chaos type. Then SetChaosMeter fills as many as the current chaos
    /// value.
    /// </summary>
    public void GenerateChaosMeter()
    {
        for (int i = 0; i < m_ChaosMarkerIcons.Count; ++i)
            Destroy(m_ChaosMarkerIcons[i].gameObject);

        m_ChaosMarkerIcons.Clear();

        for (int i = 0; i < GameFlow.Instance.MaxChaosCounter; ++i)
        {
            GameObject go = Instantiate(m_ChaosMeterMarker.gameObject);
			var chaosIconGO = go.transform.GetChild(0);
			chaosIconGO.GetComponent<UnityEngine.UI.Image>().sprite = FTKUI.Instance.GetChaosIcon(GameFlow.Instance.ChaosType);

			go.transform.SetParent(m_ChaosMeterGrid, false);
            go.transform.localScale = Vector3.one;
            m_ChaosMarkerIcons.Add(go.transform);
        }

        SetChaosMeter();
    }

    /// <summary>
    /// Hides the story goal in endless dungeon mode, when there is no current quest, and when the
    /// current quest is a dummy.
    /// </summary>
    public static bool ShowStoryQuestGoal()
    {
        if (GameLogic.Instance.GetGameDef().m_ModeType == GameDefinitionBase.ModeType.EndlessDungeon ||
                GameEventManager.Instance.GetCurrentQuest() == null || GameEventManager.Instance.GetCurrentQuest().GetQuestDef(false).m_DummyQuest)
        {
            return false;
        }

        return true;
    }

	/// <summary>
	/// Rebuilds the story panel for a stage. Old story rows are destroyed, the stage title is set,
	/// and each stage quest adds rows through _displayQuestEntry. A null stage or a hidden goal
	/// just hides the panel.
	/// </summary>
	public void SetStoryQuestGoals( GameStage _currentStage, int _subQuestIndex = -1 )
	{
		if (_currentStage == null || !ShowStoryQuestGoal() )
        {
            m_StoryQuestParent.gameObject.SetActive(false);
            return;
        }

        m_StoryQuestParent.gameObject.SetActive(true);

        // Remove the existing
        foreach (uiQuestItem quest in m_StoryQuestItems)
        {
            Destroy (quest.gameObject);
        }
        m_StoryQuestItems.Clear ();

		string storyTxt = FTKHub.Localized<Google2u.TextStory>(_currentStage.m_StageDisplayName);
		m_StoryQuestParent.GetComponent<UnityEngine.UI.Text>().text = storyTxt;

        // And go through all of the new quests, instantiating quest items as we go
		foreach (QuestDefBase quest_def in _currentStage.m_Quests)
		{
			QuestLogicBase quest = quest_def.MyQuestLogic;
			_displayQuestEntry( quest, _subQuestIndex );
		}
	}

	private void _displayQuestEntry(QuestLogicBase _quest, int _showSubQuestIndex = -1)
	{
		// A missing quest or a pick-one-of-several quest shows one unknown story row, so the
		// choice is not revealed.
		if (_quest == null || _quest.IsMultiPickOne())
		{
            CreateQuestItem (true).SetAsUnknown ();
		}
		else
		{
			// Rows are picked per quest to display. Invisible quests are skipped, and complete
			// ones are marked done. MultiMainDungeons quests show as current even without a
			// destination, other quests without one show as unknown, and the rest show as current.
			// Whether a row is a story row depends on HasQuestDefID.
			List<QuestLogicBase> questToDisplay = _quest.GetActualQuestToDisplay (_showSubQuestIndex);

			for( int i = 0; i < questToDisplay.Count; ++i )
			{
                if (questToDisplay[i].HasQuestDef() && questToDisplay[i].GetQuestDef(false).m_IsInvisibleQuest)
                {
                    continue;
                }
                else if (questToDisplay [i].IsRawComplete ()) 
				{
                    CreateQuestItem (questToDisplay[i].HasQuestDefID()).SetAsComplete ();
				}
				else if (questToDisplay[i].GetQuestType(false) == QuestLogicBase.Type.MultiMainDungeons) 
				{
                    CreateQuestItem (questToDisplay[i].HasQuestDefID()).SetAsCurrent (questToDisplay [i]);
				}
				else if (!questToDisplay [i].HasDestination ()) 
				{
					CreateQuestItem (questToDisplay [i].HasQuestDefID()).SetAsUnknown ();
				} 				
				else 
				{
					CreateQuestItem (questToDisplay [i].HasQuestDefID()).SetAsCurrent (questToDisplay [i]);
				}
			}
		}
	}

    /// <summary>
    /// Story rows go under the story root and into m_StoryQuestItems. Side rows go under the side
    /// root and are tracked only as its children, which RefreshSideQuestDisplay reads back. Scale
    /// is reset to one in both cases.
    /// </summary>
    private uiQuestItem CreateQuestItem(bool _isStory)
    {
        uiQuestItem go = Instantiate(m_QuestItemPrefab);
        if (_isStory)
        {
            m_StoryQuestItems.Add(go);
            go.transform.SetParent(m_StoryQuestRoot);
        }
        else
            go.transform.SetParent(m_SideQuestRoot, false);
        go.transform.localScale = Vector3.one;

        return go;
    }

    public void SetLoreDisplay()
    {
		int lorePoints = LorePersistence.Instance.GetLore();
		int lorePointsPending = LorePersistence.Instance.m_PendingLorePoints;
		// Shows stored lore plus pending lore, so points earned this session appear before
		// CommitPendingLores runs.
		m_CurrentLoreValue.text = (lorePoints + lorePointsPending).ToString();
    }

	public void SetChaosMeter()
	{
		// Every fill icon is hidden first, so markers above the current chaos value end up empty.
		foreach (Transform chaosMarker in m_ChaosMarkerIcons)
		{
			chaosMarker.GetChild(0).gameObject.SetActive(false);
		}
        
        // Example: with m_Chaos at 3, markers 0 to 2 are shown filled with the current chaos
        // sprite. The loop indexes m_ChaosMarkerIcons directly, so it expects m_Chaos to be no
        // more than the number of markers built.
        for (int i = 0; i < GameFlow.Instance.m_Chaos; ++i)
        {
            m_ChaosMarkerIcons[i].gameObject.SetActive(true);

            var chaoszeIconGO = m_ChaosMarkerIcons[i].GetChild(0);
            chaoszeIconGO.gameObject.SetActive(true);

			var chaosIconImage = chaoszeIconGO.GetComponent<UnityEngine.UI.Image>();
            chaosIconImage.sprite = FTKUI.Instance.GetChaosIcon(GameFlow.Instance.ChaosType);
        }
	}

	public void SetLifeMeter()
	{
		// A MaxLifePool of -1 means unlimited lives: the grid is hidden and the infinite icon is
		// shown instead.
		if (GameFlow.Instance.MaxLifePool == -1)
		{
			if (m_LifeMeterGrid.gameObject.activeSelf) m_LifeMeterGrid.gameObject.SetActive(false);
			if (!m_InfiniteLivesIcon.activeSelf) m_InfiniteLivesIcon.gameObject.SetActive (true);
		}
		else
		{
			if (!m_LifeMeterGrid.gameObject.activeSelf) m_LifeMeterGrid.gameObject.SetActive(true);
			if (m_InfiniteLivesIcon.activeSelf) m_InfiniteLivesIcon.gameObject.SetActive (false);

			// Markers are only ever added, never destroyed, so the list grows to the largest pool
			// seen. Markers past the current maximum are hidden below.
			for (int i = m_LifeMeterIcons.Count; i < GameFlow.Instance.MaxLifePool; ++i)
			{
				GameObject go = Instantiate(m_LifeMeterMarker.gameObject);
				go.transform.SetParent(m_LifeMeterGrid, false);
				go.transform.localScale = Vector3.one;
				m_LifeMeterIcons.Add(go.transform);
			}

			for (int i = 0; i < m_LifeMeterIcons.Count; ++i)
			{
				if (i < GameFlow.Instance.MaxLifePool)
				{
					m_LifeMeterIcons[i].gameObject.SetActive(true);
					// Example: MaxLifePool 4 and m_LifePool 2 show four markers, with fill icons
					// only on markers 0 and 1.
					m_LifeMeterIcons[i].GetChild(0).gameObject.SetActive(i < GameFlow.Instance.m_LifePool);
					m_LifeMeterIcons [i].GetChild (0).gameObject.transform.localPosition = Vector3.zero;
				}
				else
				{
					m_LifeMeterIcons[i].gameObject.SetActive(false);
				}
			}
		}
	}

    /// <summary>
    /// Combat hides every panel. Overworld shows quests, the day and the conveyor belt. Dungeon and
    /// MultiEncounter show quests and dungeon progress without the day or the conveyor belt.
    /// </summary>
    public void ToggleGameTrackerMode(GameTrackerMode _mode)
    {
        CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();

        if (_mode == GameTrackerMode.Overworld)
        {
            m_StoryQuestParent.gameObject.SetActive(ShowStoryQuestGoal());
            m_SideQuestParent.gameObject.SetActive(true);
            m_ConveyorBelt.gameObject.SetActive(true);
            RefreshSideQuestDisplay();
            m_DungeonProgress.gameObject.SetActive(false);
            m_CurrentDay.transform.gameObject.SetActive(true);
        }
        else if (_mode == GameTrackerMode.Combat)
        {
            m_StoryQuestParent.gameObject.SetActive(false);
            m_SideQuestParent.gameObject.SetActive(false);
            m_ConveyorBelt.gameObject.SetActive(false);
            m_DungeonProgress.gameObject.SetActive(false);
            m_CurrentDay.transform.gameObject.SetActive(false);
        }
        else if (_mode == GameTrackerMode.Dungeon)
        {
            m_StoryQuestParent.gameObject.SetActive(ShowStoryQuestGoal());
            m_SideQuestParent.gameObject.SetActive(true);
            m_ConveyorBelt.gameObject.SetActive(false);
            RefreshSideQuestDisplay();
            m_CurrentDay.transform.gameObject.SetActive(false);

            // Dungeon progress is set only when the current character stands on a MiniHexDungeon;
            // otherwise a message is logged and the progress panel keeps its earlier state.
            if( cow.GetPOI() is MiniHexDungeon)
            {
                m_DungeonProgress.gameObject.SetActive(true);
                MiniHexDungeon dungeon = (MiniHexDungeon)cow.GetPOI();
                m_DungeonProgress.SetDungeonFloorProgress(dungeon);                
            }
            else
            {
                Debug.Log("No dungeon?");
            }
        }
        else if(_mode == GameTrackerMode.MultiEncounter)
        {
            m_StoryQuestParent.gameObject.SetActive(ShowStoryQuestGoal());
            m_SideQuestParent.gameObject.SetActive(true);
            m_ConveyorBelt.gameObject.SetActive(false);
            RefreshSideQuestDisplay();
            m_CurrentDay.transform.gameObject.SetActive(false);
            m_DungeonProgress.gameObject.SetActive(true);
            m_DungeonProgress.SetMultiEncounterProgress();
        }
    }

	public void SetCurrentGameTimeDisplay()
	{
		int day = GameFlow.Instance.m_RoundCount % GameFlow.Instance.RoundsPerDay;
		
		string cur_day_txt = FTKHub.Localized<Google2u.TextMenu>("STR_day");
		// CurrentGameDay is zero-based, so day 0 shows as day 1.
		cur_day_txt = string.Format(cur_day_txt, (GameFlow.Instance.CurrentGameDay + 1).ToString());
		
		m_CurrentDay.text = cur_day_txt;            
	}

	public void SetCurrentPlayerLocationDisplay(CharacterOverworld _cow)
	{
		m_LocationDisplay.text = _cow.m_HexLand.GetLocationDisplayValue(_cow);
		m_CurrentPlayer.text = _cow.m_CharacterStats.m_CharacterName;
		m_CurrentPlayerBG.gameObject.SetActive (true);
        if (GameLogic.Instance.m_WeatherManager.IsItRaining())
        {
            // Rain shows as snow only when the game definition overrides the rain type and sets it
            // to Snow.
            bool is_snow = GameLogic.Instance.GetGameDef().m_OverrideRainType && GameLogic.Instance.GetGameDef().m_RainType == WeatherManager.RainType.Snow;
            if (is_snow)
            {
                m_SnowState.gameObject.SetActive(true);
                m_RainState.gameObject.SetActive(false);
            }
            else
            {
                m_SnowState.gameObject.SetActive(false);
                m_RainState.gameObject.SetActive(true);
            }
        }
        else
        {
            m_RainState.gameObject.SetActive(false);
            m_SnowState.gameObject.SetActive(false);
        }

        // The kraken warning shows only on a boat that is not kraken-immune, in kraken water,
        // while the kraken cooldown is zero.
        if(_cow.GetPOI() && _cow.GetPOI() is MiniHexBoat)
        {
            MiniHexBoat boat = (MiniHexBoat)_cow.GetPOI();
            if(boat.KrakenImmune)
            {
                m_KrakenState.gameObject.SetActive(false);
            }
            else
            {
                bool is_kraken = _cow.m_HexLand.IsKrakenWater();
                m_KrakenState.gameObject.SetActive(is_kraken && GameFlow.Instance.m_KrakenCoolDownTime == 0);
            }
        }
        else
        {
            m_KrakenState.gameObject.SetActive(false);
        }
        RefreshSideQuestDisplay();
	}

    /// <summary>
    /// Brings the side quest rows in line with GameEventManager's side quest IDs. Rows for IDs no
    /// longer listed are destroyed, and rows are created for new IDs. Every row in the map is then
    /// refreshed with its quest, and the panel shows only when the root has children.
    /// </summary>
    public void RefreshSideQuestDisplay()
    {        
        Dictionary<int, Transform> currentItems = new Dictionary<int, Transform>();
        // Each child of the side root is expected to carry a uiQuestItem with a quest set, because
        // its quest ID keys the map.
        foreach (Transform t in m_SideQuestRoot.transform)
            currentItems[t.GetComponent<uiQuestItem>().m_Quest.m_QuestID] = t;

        foreach(int questID in currentItems.Keys)
        {
            if (false == GameEventManager.Instance.m_SideQuestIDs.Contains(questID))
                Destroy(currentItems[questID].gameObject);
        }

        foreach(int questID in GameEventManager.Instance.m_SideQuestIDs)
        {
            if (false == currentItems.ContainsKey(questID))
            {
                uiQuestItem item = CreateQuestItem(false);
                currentItems[questID] = item.transform;
            }                
        }

        foreach (int questID in currentItems.Keys)
        {
            currentItems[questID].GetComponent<uiQuestItem>().SetAsCurrent(GameLogic.Instance.GetQuestByID(questID));
        }

        m_SideQuestParent.gameObject.SetActive(m_SideQuestRoot.transform.childCount > 0);
    }

	public void ToggleCanvasGroupAlpha(bool _toggle)
	{
		if (_toggle) 
		{
			GetComponent<CanvasGroup> ().alpha = 1f;
		} 
		else 
		{
			GetComponent<CanvasGroup> ().alpha = 0f;
		}
	}

    /// <summary>
    /// Flashes the chaos markers that just changed, toggling them every m_ChaosFlashOnTime seconds.
    /// It has no exit, so it runs until the coroutine is stopped or its object is disabled.
    /// </summary>
    public IEnumerator FlashChaosCoroutine(int _oldChaos, int _change)
    {
        bool _on = true;
        while (true)
        {
            float stopTime = Time.time + VisualParams.Instance.m_ChaosFlashOnTime;
            while (Time.time < stopTime)
            {
                // A rise flashes markers from _oldChaos upward, for example old 2 and change 2
                // flash markers 2 and 3. A drop flashes downward, for example old 2 and change -2
                // flash markers 1 and 0. Indices outside the meter are skipped.
                if (_change >= 0)
                {
                    for (int i = 0; i < _change; ++i)
                    {
                        if (_oldChaos + i < GameFlow.Instance.MaxChaosCounter)
                        {
                            m_ChaosMarkerIcons[_oldChaos + i].GetChild(0).gameObject.SetActive(_on);
                        }
                    }
                }
                else
                {
                    for (int i = -1; i >= _change; --i)
                    {
                        if (_oldChaos + i >= 0)
                        {
                            m_ChaosMarkerIcons[_oldChaos + i].GetChild(0).gameObject.SetActive(_on);
                        }
                    }
                }
                yield return null;
            }

            _on = !_on;

        }
    }
}	
