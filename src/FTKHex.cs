/*
 * Holds the shared state of the overworld hex map. This covers the prefabs, colors and textures
 * set in the inspector, the static MaterialPropertyBlocks that Awake builds from them, and the
 * lists and nested stage-then-realm dictionaries that index every HexInfo, HexLand and point of
 * interest. GenerateNewMapFromGameDefintion clears those collections and hands map building to the
 * hex board, and the collections are filled through AddHexInfo, RegisterHexInfo, RegisterHexLand
 * and AddPOI. InitializeHexConnections then links neighbors and sorts out shores, bodies of water,
 * port shorelines and the story-quest queue. GenerateRealmPOIs, CreateOceanPoisMC and
 * CreatePortsMC read those results to place points of interest over the network, choosing
 * spread-out hexes through GetRandomHexSpaceOut and GetPoiTargetFromList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity component, reached through Instance or through the PlayMaker global that Awake sets.
/// </summary>
public class FTKHex : FullInspector.BaseBehavior
{
    /// <summary>
    /// Cache used by Instance; it is filled on the first lookup that finds a component in the
    /// scene.
    /// </summary>
    public static FTKHex gFTKHex;

    /// <summary>
    /// FindObjectOfType runs only while the cache is null. If no FTKHex exists in the scene, the
    /// result stays null and every later call searches again.
    /// </summary>
    public static FTKHex Instance
    {
        get
        {
            if (gFTKHex == null)
            {
                gFTKHex = FindObjectOfType<FTKHex>();
            }
            return gFTKHex;
        }
    }

    /// <summary>
    /// Lookup table for FindPOIColor; the first entry whose m_Type matches wins, so later
    /// duplicates of a type are ignored.
    /// </summary>
    public POIColor[] m_HexColors;
    public Vector3[] m_HexMasterPos;

    public GenerateHexGrid m_HexBoard;

    public GameObject m_BorderMountainPrefab;

    public GameObject m_Clouds;
    public Material m_ScourgeCloudMat;

    public GameObject m_ChaosRainFX;
    public GameObject m_PlanetaryRainFX;
    public GameObject m_TrapDisarmFX;

    public GameObject m_WaterPoiBase;

    public GameObject m_UnknownPrefab;
    public GameObject m_DemisEnemyPlaceHolderPrefab;
    public GameObject m_UnknownSpecialPrefab;

    public Dictionary<MiniHexStoneHero.StoneHeroType, Material> m_StoneHeroMaterials = new Dictionary<MiniHexStoneHero.StoneHeroType, Material>();

    public GameObject m_BrokenSanctum;
    public GameObject m_BrokenSanctumGrand;
    public GameObject m_hauntFX;
    public GameObject m_PoiActiveFX;

    public GameObject m_HexHighlightFX;

    public GameObject m_SanctumActivateFX;
    public GameObject m_PoiPuffFX;

    public GameObject m_FxQuestLock;
    public GameObject m_FxHarazuelQuestLock;

    public GameObject m_GenericPoiFlashFx;
    public AnimationCurve m_FlashingCurve;
    public float m_FlashingDuration;

    /// <summary>
    /// Keyed by weather type; GetRainPrefab and GetStormPrefab return null for a type with no entry
    /// instead of throwing.
    /// </summary>
    public Dictionary<WeatherManager.RainType, GameObject> m_RainPrefabs = new Dictionary<WeatherManager.RainType, GameObject>();
    public Dictionary<WeatherManager.StormType, GameObject> m_StormPrefabs = new Dictionary<WeatherManager.StormType, GameObject>();
    public Dictionary<DungeonMerchant.DungeonMerchantType, GameObject> m_DungeonMerchantPrefabs = new Dictionary<DungeonMerchant.DungeonMerchantType, GameObject>();

    public Material m_HexOverlay;
    public Material m_HexOverlayHL, m_HexOverlayHLSea, m_HexOverlayHLDark, m_HexOverlayHLOS, m_HexOverlayHLSeeThrough;

    public Texture2D m_IdleTexture;
    public Texture2D m_IdleHiddenTexture;
    public Texture2D m_ActiveTexture;
    public Texture2D m_RadiusTexture;
    public Texture2D m_BonusRadiusTexture;
    public Texture2D m_EffectRadiusTexture;
    public Texture2D m_PickupRadiusTexture;
    /// <summary>
    /// Indexed by the number shown. Awake reads m_NumberTextureSea and m_NumberTextureDark with the
    /// same indices, so both must be at least as long as this array.
    /// </summary>
    public Texture2D[] m_NumberTexture;
    public Texture2D[] m_NumberTextureSea;
    public Texture2D[] m_NumberTextureDark;

    public GameObject m_AmbientSnowFX;

    public Color m_ActiveColor;
    /// <summary>
    /// Indexed by ActiveMode. Awake reads entries 0 to 2, so this array needs at least
    /// ActiveMode.COUNT (three) colors.
    /// </summary>
    public Color[] m_ActiveColors;
    public Color m_IdleColor;
    public Color m_HiddenColor;

    public Color m_RadiusColor;
    public Color m_RadiusBonusColor = Color.green;
    public Color m_RadiusTeleportColor = Color.cyan;
    public Color m_RadiusEffectColor = Color.cyan;
    public Color m_RadiusPickupColor = Color.cyan;

    public Mesh m_HexLandMesh;
    public Material m_HexLandMaterial;

    /// <summary>
    /// Static blocks built once in Awake from the inspector colors and textures; another FTKHex
    /// running Awake would replace them for every user.
    /// </summary>
    public static MaterialPropertyBlock gFlashingMaterial;
    public static MaterialPropertyBlock gInRangeFlashingMaterial;
    public static MaterialPropertyBlock gIdleMaterial, gIdleHiddenMaterial;
    public static MaterialPropertyBlock gActiveMaterial;
    public static MaterialPropertyBlock gInRangeMaterial;
    public static MaterialPropertyBlock gInRangeBonusMaterial;
    public static MaterialPropertyBlock gInRangeTeleportMaterial;
    public static MaterialPropertyBlock gInRangeEffectMaterial;
    public static MaterialPropertyBlock gInRangePickupMaterial;
    /// <summary>
    /// Jagged arrays indexed [ActiveMode][number]; for example,
    /// gNumberMaterialSea[(int)ActiveMode.Trying][3] pairs sea number texture 3 with the tint
    /// m_ActiveColors[1].
    /// </summary>
    public static MaterialPropertyBlock[][] gNumberMaterial, gNumberMaterialSea, gNumberMaterialDark;
    /// <summary>
    /// Indexed by (int)MiniHexType, one block per type, tinted with FindPOIColor over the idle
    /// texture.
    /// </summary>
    public static MaterialPropertyBlock[] gPOIMaterial;

    /// <summary>
    /// Picks the tint row of the number material arrays; COUNT equals the number of real modes
    /// (three) and sizes those arrays.
    /// </summary>
    public enum ActiveMode
    {
        Commited,
        Trying,

        OutOfRange,
        COUNT
    }

    /// <summary>
    /// Pools filled and shuffled by PrepPoiGenerateLists and emptied by GenerateRealmPOIs over
    /// every realm it is called for, so an ID placed in one realm is no longer available to later
    /// realms.
    /// </summary>
    List<GridEditor.FTK_sanctumStats.ID> _sanctumsToGenerate = new List<GridEditor.FTK_sanctumStats.ID>();
    List<GridEditor.FTK_stoneHero.ID> _stoneHeroesToGenerate = new List<GridEditor.FTK_stoneHero.ID>();
    List<GridEditor.FTK_hauntStats.ID> _hauntsToGenerate = new List<GridEditor.FTK_hauntStats.ID>();
    /// <summary>
    /// Special stone hero types already handed out; GenerateRealmPOIs gives each such type to at
    /// most one stone hero.
    /// </summary>
    List<MiniHexStoneHero.StoneHeroType> _stoneHeroTypesInGame = new List<MiniHexStoneHero.StoneHeroType>();

    /// <summary>
    /// All land hexes in the entire game
    /// </summary>
    [HideInInspector]
    public List<HexLand> m_AllLandHexes { get; private set; }
    [HideInInspector]
    public List<HexLand> m_AllWaterHexes { get; private set; }
    [HideInInspector]
    public List<HexLand> m_AllNonWalkableHexes { get; private set; }
    /// <summary>
    /// Shore land hexes whose realm is neither water nor ocean; InitializeHexConnections fills this
    /// list, and it is also the first part of the shoreline seed set.
    /// </summary>
    [HideInInspector]
    public List<HexLand> m_AllPortsShoreHexes { get; private set; }
    /// <summary>
    /// Every land hex for which IsShoreLand held during InitializeHexConnections.
    /// </summary>
    [HideInInspector]
    public List<HexLand> m_AllShoreHexes { get; private set; }

    /// <summary>
    /// All hexes of a realm at the stage index
    /// </summary>
    [HideInInspector]
    public Dictionary<int, Dictionary<GridEditor.FTK_realm.ID, List<HexLand>>> m_HexLandInRealmStage { get; private set; }

    /// <summary>
    /// The universal hex map grouped by realm and stage
    /// </summary>
    [HideInInspector]
    public Dictionary<int, Dictionary<GridEditor.FTK_realm.ID, List<HexInfo>>> m_HexInfoInRealmStage { get; private set; }
    /// <summary>
    /// Per stage and realm, the non-town HexInfos that may host story content; GenerateRealmPOIs
    /// removes the hexes it uses for the main dungeon and the boss.
    /// </summary>
    [HideInInspector]
    public Dictionary<int, Dictionary<GridEditor.FTK_realm.ID, List<HexInfo>>> m_StoryQuestRealmStageQueue { get; private set; }

    /// <summary>
    /// List of ports on a shore based on a shoreline
    /// </summary>
    [HideInInspector]
    public List<List<HexLand>> m_PortsShoreLines { get; private set; }
    /// <summary>
    /// Connected groups of water HexInfos found by flood fill in InitializeHexConnections;
    /// CreateOceanPoisMC spreads sea POIs across them.
    /// </summary>
    [HideInInspector]
    public List<List<HexInfo>> m_BodiesOfWater { get; private set; }

    /// <summary>
    /// All of the airship spawn landing hexes
    /// </summary>
    [HideInInspector]
    public List<AirShip> m_AirShips { get; private set; }

    /// <summary>
    /// Connects using mini hex type, to access all specific mini hexes and use them
    /// Add to this using AddPOI and remove using RemovePOI
    /// Use bool prop to access all hexes by calling GetPOIList
    /// </summary>
    [HideInInspector]
    public Dictionary<MiniHexInfo.MiniHexType, List<MiniHexInfo>> m_MiniHexList { get; private set; }

    /// <summary>
    /// Calculated average position of hexes per realm
    /// </summary>
    [HideInInspector]
    public Dictionary<int, Dictionary<GridEditor.FTK_realm.ID, Vector3>> m_RealmAverageCenters { get; private set; }

    /// <summary>
    /// Master list in creation order. Each HexInfo's m_Index is its position here, and GetHexLand
    /// relies on that position as the big index.
    /// </summary>
    [HideInInspector]
    public List<HexInfo> m_HexInfos { get; set; }
    [HideInInspector]
    public List<HexInfo> m_BorderHexInfos { get; set; }
    [HideInInspector]
    public List<HexInfo> m_HexInfoLand { get; set; }
    [HideInInspector]
    public List<HexInfo> m_HexInfoWater { get; set; }

    /// <summary>
    /// Replaces every map collection with a new empty one, so no hex from an earlier map survives.
    /// It is called from Awake and again before each generation; the sanctum, stone-hero and haunt
    /// pools are not touched here.
    /// </summary>
    private void _resetMapInfo()
    {
        m_HexInfos = new List<HexInfo>();
        m_BorderHexInfos = new List<HexInfo>();
        m_HexInfoLand = new List<HexInfo>();
        m_HexInfoWater = new List<HexInfo>();

        m_AllLandHexes = new List<HexLand>();
        m_AllWaterHexes = new List<HexLand>();
        m_AllNonWalkableHexes = new List<HexLand>();
        m_AllPortsShoreHexes = new List<HexLand>();
        m_AllShoreHexes = new List<HexLand>();

        m_HexLandInRealmStage = new Dictionary<int, Dictionary<GridEditor.FTK_realm.ID, List<HexLand>>>();

        m_HexInfoInRealmStage = new Dictionary<int, Dictionary<GridEditor.FTK_realm.ID, List<HexInfo>>>();

        m_StoryQuestRealmStageQueue = new Dictionary<int, Dictionary<GridEditor.FTK_realm.ID, List<HexInfo>>>();

        m_PortsShoreLines = new List<List<HexLand>>();

        m_BodiesOfWater = new List<List<HexInfo>>();

        m_MiniHexList = new Dictionary<MiniHexInfo.MiniHexType, List<MiniHexInfo>>();
    }

    /// <summary>
    /// Resolves the realm's rain type through the current game definition and then looks that type
    /// up, returning null when no prefab is registered for it.
    /// </summary>
    public GameObject GetRainPrefab(GridEditor.FTK_realm.ID _realm)
    {
        WeatherManager.RainType rainType = GameLogic.Instance.GetGameDef().GetRainType(_realm);

        if (m_RainPrefabs.ContainsKey(rainType))
        {
            return m_RainPrefabs[rainType];
        }
        return null;
    }

    /// <summary>
    /// Same lookup as GetRainPrefab, over storm types.
    /// </summary>
    public GameObject GetStormPrefab(GridEditor.FTK_realm.ID _realm)
    {
        WeatherManager.StormType stormType = GameLogic.Instance.GetGameDef().GetStormType(_realm);

        if (m_StormPrefabs.ContainsKey(stormType))
        {
            return m_StormPrefabs[stormType];
        }
        return null;
    }

    /// <summary>
    /// Linear search of m_HexColors: the first matching type wins, and the result is black when no
    /// entry matches.
    /// </summary>
    public Color FindPOIColor(MiniHexInfo.MiniHexType type)
    {
        for (int i = 0; i < m_HexColors.Length; ++i)
        {
            if (m_HexColors[i].m_Type == type)
            {
                return m_HexColors[i].m_Color;
            }
        }

        return Color.black;
    }

    /// <summary>
    /// Clears the map state, publishes this component as the PlayMaker global "compFTKHex", then
    /// builds every shared property block. Each block sets _TintColor and _MainTex, so a renderer
    /// gets a state's color and texture without needing a separate material per state.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        _resetMapInfo();

        HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmObject("compFTKHex").Value = this;

        gFlashingMaterial = new MaterialPropertyBlock();
        gInRangeFlashingMaterial = new MaterialPropertyBlock();
        gIdleMaterial = new MaterialPropertyBlock();
        gIdleHiddenMaterial = new MaterialPropertyBlock();
        gActiveMaterial = new MaterialPropertyBlock();
        gInRangeMaterial = new MaterialPropertyBlock();
        gInRangeBonusMaterial = new MaterialPropertyBlock();
        gInRangeTeleportMaterial = new MaterialPropertyBlock();
        gInRangeEffectMaterial = new MaterialPropertyBlock();
        gInRangePickupMaterial = new MaterialPropertyBlock();
        // Each outer slot holds one block per number texture; the sea and dark arrays are also
        // sized by m_NumberTexture.Length.
        gNumberMaterial = new MaterialPropertyBlock[(int)ActiveMode.COUNT][];
        gNumberMaterialSea = new MaterialPropertyBlock[(int)ActiveMode.COUNT][];
        gNumberMaterialDark = new MaterialPropertyBlock[(int)ActiveMode.COUNT][];
        for (int i = 0; i < (int)ActiveMode.COUNT; ++i)
        {
            gNumberMaterial[i] = new MaterialPropertyBlock[m_NumberTexture.Length];
            gNumberMaterialSea[i] = new MaterialPropertyBlock[m_NumberTexture.Length];
            gNumberMaterialDark[i] = new MaterialPropertyBlock[m_NumberTexture.Length];
        }

        gIdleMaterial.SetColor("_TintColor", m_IdleColor);
        gIdleHiddenMaterial.SetColor("_TintColor", m_HiddenColor);
        gActiveMaterial.SetColor("_TintColor", m_ActiveColor);
        gFlashingMaterial.SetColor("_TintColor", m_ActiveColor);
        gInRangeFlashingMaterial.SetColor("_TintColor", m_RadiusColor);
        gInRangeMaterial.SetColor("_TintColor", m_RadiusColor);
        gInRangeBonusMaterial.SetColor("_TintColor", m_RadiusBonusColor);
        gInRangeTeleportMaterial.SetColor("_TintColor", m_RadiusTeleportColor);
        gInRangeEffectMaterial.SetColor("_TintColor", m_RadiusEffectColor);
        gInRangePickupMaterial.SetColor("_TintColor", m_RadiusPickupColor);

        gIdleMaterial.SetTexture("_MainTex", m_IdleTexture);
        gIdleHiddenMaterial.SetTexture("_MainTex", m_IdleHiddenTexture);
        gActiveMaterial.SetTexture("_MainTex", m_ActiveTexture);
        gFlashingMaterial.SetTexture("_MainTex", m_ActiveTexture);
        gInRangeMaterial.SetTexture("_MainTex", m_RadiusTexture);
        gInRangeFlashingMaterial.SetTexture("_MainTex", m_RadiusTexture);
        gInRangeBonusMaterial.SetTexture("_MainTex", m_BonusRadiusTexture);
        gInRangeEffectMaterial.SetTexture("_MainTex", m_EffectRadiusTexture);
        gInRangePickupMaterial.SetTexture("_MainTex", m_PickupRadiusTexture);

        // The outer loop runs over number textures and the inner one over modes, so every
        // [mode][number] pair gets its own block with that mode's tint.
        for (int i = 0; i < m_NumberTexture.Length; ++i)
        {
            for (int j = 0; j < (int)ActiveMode.COUNT; ++j)
            {
                gNumberMaterial[j][i] = new MaterialPropertyBlock();
                gNumberMaterial[j][i].SetColor("_TintColor", m_ActiveColors[j]);
                gNumberMaterial[j][i].SetTexture("_MainTex", m_NumberTexture[i]);

                gNumberMaterialSea[j][i] = new MaterialPropertyBlock();
                gNumberMaterialSea[j][i].SetColor("_TintColor", m_ActiveColors[j]);
                gNumberMaterialSea[j][i].SetTexture("_MainTex", m_NumberTextureSea[i]);

                gNumberMaterialDark[j][i] = new MaterialPropertyBlock();
                gNumberMaterialDark[j][i].SetColor("_TintColor", m_ActiveColors[j]);
                gNumberMaterialDark[j][i].SetTexture("_MainTex", m_NumberTextureDark[i]);
            }
        }

        // Every MiniHexType below COUNT gets a block over the idle texture; a type with no
        // m_HexColors entry is tinted black.
        gPOIMaterial = new MaterialPropertyBlock[(int)MiniHexInfo.MiniHexType.COUNT];
        for (int i = 0; i < (int)MiniHexInfo.MiniHexType.COUNT; ++i)
        {
            gPOIMaterial[i] = new MaterialPropertyBlock();
            MiniHexInfo.MiniHexType type = (MiniHexInfo.MiniHexType)i;
            gPOIMaterial[i].SetColor("_TintColor", FindPOIColor(type));
            gPOIMaterial[i].SetTexture("_MainTex", m_IdleTexture);
        }

        // Render queues come from FTKHub constants: the base overlay draws with the world ground
        // and the highlight overlays in the hex-overlay queue. These are set on the assigned
        // Material objects, so every renderer sharing them is affected.
        m_HexOverlay.renderQueue = FTKHub.RenderQueueWorldGround;
        m_HexOverlayHL.renderQueue = FTKHub.RenderQueueHexOverlay;
        m_HexOverlayHLOS.renderQueue = FTKHub.RenderQueueHexOverlay;
        m_HexOverlayHLSeeThrough.renderQueue = FTKHub.RenderQueueHexOverlay;
    }

    /// <summary>
    /// Returns a Y-only Euler rotation in 60-degree steps when m_RotateOn is set, otherwise zero.
    /// The int overload of Random.Range excludes its upper bound, so with limit 6 rand is 1 to 5
    /// (300, 0, 60, 120 or 180 degrees), and with m_RotateLimit's limit of 3 rand is 1 or 2 (300 or
    /// 0 degrees).
    /// </summary>
    public static Vector3 RotateHexValue(HexInfo _hi)
    {
        float rotY = 0f;
        if (_hi.m_RotateOn)
        {
            int limit = 6;
            if (_hi.m_RotateLimit) limit = 3;

            int rand = UnityEngine.Random.Range(1, limit);
            switch (rand)
            {
                case 1:
                    rotY = 300f;
                    break;
                case 2:
                    rotY = 0f;
                    break;
                case 3:
                    rotY = 60f;
                    break;
                case 4:
                    rotY = 120f;
                    break;
                case 5:
                    rotY = 180f;
                    break;
                case 6:
                    rotY = 240f;
                    break;
            }
        }
        return (new Vector3(0, 0, 0) { y = rotY });
    }

    // zero based index
    public HexLand GetHexLand(int _bigHexIndex, int _smallHexIndex)
    {
        // Any exception, such as an out-of-range index in either list, is caught and turned into
        // null, so callers must check for null rather than expect a throw.
        try
        {
            HexInfo hi = m_HexInfos[_bigHexIndex];
            HexLand hl = hi.m_HexLands[_smallHexIndex];
            return hl;
        }
        catch (System.Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// m_BigIndex indexes m_HexInfos and m_SmallIndex indexes that HexInfo's m_HexLands.
    /// </summary>
    public HexLand GetHexLand(HexLandID _hid)
    {
        return GetHexLand(_hid.m_BigIndex, _hid.m_SmallIndex);
    }

    public List<HexLand> GetRealmStageHexList(GridEditor.FTK_realm.ID _realm, int _stageIndex)
    {
        try
        {
            // Returns a copy, so callers can shuffle or remove entries freely. A stage or realm
            // that was never registered gives an empty list instead of throwing.
            return new List<HexLand>(m_HexLandInRealmStage[_stageIndex][_realm]);
        }
        catch (System.Exception)
        {
            return new List<HexLand>();
        }
    }

    //find a point of interest that the character can discover based on their detection radius.
    public MiniHexInfo GetHiddenPoiInRange(HexLand _from, CharacterOverworld _cow)
    {
        // The search radius comes from the character's stats for the realm and stage of the
        // starting hex.
        int radius = _cow.m_CharacterStats.FindRadiusInRealm(_from.m_HexInfo.m_Realm, _from.m_HexInfo.m_StageIndex);
        List<HexLand> hl_hl = new List<HexLand>();

        // GetRange fills hl_hl with every hex within that radius, whatever its type.
        _from.GetRange(radius, HexLand.SelectType.All, hl_hl);

        // Each hex visited is marked discovered before its POI is checked. The loop stops at the
        // first hidden POI whose m_FindLock is false, so hexes later in the range list stay
        // undiscovered on that call.
        for (int i = 0; i < hl_hl.Count; ++i)
        {
            hl_hl[i].m_IsDiscovered = true;
            //found hidden
            if (hl_hl[i] && hl_hl[i].m_POI && hl_hl[i].m_POI.m_Hidden &&
                hl_hl[i].m_POI.m_Hidden && !hl_hl[i].m_POI.m_FindLock)
            {
                return hl_hl[i].m_POI;
            }
        }

        return null;
    }

    //Any random realm hex that is land, empty poi, and the land does not have a player on it
    //if a list of hexes is given, then go through that list to find a vacant hex.
    public HexLand GetAnyRandomRealmHex(GridEditor.FTK_realm.ID _realm, int _realmStageIndex, List<HexLand> _hlList = null, List<HexLand> _avoidList = null, bool _awayFromAvoid = false)
    {
        //we need a complete list of land hexes
        List<HexLand> hlOptions = null;
        // With no list given, the realm-stage list is copied. A missing stage or realm key throws
        // KeyNotFoundException here, because there is no try block like the one in
        // GetRandomRealmHex.
        if (_hlList == null)
        {
            //create a new list that we modify of options
            hlOptions = new List<HexLand>(m_HexLandInRealmStage[_realmStageIndex][_realm]);
        }
        else
        {
            //do NOT modify the hexlands we are given
            hlOptions = new List<HexLand>(_hlList);
        }
        // An empty list is only logged; GetRandomHexSpaceOut then finds nothing and returns null.
        if (hlOptions.Count == 0)
        {
            Debug.LogError("[FTKHex.GetAnyRandomRealmHex] ERROR BAD HEX REQUEST: " + _realm.ToString());
        }

        //shuffle the list since we are only concerned with land hexes with no player and no poi.
        return GetRandomHexSpaceOut(hlOptions, false /*onlyLand*/, _avoidList, _awayFromAvoid);
    }

    /// <summary>
    /// Works like GetAnyRandomRealmHex but lets the caller restrict the result to land. Any
    /// failure, including a missing stage or realm key, becomes a logged error and null.
    /// </summary>
    public HexLand GetRandomRealmHex(GridEditor.FTK_realm.ID _realm, int _realmStageIndex, bool _onlyLand, List<HexLand> _hlList = null, List<HexLand> _avoidList = null, bool _awayFromAvoid = false)
    {
        try
        {
            List<HexLand> list = null;
            if (_hlList == null)
            {
                //get realm hexland list
                list = new List<HexLand>(m_HexLandInRealmStage[_realmStageIndex][_realm]);
            }
            else
            {
                list = new List<HexLand>(_hlList);
            }
            return GetRandomHexSpaceOut(list, _onlyLand, _avoidList, _awayFromAvoid);
        }
        catch (System.Exception)
        {
            Debug.LogError("[FTKHex.GetRandomRealmHex] ERROR Could not find a random realm hex for " + _realm.ToString() + "_" + _realmStageIndex);
            return null;
        }
    }


    /// <summary>
    /// True when any hex in the avoid list reports IsNeighborTo for _hl; a null list never rejects
    /// a hex.
    /// </summary>
    private bool IsTooCloseToAvoidList(HexLand _hl, List<HexLand> _avoidList)
    {
        if (_avoidList != null)
        {
            foreach (HexLand avoidHex in _avoidList)
            {
                if (avoidHex.IsNeighborTo(_hl))
                {
                    return true;
                }
            }
        }

        return false;
    }

    //Gets a hex that is possible the greatest distance from other rock buildings.
    public HexLand GetRandomHexSpaceOut(List<HexLand> _hlList, bool _onlyLand, List<HexLand> _avoidList = null, bool _awayFromAvoid= false, FTKRandom _rand = null)
    {
        // A new FTKRandom is created when none is passed; passing one lets a caller reuse its own
        // sequence, such as one built from a seed.
        if( _rand == null )
        {
            _rand = new FTKRandom();
        }

        // The search stops at the first hex whose clear radius reaches this value.
        int minClearRadius = 3;
        List<HexLand.Type> desiredType = new List<HexLand.Type>();

        //create the desired hex type array for search
        if (_onlyLand)
        {
            desiredType.Add(HexLand.Type.Land);
        }
        else
        {
            desiredType.Add(HexLand.Type.Land);
            desiredType.Add(HexLand.Type.Sea);
        }

        //shuffle the list since we are only concerned with land hexes with no player and no poi.
        List<HexLand> hlSearch = new List<HexLand>(_hlList);

        // The copy is shuffled, so ties in clear radius are broken at random and the caller's list
        // is left unchanged.
        _rand.ShuffleList<HexLand>(hlSearch);

        // Starts at -1, so any hex whose GetMyClearRadius result is -1 or lower never becomes the
        // answer.
        HexLand bestClearHex = null;
        int bestClearRadius = -1;


        /***********************************************/
        // Requirements
        // 1. Must be a clear hex
        // 2. Must be in the desired type array
        // 3. Must not be on the avoid hex array
        // 4. Must be as far away from the avoid list as possible
        // 5. Must be in the traveling frame
        // 6. Must be the furtherest in the hex land list from a 3 index radius
        foreach (HexLand hl in hlSearch)
        {
            //only hex that is in our clear frame. aka where ships can dock
            if (hl.CanTravel() == false)
            {
                continue;
            }

            // get rid of hexes in the avoid list
            if (_avoidList != null && _avoidList.Contains(hl))
            {
                continue;
            }

            // Sea hexes pass only when _onlyLand is false; hexes of any other type never pass.
            if( desiredType.Contains(hl.m_Type) == false )
            {
                continue;
            }

            //FURTHER AND FURTHER AWAY from any of the hexland in the avoid list
            if (_awayFromAvoid && IsTooCloseToAvoidList(hl, _avoidList))
            {
                continue;
            }

            // Keeps only a strictly larger radius, so among equal radii the earliest in shuffled
            // order wins. Example with minClearRadius 3 and radii 1, 2, 2, 4 in order: it keeps 1,
            // then 2, skips the second 2, then takes 4 and stops.
            int clearRadius = hl.GetMyClearRadius(minClearRadius, desiredType, null, null);
            if (clearRadius > bestClearRadius)
            {
                bestClearHex = hl;
                bestClearRadius = clearRadius;

                if (clearRadius >= minClearRadius)
                {
                    break;
                }
            }
        }

        // Reached when every hex was filtered out or scored -1 or lower; the caller then gets
        // null.
        if (bestClearHex == null)
        {
            Debug.Log("[HexLand.GetRandomHexSpaceOut] ERROR No hex was found.");
        }
        return bestClearHex;
    }

    /// <summary>
    /// Returns the first hex in shuffled order from all land on the map that can be traveled, has
    /// no POI and has no players on it.
    /// </summary>
    public HexLand GetRandomAllLandHex()
    {
        List<HexLand> hlSearch = new List<HexLand>(m_AllLandHexes);
        FTKRandom rand = new FTKRandom();
        rand.ShuffleList<HexLand>(hlSearch);
        foreach (HexLand hex in hlSearch)
        {
            if (hex.CanTravel() == false)
            {
                continue;
            }

            if (hex.GetPOI() != null)
            {
                continue;
            }

            if (hex.m_PlayersInHex.Count > 0)
            {
                continue;
            }

            return hex;
        }

        // no valid hex
        Debug.LogError("[HexLand.GetRandomAllLandHex] ERROR Wow. Could not find a single empty land hex in the entire game.");
        return null;
    }

    /// <summary>
    /// Gathers land and/or water hexes that lie within the distance band of at least one overworld
    /// character, optionally limited to one realm, to clear hexes or to travelable hexes. It then
    /// returns one at random or, with _spaceOut, the most spread-out one.
    /// </summary>
    public HexLand GetRandomHexNearPlayers(float _dist, float _minRadius, bool _incLand, bool _incWater, bool _spaceOut, bool _emptyHex, bool _travelableOnly,
        GridEditor.FTK_realm.ID _realm = GridEditor.FTK_realm.ID.None, FTKRandom _rand = null)
    {
        List<HexLand> hlSearch = new List<HexLand>();

        List<HexLand> allLandWater = new List<HexLand>();

        if (_incLand)
        {
            allLandWater.AddRange(m_AllLandHexes);
        }
        if (_incWater)
        {
            allLandWater.AddRange(m_AllWaterHexes);
        }

        if (allLandWater.Count > 0)
        {
            foreach (HexLand hl in allLandWater)
            {
                // ID.None means any realm is accepted.
                if (_realm != GridEditor.FTK_realm.ID.None && _realm != hl.GetRealm())
                {
                    continue;
                }

                if (_emptyHex && hl.IsValidClearHex() == false)
                {
                    continue;
                }

                if (_travelableOnly && hl.CanTravel() == false)
                {
                    continue;
                }

                bool add = false;
                // Distance is measured in world space between transforms. Example with _dist 20
                // and _minRadius 5: a hex 12 units from some player qualifies, while one under 5
                // units or 20 or more units from every player does not.
                foreach (CharacterOverworld player in FTKHub.Instance.m_CharacterOverworlds)
                {
                    Vector3 dist = hl.transform.position - player.transform.position;
                    float distMag = dist.magnitude;
                    if (distMag < _dist && distMag >= _minRadius)
                    {
                        add = true;
                        break;
                    }
                }

                if (add)
                {
                    hlSearch.Add(hl);
                }
            }
        }
        
        //shuffle the list since we might only want land hexes with no player and no poi. Done instead of utilizing FTKRandom to avoid collission.
        for (int i = hlSearch.Count - 1; i > 0; i--)
        {
            // Swaps each slot, from the last one down, with a slot drawn from _rand, which is the
            // same generator that later picks or spaces out the hex.
            int j = FTKRandom.Range(_rand, 0, i + 1);
            HexLand temp = hlSearch[i];
            hlSearch[i] = hlSearch[j];
            hlSearch[j] = temp;
        }

        if (hlSearch.Count == 0)
        {
            Debug.LogFormat("[FTKHex.GetRandomHexNearPlayers] ERROR cannot find suitable hex. Max {0} Min {1} incLand {2} incWater {3}", _dist, _minRadius, _incLand, _incWater, _emptyHex, _travelableOnly);
            return null;
        }

        // Land-only spacing applies only when land is included and water is not; otherwise both
        // land and sea count.
        if (_spaceOut)
        {
            return GetRandomHexSpaceOut(hlSearch, _incLand && !_incWater, null, false, _rand);
        }

        // Without spacing, an index drawn from _rand over the shuffled candidates picks the
        // result.
        return hlSearch[FTKRandom.Range(_rand, 0, hlSearch.Count)];
    }

    /// <summary>
    /// Starts the generation coroutine, so this call returns at once and the map is built on a
    /// later frame; the component must be active for StartCoroutine to run.
    /// </summary>
    public void GenerateNewMapFromGameDefintion(GameDefinition _gameDef)
    {
        StartCoroutine(_generateMapCoroutine(_gameDef));
    }

    private IEnumerator _generateMapCoroutine( GameDefinition _gameDef )
    {
        // The collections are cleared before the wait, so anything that reads them during that
        // frame sees an empty map.
        _resetMapInfo();

        yield return new WaitForEndOfFrame();
        if (m_HexBoard != null)
        {
            m_HexBoard.GenerateMap(_gameDef);
        }
        else
        {
            Debug.LogError("No hex board assigned");
        }
    }


    /// <summary>
    /// Stores the HexInfo under its stage and then its realm, creating either level on first use;
    /// registering the same HexInfo twice stores it twice.
    /// </summary>
    public void RegisterHexInfo(HexInfo _hexInfo)
    {
        if (m_HexInfoInRealmStage == null)
        {
            m_HexInfoInRealmStage = new Dictionary<int, Dictionary<GridEditor.FTK_realm.ID, List<HexInfo>>>();
        }

        if (m_HexInfoInRealmStage.ContainsKey(_hexInfo.m_StageIndex) == false)
        {
            m_HexInfoInRealmStage[_hexInfo.m_StageIndex] = new Dictionary<GridEditor.FTK_realm.ID, List<HexInfo>>();
        }
        if (m_HexInfoInRealmStage[_hexInfo.m_StageIndex].ContainsKey(_hexInfo.m_Realm) == false)
        {
            m_HexInfoInRealmStage[_hexInfo.m_StageIndex][_hexInfo.m_Realm] = new List<HexInfo>();
        }

        m_HexInfoInRealmStage[_hexInfo.m_StageIndex][_hexInfo.m_Realm].Add(_hexInfo);
    }

    /// <summary>
    /// Same two-level grouping for HexLands, keyed by the owning HexInfo's stage and realm. This is
    /// the source for GetRealmStageHexList and the random realm pickers.
    /// </summary>
    public void RegisterHexLand(HexLand _hexLand)
    {
        if (m_HexLandInRealmStage == null)
        {
            m_HexLandInRealmStage = new Dictionary<int, Dictionary<GridEditor.FTK_realm.ID, List<HexLand>>>();
        }

        if (m_HexLandInRealmStage.ContainsKey(_hexLand.m_HexInfo.m_StageIndex) == false)
        {
            m_HexLandInRealmStage[_hexLand.m_HexInfo.m_StageIndex] = new Dictionary<GridEditor.FTK_realm.ID, List<HexLand>>();
        }

        if (m_HexLandInRealmStage[_hexLand.m_HexInfo.m_StageIndex].ContainsKey(_hexLand.m_HexInfo.m_Realm) == false)
        {
            m_HexLandInRealmStage[_hexLand.m_HexInfo.m_StageIndex][_hexLand.m_HexInfo.m_Realm] = new List<HexLand>();
        }

        m_HexLandInRealmStage[_hexLand.m_HexInfo.m_StageIndex][_hexLand.m_HexInfo.m_Realm].Add(_hexLand);
    }

    /// <summary>
    /// Orginizing method that stores all HexInfos into a master list
    /// </summary>
    public void AddHexInfo(HexInfo _hexInfo)
    {
        // The index is taken before the add, so the first HexInfo gets 0, the second 1 and so on,
        // which matches GetHexLand's big index.
        _hexInfo.m_Index = m_HexInfos.Count;
        m_HexInfos.Add(_hexInfo);

        // Water or land is decided by the realm's m_IsWater flag in the realm database.
        if (GridEditor.FTK_realmDB.Get(_hexInfo.m_Realm).m_IsWater)
        {
            m_HexInfoWater.Add(_hexInfo);
        }
        else
        {
            m_HexInfoLand.Add(_hexInfo);
        }
    }

    public void AddBorderHexInfo(HexInfo _hexInfo)
    {
        m_BorderHexInfos.Add(_hexInfo);
    }

    /// <summary>
    /// Orginizing method that stores miniHexes into a master list
    /// </summary>
    public void AddPOI(MiniHexInfo _mini)
    {
        MiniHexInfo.MiniHexType type = _mini.m_MiniHexType;
        // Creates the per-type list on first use.
        if (m_MiniHexList.ContainsKey(type) == false)
        {
            m_MiniHexList[type] = new List<MiniHexInfo>();
        }

        m_MiniHexList[type].Add(_mini);
    }

    /// <summary>
    /// Throws KeyNotFoundException if no POI of that type was ever added or listed, because the
    /// type's list is looked up directly.
    /// </summary>
    public void RemovePOI(MiniHexInfo _mini)
    {
        m_MiniHexList[_mini.m_MiniHexType].Remove(_mini);
    }

    /// <summary>
    /// retrieve a list of a specific type of MiniHex and returns it as a copy to prevent accidental manipulation of the master db
    /// Because of the copy we have to cast to the correct type after this call
    /// </summary>
    public List<MiniHexInfo> GetPOIList(MiniHexInfo.MiniHexType _t)
    {
        // A missing type gets an empty list stored, so later AddPOI and RemovePOI calls find that
        // list.
        if (m_MiniHexList.ContainsKey(_t) == false)
        {
            m_MiniHexList[_t] = new List<MiniHexInfo>();
        }

        //retrieving as a copy
        return new List<MiniHexInfo>(m_MiniHexList[_t]);
    }

    /// <summary>
    /// Guarentees that if residue exists, its only 1 entry, or none
    /// Walk a list of lands to find one with the desired realm
    /// Remove it from the list as we use it.
    /// </summary>
    public static HexLand GetPoiTargetFromList(List<HexLand> _sourceList, int _clearRadius, List<HexLand.Type> _desiredType, System.Func<HexLand, bool> pAdditionalStartHexConditions = null, System.Func<HexLand, bool> pAdditionalRadiusHexConditions = null)
    {
        // Searches a shuffled copy but removes the winner from _sourceList itself, so repeated
        // calls on one list never return the same hex twice.
        List<HexLand> hlSearch = new List<HexLand>(_sourceList);

        FTKUtil.Shuffle<HexLand>(hlSearch, null);

        HexLand bestClearHex = null;
        int bestClearRadius = -1;

        // Keeps the strictly best radius and stops as soon as the best reaches _clearRadius.
        // Example with _clearRadius 2 and radii 0, 1, 3: it keeps the first hex, then the second,
        // then the third, and stops.
        for (int i = 0; i < hlSearch.Count; ++i)
        {
            int clearRadius = hlSearch[i].GetMyClearRadius(_clearRadius, _desiredType, pAdditionalStartHexConditions, pAdditionalRadiusHexConditions);
            if (clearRadius > bestClearRadius)
            {
                bestClearRadius = clearRadius;
                bestClearHex = hlSearch[i];
            }
            if (bestClearRadius >= _clearRadius)
            {
                break;
            }
        }

        // An error is logged only when there were candidates; an empty list returns null without a
        // log.
        if (!bestClearHex && hlSearch.Count > 0)
        {
            Debug.LogError("[FTKHex_mapgen.GetPoiTargetFromList] ERROR Could not find POI Target");
        }

        if (bestClearHex)
        {
            _sourceList.Remove(bestClearHex);
            if (bestClearHex.GetPOI())
            {
                Debug.LogError("[FTKHex_mapgen.GetPoiTargetFromList] ERROR best clear hex land has a POI on it");
            }
        }

        return bestClearHex;
    }

    /// <summary>
    /// Returns the first town POI with the ID, or null; entries in the Town list are cast to
    /// MiniHexTown.
    /// </summary>
    public MiniHexTown GetTown(GridEditor.FTK_townStats.ID _townID)
    {
        List<MiniHexInfo> towns = GetPOIList(MiniHexInfo.MiniHexType.Town);
        foreach (MiniHexTown town in towns)
        {
            if (town.m_ID == _townID)
            {
                return town;
            }
        }

        return null;
    }

    /// <summary>
    /// Keeps town POIs whose hex matches both the realm and the stage.
    /// </summary>
    public List<MiniHexTown> GetRealmTowns(GridEditor.FTK_realm.ID _realm, int _stageIndex)
    {
        List<MiniHexInfo> towns = GetPOIList(MiniHexInfo.MiniHexType.Town);
        List<MiniHexTown> towns_room = new List<MiniHexTown>();
        foreach (MiniHexTown town in towns)
        {
            if (town.m_HexLand.m_HexInfo.m_Realm == _realm && town.m_HexLand.m_HexInfo.m_StageIndex == _stageIndex)
            {
                towns_room.Add(town);
            }
        }
        return towns_room;
    }

    /// <summary>
    /// Asks every HexInfo that carries a town ID to create its town.
    /// </summary>
    public void CreateTownMC()
    {
        foreach(HexInfo hi in m_HexInfos)
        {
            if (hi.m_TownID != GridEditor.FTK_townStats.ID.None)
            {
                hi.CreateTown(false, string.Empty);
            }
        }
    }

    /// <summary>
    /// Walks each port shoreline and spawns boat docks spaced along it, naming them from a shuffled
    /// pool of dock-name row IDs.
    /// </summary>
    public void CreatePortsMC()
    {
        List<Google2u.BoatDockNames.rowIds> allBoatDockNames = new List<Google2u.BoatDockNames.rowIds>();
        // 29 dock names are drawn; past 29 candidate spots across all shore lines they are used
        // again from the first.
        for (int i = 0; i < 29; ++i)
        {
            allBoatDockNames.Add((Google2u.BoatDockNames.rowIds)i);
        }

        FTKUtil.Shuffle<Google2u.BoatDockNames.rowIds>(allBoatDockNames, null);

        List<HexLand.Type> desiredType = new List<HexLand.Type>()
        {
            HexLand.Type.Land,
        };

        int nameIndex = 0;
        foreach (List<HexLand> shoreLine in m_PortsShoreLines)
        {
            // The start index is drawn from min(Count-1, 2) up to, but not including, min(Count-1,
            // 6). For a 20-hex shoreline that is 2 to 5; for a line of one or two hexes both
            // bounds are equal and Unity returns the lower one.
            int shoreIndex = UnityEngine.Random.Range(Mathf.Min(shoreLine.Count - 1, 2), Mathf.Min(shoreLine.Count - 1, 6));
            while (shoreIndex < shoreLine.Count)
            {
                // Skips hexes whose GetMyClearRadius(1, land) result is negative.
                while (shoreIndex < shoreLine.Count && shoreLine[shoreIndex].GetMyClearRadius(1, desiredType) < 0)
                {
                    shoreIndex++; //increment shore line index until a valid placement location is found (a town on land with a poi space)
                }
                if (shoreIndex < shoreLine.Count)
                {
                    // A spot is used only if its realm allows ports and the nearest body of water
                    // is larger than 3. The name index advances either way, so a skipped spot
                    // still uses up a name.
                    if (shoreLine[shoreIndex].GetRealmProperties().m_HasPorts && shoreLine[shoreIndex].GetNearestWaterBodySize() > 3)
                    {
                        GameFlowMC.Instance.RPC("SpawnBoatDockHex", shoreLine[shoreIndex].m_ParentIndex, shoreLine[shoreIndex].m_Index, allBoatDockNames[nameIndex % allBoatDockNames.Count].ToString());
                    }
                    shoreIndex += 12; //move far enough from the current index to give another hex a chance
                    nameIndex++;
                }
            }
        }
    }

    public void TEMP_findPortPlacements()
    {
    }

    /// <summary>
    /// Rebuilds the three POI pools from their databases and shuffles them; this must run before
    /// GenerateRealmPOIs, which draws from these pools and empties them. Ignored entries, sanctums
    /// that spawn only in dungeons, and haunts tied to a DLC the platform reports as not owned are
    /// left out.
    /// </summary>
    public void PrepPoiGenerateLists()
    {
        _sanctumsToGenerate = new List<GridEditor.FTK_sanctumStats.ID>();
        _stoneHeroesToGenerate = new List<GridEditor.FTK_stoneHero.ID>();
        _hauntsToGenerate = new List<GridEditor.FTK_hauntStats.ID>();

        foreach (GridEditor.FTK_sanctumStats sanctumStat in GridEditor.FTK_sanctumStatsDB.GetDB().m_Array)
        {
            if (sanctumStat.m_Ignore)
            {
                continue;
            }

            if (sanctumStat.m_Spawn == GridEditor.FTK_sanctumStats.SpawnOption.Dungeon)
            {
                continue;
            }

            _sanctumsToGenerate.Add(GridEditor.FTK_sanctumStats.GetEnum(sanctumStat.m_ID));
        }

        foreach (GridEditor.FTK_stoneHero stoneHero in GridEditor.FTK_stoneHeroDB.GetDB().m_Array)
        {
            if (stoneHero.m_Ignore)
            {
                continue;
            }

            _stoneHeroesToGenerate.Add(GridEditor.FTK_stoneHero.GetEnum(stoneHero.m_ID));
        }

        foreach (GridEditor.FTK_hauntStats haunt in GridEditor.FTK_hauntStatsDB.GetDB().m_Array)
        {
            if (haunt.m_Ignore)
            {
                continue;
            }

            if( haunt.m_DLC != GridEditor.FTK_dlc.ID.None )
            {
                if( PublishPlatform.Instance.HasDLC(GridEditor.FTK_dlcDB.Get(haunt.m_DLC), false) == false )
                {
                    continue;
                }
            }

            _hauntsToGenerate.Add(GridEditor.FTK_hauntStats.GetEnum(haunt.m_ID));
        }
        
        FTKUtil.Shuffle<GridEditor.FTK_sanctumStats.ID>(_sanctumsToGenerate, null);
        FTKUtil.Shuffle<GridEditor.FTK_stoneHero.ID>(_stoneHeroesToGenerate, null);
        FTKUtil.Shuffle<GridEditor.FTK_hauntStats.ID>(_hauntsToGenerate, null);
    }

    /// <summary>
    /// Inspector pair that maps a mini-hex type to its overlay tint.
    /// </summary>
    [System.Serializable]
    public class POIColor
    {
        public MiniHexInfo.MiniHexType m_Type;
        public Color m_Color;
    }

    /// <summary>
    /// Returns the first spawned dungeon with the ID. When a realm is given, the dungeon must also
    /// match that realm and _stageIndex, whose default of -1 then matches only stage -1 hexes.
    /// </summary>
    public MiniHexDungeon GetSpecificDungeon( GridEditor.FTK_dungeonEncounter.ID _dungeon, GridEditor.FTK_realm.ID _realm = GridEditor.FTK_realm.ID.None, int _stageIndex = -1)
    {
        List<MiniHexInfo> dungeons = GetPOIList(MiniHexInfo.MiniHexType.Dungeon);
        foreach(MiniHexDungeon dungeon in dungeons)
        {
            if (dungeon.m_ID == _dungeon)
            {
                if (_realm != GridEditor.FTK_realm.ID.None)
                {
                    if (dungeon.m_HexLand.m_HexInfo.m_Realm == _realm && dungeon.m_HexLand.m_HexInfo.m_StageIndex == _stageIndex)
                    {
                        return dungeon;
                    }
                }
                else
                {
                    return dungeon;
                }
            }
        }

        //desired dungeon is not spawned!
        Debug.Log(_dungeon + " does not exist in game");
        return null;
    }

    /// <summary>
    /// Returns the spawned dungeon for the first override entry marked m_IsEndDungeon, searching
    /// every realm. The result is null when there are no overrides or none is an end dungeon.
    /// </summary>
    public MiniHexDungeon GetEndDungeon()
    {
        GameDefinition gameDef = GameLogic.Instance.GetGameDef();
        if (gameDef.m_DungeonDefOverride != null)
        {
            foreach (GridEditor.FTK_dungeonEncounter.ID dungeon in gameDef.m_DungeonDefOverride.Keys)
            {
                if (gameDef.m_DungeonDefOverride[dungeon].m_IsEndDungeon)
                {
                    return GetSpecificDungeon(dungeon);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Popping one from each sea cave and kraken ward type
    /// Popping lighthouse as coastal
    /// </summary>
    public void CreateOceanPoisMC(GameDefinition _fromGameDef)
    {
        // Nothing is placed when the game definition has no ocean realm.
        GridEditor.FTK_realm.ID oceanID = _fromGameDef.GetOceanRealmID();
        List<HexLand> closestList = new List<HexLand>();
        if (oceanID != GridEditor.FTK_realm.ID.None)
        {
            // Kraken wards need both the game flag and the shared KrakenWards lore purchase, and
            // lighthouses need the Lighthouse purchase; the sea cave count comes straight from the
            // definition.
            int caveCount = _fromGameDef.m_SeaCaveCount, krakenWardCount = 0, lighthouseCount = 0;
            if (_fromGameDef.m_HasKraken && GridEditor.FTK_loreItemDB.Get(GridEditor.FTK_loreItem.ID.KrakenWards).IsPurchasedShared())
            {
                krakenWardCount = _fromGameDef.m_KrakenWardCount;
            }
            if (GridEditor.FTK_loreItemDB.Get(GridEditor.FTK_loreItem.ID.Lighthouse).IsPurchasedShared())
            {
                lighthouseCount = _fromGameDef.m_LightHouseCount;
            }

            // Lighthouses are placed only inside this block, so when there are no caves and no
            // wards, none are placed.
            if (krakenWardCount > 0 || caveCount > 0)
            {
                int poiClearRadius = _fromGameDef.GetOverworldRealmProperties(oceanID, -1).m_PoiClearRadius;
                // Each interval is the number of ocean HexInfos at stage -1 per item, so that
                // stage and realm key must exist. A zero count makes the float division give
                // infinity, so bow.Count / interval is 0 and that type places nothing. Example: 40
                // ocean hexes and 4 caves give an interval of 10, so a 22-hex body gets 2 caves.
                float krakenWardInterval = (float)m_HexInfoInRealmStage[-1][oceanID].Count / krakenWardCount;
                float caveInterval = (float)m_HexInfoInRealmStage[-1][oceanID].Count / caveCount;
                float lighthouseInterval = (float)m_HexInfoInRealmStage[-1][oceanID].Count / lighthouseCount;

                // Caps the loop at 100 bodies of water.
                int safety = 100;
                List<HexLand.Type> desiredType = new List<HexLand.Type>()
                {
                    HexLand.Type.Sea,
                };
                foreach (List<HexInfo> bow in m_BodiesOfWater)
                {
                    // Bodies of four HexInfos or fewer get no POIs.
                    if (bow.Count > 4)
                    {
                        List<HexLand> allHexesInBow = new List<HexLand>();
                        foreach (HexInfo waterHex in bow)
                        {
                            allHexesInBow.AddRange(waterHex.m_HexLands);
                        }
                        // Each body's share is capped by what is still left, so the totals from
                        // the definition are not exceeded.
                        int maxKrakenWards = FTKUtil.RoundToInt(bow.Count / krakenWardInterval);
                        maxKrakenWards = Mathf.Min(maxKrakenWards, krakenWardCount);
                        for (int i = 0; i < maxKrakenWards; i++)
                        {
                            // Wards use the far-from-shore radius check, while lighthouses and
                            // caves use the regular sea radius check. Every pick is removed from
                            // allHexesInBow, so items in one body never share a hex.
                            HexLand _topLand = GetPoiTargetFromList(allHexesInBow, poiClearRadius, desiredType, HexLand.Helpers.SeaPOIHexValidator, HexLand.Helpers.SeaFarFromShoreRadiusValidator);
                            FTKHub.Instance.NetworkInstantisateMiniHex("MMutility", _topLand.gameObject, GridEditor.FTK_utility.ID.KrakenWard);
                        }
                        krakenWardCount -= maxKrakenWards;

                        int maxLighthouses = FTKUtil.RoundToInt(bow.Count / lighthouseInterval);
                        maxLighthouses = Mathf.Min(maxLighthouses, lighthouseCount);
                        for (int i = 0; i < maxLighthouses; i++)
                        {
                            HexLand _topLand = GetPoiTargetFromList(allHexesInBow, poiClearRadius, desiredType, HexLand.Helpers.SeaPOIHexValidator, HexLand.Helpers.SeaPOIRadiusValidator);
                            FTKHub.Instance.NetworkInstantisateMiniHex("MMutility", _topLand.gameObject, GridEditor.FTK_utility.ID.Lighthouse);
                        }
                        lighthouseCount -= maxLighthouses;

                        int maxSeaCaves = FTKUtil.RoundToInt(bow.Count / caveInterval);
                        maxSeaCaves = Mathf.Min(maxSeaCaves, caveCount);
                        for (int i = 0; i < maxSeaCaves; i++)
                        {
                            HexLand _topLand = GetPoiTargetFromList(allHexesInBow, poiClearRadius, desiredType, HexLand.Helpers.SeaPOIHexValidator, HexLand.Helpers.SeaPOIRadiusValidator);
                            FTKHub.Instance.NetworkInstantisateMiniHex("MMdungeon", _topLand.gameObject, GridEditor.FTK_dungeonEncounter.ID.SeaCave, MiniHexDungeon.DungeonType.SeaCave, GetNextDungeonInstanceID(GridEditor.FTK_dungeonEncounter.ID.SeaCave));
                        }
                        caveCount -= maxSeaCaves;

                        // Stops once every remaining count is used up.
                        if (krakenWardCount <= 0 && caveCount <= 0 && lighthouseCount <= 0)
                        {
                            break;
                        }
                    }

                    safety--;
                    if (safety <= 0)
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts the registered dungeons with this ID, giving 0 for the first and 1 for the second.
    /// Call it before spawning, so the new dungeon gets the next number.
    /// </summary>
    public int GetNextDungeonInstanceID(GridEditor.FTK_dungeonEncounter.ID _dungeonID)
    {
        List<MiniHexInfo> previous = GetPOIList(MiniHexInfo.MiniHexType.Dungeon).FindAll(x => ((MiniHexDungeon)x).m_ID == _dungeonID);
        return previous.Count;
    }

    /// <summary>
    /// returns a dict of
    /// [stage num]
    /// [realm] vector3 (calculation of all the center positions of each hex land per realm)
    /// </summary>
    public Dictionary<int, Dictionary<GridEditor.FTK_realm.ID, Vector3>> GetAverageRealmPositions()
    {
        // Averages HexInfo positions per stage and realm; for example, HexInfos at (0,0,0) and
        // (10,0,4) give (5,0,2). No realm list is empty, because RegisterHexInfo only creates a
        // list while adding to it.
        Dictionary<int, Dictionary<GridEditor.FTK_realm.ID, Vector3>> infos = new Dictionary<int, Dictionary<GridEditor.FTK_realm.ID, Vector3>>();
        foreach (int stage in m_HexInfoInRealmStage.Keys)
        {
            if (infos.ContainsKey(stage) == false)
            {
                infos.Add(stage, new Dictionary<GridEditor.FTK_realm.ID, Vector3>());
            }

            foreach (GridEditor.FTK_realm.ID realm in m_HexInfoInRealmStage[stage].Keys)
            {
                Vector3 pos = Vector3.zero;
                foreach (HexInfo hi in m_HexInfoInRealmStage[stage][realm])
                {
                    pos += hi.transform.position;
                }
                pos /= m_HexInfoInRealmStage[stage][realm].Count;

                infos[stage].Add(realm, pos);
            }
        }

        return infos;
    }

    /// <summary>
    /// Links the built map in order: HexInfo neighbors, HexLand neighbors, map bounds, shore flags
    /// and lists, bodies of water, port shorelines and the story-quest queue. Each later step reads
    /// neighbor arrays or flags that an earlier step set, so the order matters.
    /// </summary>
    public void InitializeHexConnections()
    {
        GameDefinition gameDef = GameLogic.Instance.GetGameDef();

        // The map-generation random is recreated from the stored seed each time this runs, which
        // restarts its sequence.
        GameLogic.Instance.m_MapGenRandom = new FTKRandom(GameLogic.Instance.m_MapGenRandomSeed);

        // client only processing
        if (GameLogic.Instance.IsMasterClient == false)
        {
            // call all the awake functions in order
            foreach (HexInfo hi in m_HexInfos)
            {
                hi.PostAwake();
            }
        }

        // Bounds start at plus and minus 1,000,000, so the first HexLand position replaces both;
        // the HexLand loop below widens them.
        GameLogic.Instance.m_MapMinBounds = new Vector3(1000000, 1000000, 1000000);
        GameLogic.Instance.m_MapMaxBounds = new Vector3(-1000000, -1000000, -1000000);

        // Every pair of HexInfos is compared, which is O(n²); centers within 16 units count as
        // neighbors.
        foreach (HexInfo hi_1 in m_HexInfos)
        {
            hi_1.m_NeighborCount = 0;
            foreach (HexInfo hi_2 in m_HexInfos)
            {
                if (hi_1 != hi_2)
                {
                    float dist = Vector3.Distance(hi_1.transform.position, hi_2.transform.position);

                    float tileDist = 16f;
                    if (dist <= tileDist)
                    {
                        // Centers under 1 unit apart are logged by name, and such pairs are still
                        // linked.
                        if (dist < 1)
                        {
                            Debug.Log(hi_1.name + "   " + hi_2.name);
                        }

                        // Neighbors go into the fixed-size m_Neighbors array; any beyond its
                        // length are dropped with a log message.
                        if (hi_1.m_NeighborCount < hi_1.m_Neighbors.Length)
                            hi_1.m_Neighbors[hi_1.m_NeighborCount++] = hi_2;
                        else
                            Debug.Log("InitializeHexConnect Error");
                    }
                }
            }
        }

        // HexLands of all three kinds are linked, but only land hexes are sorted into the shore
        // lists below.
        List<HexLand> allHexLands = new List<HexLand>(Instance.m_AllLandHexes);
        allHexLands.AddRange(m_AllWaterHexes);
        allHexLands.AddRange(m_AllNonWalkableHexes);

        //allHexLands validate nearby hexes

        //inefficient but legit simple solution for now.
        for (int hl_1 = 0; hl_1 < allHexLands.Count; ++hl_1)
        {
            HexLand hLand_1 = allHexLands[hl_1];
            // The count is reset, the rotation cleared and the hex set idle before linking, so
            // results from an earlier run do not carry over.
            hLand_1.m_NeighborCount = 0;
            //reset all hexLand rotations
            hLand_1.transform.rotation = Quaternion.identity;
            hLand_1.SetIdle();

            List<HexLand> hlLand_hl = new List<HexLand>();

            //game logic control to better align the overall map based on the size.
            GameLogic.Instance.m_MapMinBounds = Vector3.Min(GameLogic.Instance.m_MapMinBounds, hLand_1.transform.position);
            GameLogic.Instance.m_MapMaxBounds = Vector3.Max(GameLogic.Instance.m_MapMaxBounds, hLand_1.transform.position);

            //search all hex lands in the same 'hex Info'
            //what defines a close neighbor is the difference between distance between the two hex lands and distance between the radius modified
            //tileDistance adjusted by a value to have a hardcoded leniency

            foreach (HexLand hLand_2 in hLand_1.m_HexInfo.m_HexLands)
            {
                if (hLand_1 != hLand_2)
                {
                    float dist = Vector3.Distance(hLand_1.transform.position, hLand_2.transform.position);

                    // consider different values
                    // 1.8 * 2 == 3.60 -> not correct
                    // 0.58 => 1.76 -> not correct
                    // 2 * 1.732 => 3.47 -> this is the distance from the center of the hex to the vertices

                    float tileDist = 3.47f;
                    // Each close hex is both recorded in hlLand_hl and passed to
                    // AssignSpatialNeighbor.
                    if (dist <= tileDist)
                    {
                        hlLand_hl.Add(hLand_2);
                        hLand_1.AssignSpatialNeighbor(hLand_2);
                    }
                }
            }

            //search hex lands in a different hex info
            for (int i = 0; i < hLand_1.m_HexInfo.m_NeighborCount; ++i)
            {
                // Only the HexInfo neighbors found in the 16-unit pass are searched, so a
                // HexLand's neighbors across a boundary depend on that pass.
                HexInfo hArea_2 = hLand_1.m_HexInfo.m_Neighbors[i];
                //internally search the special hexes to simply check
                foreach (HexLand hLand_3 in hArea_2.m_HexLands)
                {
                    if (hLand_1 != hLand_3)
                    {
                        float dist = Vector3.Distance(hLand_1.transform.position, hLand_3.transform.position);
                        float tileDist = 3.47f;
                        if (dist <= tileDist)
                        {
                            hlLand_hl.Add(hLand_3);
                            hLand_1.AssignSpatialNeighbor(hLand_3);
                        }
                    }
                }
            }

            // The collected list replaces m_Neighbors, and m_NeighborCount is set to its length.
            hLand_1.m_Neighbors = FTKUtil.ListToArray(hlLand_hl);
            hLand_1.m_NeighborCount = hLand_1.m_Neighbors.Length;
        }


        // ResolveTopAndBottom runs only after every HexLand has its neighbors.
        foreach (HexLand hLand_1 in allHexLands)
        {
            hLand_1.ResolveTopAndBottom();
        }


        // sort the new grids into the proper list
        foreach (HexLand hl in Instance.m_AllLandHexes)
        {
            //Determine shore land based on underwater state
            if (hl.IsShoreLand())
            {
                // Every shore land hex is flagged and listed, while port candidates also exclude
                // water and ocean realms.
                m_AllShoreHexes.Add(hl);
                hl.m_IsShore = true;

                if (hl.IsWaterOrOceanRealm() == false)
                {
                    m_AllPortsShoreHexes.Add(hl);
                }
            }
        }

        // All water HexInfos across stages are gathered, and the first remaining one is
        // flood-filled each pass, so each connected group becomes one body and each water HexInfo
        // lands in exactly one body.
        List<HexInfo> allWater = new List<HexInfo>();
        foreach (int stage in m_HexInfoInRealmStage.Keys)
        {
            foreach (GridEditor.FTK_realm.ID realm in m_HexInfoInRealmStage[stage].Keys)
            {
                if (GridEditor.FTK_realmDB.Get(realm).m_IsWater)
                {
                    allWater.AddRange(m_HexInfoInRealmStage[stage][realm]);
                }
            }
        }

        while (allWater.Count > 0)
        {
            HexInfo hi = allWater[0];
            allWater.RemoveAt(0);

            m_BodiesOfWater.Add(GatherBodyOfWater(hi, allWater));
        }


        // Shoreline seeds are the port shore land hexes plus non-walkable shore hexes outside
        // water realms; each seed is used up by the shoreline it joins.
        List<HexLand> allShoreLine = new List<HexLand>(m_AllPortsShoreHexes);
        foreach (HexLand hl in m_AllNonWalkableHexes)
        {
            if (hl.IsShoreLand())
            {
                hl.m_IsShore = true;

                if (hl.IsWaterOrOceanRealm() == false)
                {
                    allShoreLine.Add(hl);
                }
            }
        }

        while (allShoreLine.Count > 0)
        {
            HexLand hl = allShoreLine[0];
            allShoreLine.RemoveAt(0);

            m_PortsShoreLines.Add(BuildShoreLine(hl, allShoreLine));
        }

        // Fills the story-quest queue per stage and realm with every non-town HexInfo. WaterRealm
        // hexes also need at least one entry in m_WaterRealmLandHexes, and each realm gets a list
        // even if nothing qualifies.
        foreach( int stage in Instance.m_HexInfoInRealmStage.Keys )
        {
            foreach( List<HexInfo> realmHexes in Instance.m_HexInfoInRealmStage[stage].Values )
            {
                foreach( HexInfo realmHex in realmHexes )
                {
                    if (!m_StoryQuestRealmStageQueue.ContainsKey(stage))
                    {
                        m_StoryQuestRealmStageQueue[stage] = new Dictionary<GridEditor.FTK_realm.ID, List<HexInfo>>();
                    }

                    if ( !m_StoryQuestRealmStageQueue[stage].ContainsKey(realmHex.m_Realm))
                    {
                        m_StoryQuestRealmStageQueue[stage][realmHex.m_Realm] = new List<HexInfo>();
                    }

                    if( realmHex.m_TownID == GridEditor.FTK_townStats.ID.None )
                    {
                        bool canAddtoList = true;
                        if( realmHex.m_Realm == GridEditor.FTK_realm.ID.WaterRealm )
                        {
                            if( realmHex.m_WaterRealmLandHexes == null || realmHex.m_WaterRealmLandHexes.Count == 0 )
                            {
                                canAddtoList = false;
                            }
                        }
                        if( canAddtoList )
                        {
                            Instance.m_StoryQuestRealmStageQueue[stage][realmHex.m_Realm].Add(realmHex);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Flood-fills from _wh, moving each reached HexInfo out of _allWH. The recursion follows only
    /// neighbors whose realm is water, and the Contains check stops revisits.
    /// </summary>
    static List<HexInfo> GatherBodyOfWater(HexInfo _wh, List<HexInfo> _allWH)
    {
        List<HexInfo> bodyOfWater = new List<HexInfo>();
        AddNeighborHexInfo(bodyOfWater, _wh, _allWH);

        return bodyOfWater;
    }

    static void AddNeighborHexInfo(List<HexInfo> _bw, HexInfo _hi, List<HexInfo> _allWH)
    {
        if (_bw.Contains(_hi) == false)
        {
            _allWH.Remove(_hi);
            _bw.Add(_hi);

            for (int i = 0; i < _hi.m_NeighborCount; ++i)
            {
                if (GridEditor.FTK_realmDB.Get(_hi.m_Neighbors[i].m_Realm).m_IsWater)
                {
                    AddNeighborHexInfo(_bw, _hi.m_Neighbors[i], _allWH);
                }
            }
        }
    }

    /// <summary>
    /// Builds one ordered shoreline from a start hex. The start's shore neighbors become seeds: the
    /// first seed is extended by appending and every later seed by prepending, through
    /// GetNextShoreLine.
    /// </summary>
    static List<HexLand> BuildShoreLine(HexLand _startShoreLine, List<HexLand> _allShoreLines)
    {
        List<HexLand> shoreLine = new List<HexLand>();

        // collect all possible shore lines
        for (int i = 0; i < _startShoreLine.m_NeighborCount; ++i)
        {
            HexLand hex = _startShoreLine.m_Neighbors[i];
            if (hex.m_IsShore)
            {
                shoreLine.Add(hex);
                _allShoreLines.Remove(hex);
            }
        }

        List<HexLand> retVal = new List<HexLand>();
        retVal.Add(_startShoreLine);

        // dir 0 grows the tail and any later seed grows the head. _last is read before
        // GetNextShoreLine adds the current hex, so it is the hex at that end just before, which
        // keeps the walk from stepping back.
        int dir = 0;
        foreach (HexLand start in shoreLine)
        {
            HexLand previous = start;
            if (dir == 0)
            {
                HexLand next;
                do
                {
                    next = GetNextShoreLine(retVal, previous, _allShoreLines, retVal[retVal.Count-1], dir);
                    previous = next;
                }
                while (next != null);
            }
            else
            {
                HexLand next;
                do
                {
                    next = GetNextShoreLine(retVal, previous, _allShoreLines, retVal[0], dir);
                    previous = next;
                }
                while (next != null);
            }
            ++dir;
        }

        return retVal;
    }

    /// <summary>
    /// Adds _current at the tail (dir 0) or the head, then returns its first shore neighbor other
    /// than _last and removes that neighbor from the pool. If that neighbor was already taken, or
    /// the pool is empty, the walk ends with null.
    /// </summary>
    static HexLand GetNextShoreLine( List<HexLand> _currentLine, HexLand _current, List<HexLand> _allShoreLines, HexLand _last, int _dir )
    {
        if (_dir == 0)
        {
            _currentLine.Add(_current);
        }
        else
        {
            _currentLine.Insert(0, _current);
        }

        if (_allShoreLines.Count == 0)
        {
            return null;
        }

        for (int i = 0; i < _current.m_NeighborCount; ++i)
        {
            HexLand hl = _current.m_Neighbors[i];
            if (hl.m_IsShore && hl != _last)
            {
                if (_allShoreLines.Remove(hl))
                {
                    return hl;
                }
                else
                {
                    return null;
                }
            }
        }

        return null;


    }

    /// <summary>
    /// Caches realm centers and has each HexInfo collect its clouds; run it after all hexes are
    /// registered, so the averages cover the whole map.
    /// </summary>
    public void InitializePOIMapData()
    {
        m_RealmAverageCenters = GetAverageRealmPositions();

        foreach (HexInfo hi in m_HexInfos)
        {
            hi.CollectClouds();
        }
    }

    /// <summary>
    /// Takes the realm's first listed town hex and returns the registered HexInfo at this stage
    /// with the same town ID. It returns null when the realm lists no town hexes or nothing
    /// matches.
    /// </summary>
    HexInfo GetStartTownHexInfo(GridEditor.FTK_realm.ID _realmID, int _stageIndex)
    {
        HexInfo[] potentialTownHextes = GridEditor.FTK_realmDB.Get(_realmID).m_TownHexes;
        if (potentialTownHextes.Length > 0)
        {
            List<HexInfo> townHexInfo = FTKUtil.ArrayToList(potentialTownHextes);
            HexInfo matchedTownHex = null;
            foreach (HexInfo search in Instance.m_HexInfoInRealmStage[_stageIndex][_realmID])
            {
                if (search.m_TownID == townHexInfo[0].m_TownID)
                {
                    matchedTownHex = search;
                    break;
                }
            }
            return matchedTownHex;
        }

        return null;
    }

    /// <summary>
    /// Returns the queued story hex farthest from the start town. With no start town, it returns
    /// the only queued hex when there is exactly one, else null; with a start town but nothing
    /// farther away, it returns the start hex itself.
    /// </summary>
    HexInfo GetFurtherestHexInfo(GridEditor.FTK_realm.ID _realmID, int _stageIndex)
    {
        HexInfo startHex = GetStartTownHexInfo(_realmID, _stageIndex);
        HexInfo result = startHex;
        float furtherestDist = 0;
        if (startHex)
        {
            foreach (HexInfo hi in m_StoryQuestRealmStageQueue[_stageIndex][_realmID])
            {
                float dist = (hi.transform.position - startHex.transform.position).magnitude;
                if (dist > furtherestDist)
                {
                    furtherestDist = dist;
                    result = hi;
                }
            }
        }
        else if (m_StoryQuestRealmStageQueue[_stageIndex][_realmID].Count == 1)
        {
            result = m_StoryQuestRealmStageQueue[_stageIndex][_realmID][0];
        }
        return result;
    }

    /// <summary>
    /// Places one realm-stage's points of interest. The main dungeon and the boss go on the
    /// farthest story hexes, and every other type goes on hexes drawn from a shuffled copy of the
    /// realm's HexLands. Each GetPoiTargetFromList call removes its pick from closestList, so POIs
    /// in one call never share a hex.
    /// </summary>
    public void GenerateRealmPOIs(GameDefinition _gameDef, GridEditor.FTK_realm.ID _realm, int _stageIndex, int _fairyFountains, int _stoneTables, int _localArenas, bool _allowedMainDungeon)
    {
        RealmProperties stageRealmProperties = _gameDef.GetRealmProperties(_realm, _stageIndex);
        List<HexLand> closestList = new List<HexLand>(m_HexLandInRealmStage[_stageIndex][_realm]);
        FTKUtil.Shuffle<HexLand>(closestList, null);

        GridEditor.FTK_realm realmStats = GridEditor.FTK_realmDB.Get(_realm);
        bool isOcean = (_realm == _gameDef.GetOceanRealmID());
        int poiClearRadius = _gameDef.GetOverworldRealmProperties(_realm, _stageIndex).m_PoiClearRadius;

        HexInfo furtherestFromStartHexInfo = GetFurtherestHexInfo(_realm, _stageIndex);

        List<HexLand> selectionRadiusOfFurthest = new List<HexLand>();
        List<HexLand.Type> desiredPoiLandType = new List<HexLand.Type>();
        System.Func<HexLand, bool> desiredHexSelector = null;
        System.Func<HexLand, bool> desiredRadiusHexValidation = null;
        // The ocean uses sea hexes with the sea validators; other realms use land hexes with no
        // extra checks.
        if (isOcean)
        {
            desiredHexSelector = HexLand.Helpers.SeaPOIHexValidator;
            desiredRadiusHexValidation = HexLand.Helpers.SeaPOIRadiusValidator;
            desiredPoiLandType.Add(HexLand.Type.Sea);
        }
        else
        {
            desiredPoiLandType.Add(HexLand.Type.Land);
        }

        if( stageRealmProperties.m_MainDungeon != GridEditor.FTK_dungeonEncounter.ID.None )
        {
            if (furtherestFromStartHexInfo == null)
            {
                Debug.LogErrorFormat("Realm {0} has main dungeon, but no furtherestFromStartHexInfo", realmStats.m_ID);
            }
            else
            {
                if (_allowedMainDungeon)
                {
                    // Removing this HexInfo from the queue makes the next GetFurtherestHexInfo
                    // call return a different hex, so the boss does not land on the main dungeon's
                    // hex.
                    m_StoryQuestRealmStageQueue[_stageIndex][_realm].Remove(furtherestFromStartHexInfo);
                    List<HexLand> selectionRadiusOfFurthestMD = FTKUtil.ArrayToList(furtherestFromStartHexInfo.m_HexLands);
                    HexLand targetMD = GetPoiTargetFromList(selectionRadiusOfFurthestMD, poiClearRadius, desiredPoiLandType, pAdditionalStartHexConditions: desiredHexSelector, pAdditionalRadiusHexConditions: desiredRadiusHexValidation);
                    FTKHub.Instance.NetworkInstantisateMiniHex("MMdungeon", targetMD.gameObject, stageRealmProperties.m_MainDungeon, MiniHexDungeon.DungeonType.Main, GetNextDungeonInstanceID(stageRealmProperties.m_MainDungeon));
                }
            }
        }

        // Recomputed because the main dungeon may have removed the previous result from the queue.
        furtherestFromStartHexInfo = GetFurtherestHexInfo(_realm, _stageIndex);
        if (stageRealmProperties.m_BossEnemy != GridEditor.FTK_enemySet.ID.None)
        {
            HexLandID bossHexLandId;
            // For SeaKing the boss uses the special HexLand of the farthest hex, and that HexInfo
            // stays in the queue.
            if (_realm == GridEditor.FTK_realm.ID.SeaKing)
            {
                // boss belongs at specific hex
                bossHexLandId = furtherestFromStartHexInfo.m_SpecialHexLand.GetHexLandID();
            }
            else
            {
                furtherestFromStartHexInfo = GetFurtherestHexInfo(_realm, _stageIndex);
                m_StoryQuestRealmStageQueue[_stageIndex][_realm].Remove(furtherestFromStartHexInfo);
                List<HexLand> selectionRadiusOfFurthestBoss = FTKUtil.ArrayToList(furtherestFromStartHexInfo.m_HexLands);
                bossHexLandId = GetPoiTargetFromList(selectionRadiusOfFurthestBoss, poiClearRadius, desiredPoiLandType, pAdditionalStartHexConditions: desiredHexSelector, pAdditionalRadiusHexConditions: desiredRadiusHexValidation).GetComponent<HexLand>().GetHexLandID();
            }
            GridEditor.FTK_enemyCombat.ID[] enemySet = GridEditor.FTK_enemySetDB.Get(stageRealmProperties.m_BossEnemy).GetEnemySet();
            // A set with one enemy spawns a single enemy and a larger set spawns a camp; either
            // way the RPC sends only the first enemy ID.
            string method = (enemySet.Length == 1) ? "SpawnEnemyHex" : "SpawnEnemyCampHex";
            GameFlowMC.Instance.RPC(method, bossHexLandId.m_BigIndex, bossHexLandId.m_SmallIndex, enemySet[0].ToString());
        }

        // Mini dungeons and the types after them draw from closestList in this fixed order, so
        // earlier types get first choice of well-spread hexes.
        if (stageRealmProperties.m_MiniDungeons != null)
        {
            for (int i = 0; i < stageRealmProperties.m_MiniDungeons.Count; ++i)
            {
                GridEditor.FTK_dungeonEncounter.ID miniDungeon = stageRealmProperties.m_MiniDungeons[i];
                HexLand target = GetPoiTargetFromList(closestList, poiClearRadius, desiredPoiLandType, pAdditionalStartHexConditions: desiredHexSelector, pAdditionalRadiusHexConditions: desiredRadiusHexValidation);
                FTKHub.Instance.NetworkInstantisateMiniHex("MMdungeon", target.gameObject, miniDungeon, MiniHexDungeon.DungeonType.Mini, Instance.GetNextDungeonInstanceID(miniDungeon));
            }
        }

        if (stageRealmProperties.m_HasAlluringPools && GridEditor.FTK_loreItemDB.Get(GridEditor.FTK_loreItem.ID.AlluringPools).IsPurchasedShared())
        {
            HexLand hexToSpawnPool = GetPoiTargetFromList(closestList, poiClearRadius, desiredPoiLandType, pAdditionalStartHexConditions: desiredHexSelector, pAdditionalRadiusHexConditions: desiredRadiusHexValidation);
            FTKHub.Instance.NetworkInstantisateMiniHex("alluringPool", hexToSpawnPool.gameObject, null);
        }

        // The utility POIs from here on are gated on shared lore purchases; their counts come
        // either from the arguments or from the realm properties.
        if( GridEditor.FTK_loreItemDB.Get(GridEditor.FTK_loreItem.ID.StoneTable).IsPurchasedShared() )
        {
            for (int p = 0; p < _stoneTables; p++)
            {
                HexLand hexToSpawnStoneTable = GetPoiTargetFromList(closestList, poiClearRadius, desiredPoiLandType, pAdditionalStartHexConditions: desiredHexSelector, pAdditionalRadiusHexConditions: desiredRadiusHexValidation);
                FTKHub.Instance.NetworkInstantisateMiniHex("MMutility", hexToSpawnStoneTable.gameObject, GridEditor.FTK_utility.ID.StoneTable);
            }
        }

        if (GridEditor.FTK_loreItemDB.Get(GridEditor.FTK_loreItem.ID.NightMarket).IsPurchasedShared())
        {
            for (int p = 0; p < stageRealmProperties.m_NightMarkets; p++)
            {
                HexLand hexToSpawnMarket = GetPoiTargetFromList(closestList, poiClearRadius, desiredPoiLandType, pAdditionalStartHexConditions: desiredHexSelector, pAdditionalRadiusHexConditions: desiredRadiusHexValidation);
                FTKHub.Instance.NetworkInstantisateMiniHex("MMutility", hexToSpawnMarket.gameObject, GridEditor.FTK_utility.ID.NightMarket);
            }
        }
        
        if (GridEditor.FTK_loreItemDB.Get(GridEditor.FTK_loreItem.ID.DarkCarnival).IsPurchasedShared())
        {
            for (int p = 0; p < stageRealmProperties.m_DarkCarnivals; p++)
            {
                HexLand hexToSpawnMarket = GetPoiTargetFromList(closestList, poiClearRadius, desiredPoiLandType, pAdditionalStartHexConditions: desiredHexSelector, pAdditionalRadiusHexConditions: desiredRadiusHexValidation);
                GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", hexToSpawnMarket.m_ParentIndex, hexToSpawnMarket.m_Index, (int)GridEditor.FTK_miniEncounter.ID.DarkCarnival, true, false); // star tot at this location
            }
        }

        if (_gameDef.m_ReduceChaosPOI != GridEditor.FTK_miniEncounter.ID.None)
        {
            for (int p = 0; p < stageRealmProperties.m_ReduceChaosPOIs; p++)
            {
                HexLand hex = GetPoiTargetFromList(closestList, poiClearRadius, desiredPoiLandType, pAdditionalStartHexConditions: desiredHexSelector, pAdditionalRadiusHexConditions: desiredRadiusHexValidation);
                GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", hex.m_ParentIndex, hex.m_Index, (int)_gameDef.m_ReduceChaosPOI, true, _gameDef.m_HideReduceChaosPOI); // star tot at this location
            }
        }

        for (int p = 0; p < _fairyFountains; p++)
        {
            HexLand hexloc = GetPoiTargetFromList(closestList, poiClearRadius, desiredPoiLandType, pAdditionalStartHexConditions: desiredHexSelector, pAdditionalRadiusHexConditions: desiredRadiusHexValidation);
            GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", hexloc.m_ParentIndex, hexloc.m_Index, (int)GridEditor.FTK_miniEncounter.ID.fairyFountain, true, _gameDef.m_HideFairyFountain); // star tot at this location
        }

        // Local arenas need both an arena definition and the LocalArena purchase.
        if (_gameDef.GetArenaDefinition() != null )
        {
            if( GridEditor.FTK_loreItemDB.Get(GridEditor.FTK_loreItem.ID.LocalArena).IsPurchasedShared() )
            {
                for (int p = 0; p < _localArenas; p++)
                {
                    HexLand hexToSpawnArena = GetPoiTargetFromList(closestList, poiClearRadius, desiredPoiLandType, pAdditionalStartHexConditions: desiredHexSelector, pAdditionalRadiusHexConditions: desiredRadiusHexValidation);
                    FTKHub.Instance.NetworkInstantisateMiniHex("MMutility", hexToSpawnArena.gameObject, GridEditor.FTK_utility.ID.LocalArena);
                }
            }
        }

        if (GridEditor.FTK_loreItemDB.Get(GridEditor.FTK_loreItem.ID.GamblingDen).IsPurchasedShared())
        {
            for (int p = 0; p < stageRealmProperties.m_GamblingDens; p++)
            {
                HexLand gamblingdenhexLand = GetPoiTargetFromList(closestList, poiClearRadius, desiredPoiLandType, pAdditionalStartHexConditions: desiredHexSelector, pAdditionalRadiusHexConditions: desiredRadiusHexValidation);
                GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", gamblingdenhexLand.m_ParentIndex, gamblingdenhexLand.m_Index, (int)GridEditor.FTK_miniEncounter.ID.GamblingDen, true, true); // star tot at this location
            }
        }

        // Sanctums are drawn at random from the shared pool and removed, so each sanctum appears
        // at most once per map. The grand flag comes from the lore database.
        for (int p = 0; p < stageRealmProperties.m_Sanctums; p++)
        {
            if (_sanctumsToGenerate.Count == 0)
            {
                Debug.Log("Not enough Sanctums to generate");
                break;
            }
            GridEditor.FTK_sanctumStats.ID sanctumEnum = _sanctumsToGenerate[UnityEngine.Random.Range(0, _sanctumsToGenerate.Count)];
            _sanctumsToGenerate.Remove(sanctumEnum);
            bool isGrand = GridEditor.FTK_lorePoisDB.GetDB().IsGrandSanctumTypeUnlocked(sanctumEnum);

            HexLand hexLand = GetPoiTargetFromList(closestList, poiClearRadius, desiredPoiLandType, pAdditionalStartHexConditions: desiredHexSelector, pAdditionalRadiusHexConditions: desiredRadiusHexValidation);
            FTKHub.Instance.NetworkInstantisateMiniHex("MMsanctum", hexLand.gameObject, sanctumEnum, isGrand);
        }

        for (int p = 0; p < stageRealmProperties.m_StoneHeroes; p++)
        {
            if (_stoneHeroesToGenerate.Count == 0)
            {
                Debug.Log("Not enough Stone Heroes to generate");
                break;
            }
            GridEditor.FTK_stoneHero.ID stoneHeroEnum = _stoneHeroesToGenerate[UnityEngine.Random.Range(0, _stoneHeroesToGenerate.Count)];
            _stoneHeroesToGenerate.Remove(stoneHeroEnum);
            MiniHexStoneHero.StoneHeroType heroType = MiniHexStoneHero.StoneHeroType.StoneHeroRegular;
            // Types 1 to 3 are tried in order. The first type that is unlocked and not yet in the
            // game is used and recorded; otherwise the hero stays regular. Example: if type 1 is
            // taken and type 2 is unlocked, this hero gets type 2.
            for (int typeIndex = 1; typeIndex < 4; typeIndex++)
            {
                MiniHexStoneHero.StoneHeroType stoneType = (MiniHexStoneHero.StoneHeroType)typeIndex;
                if (GridEditor.FTK_lorePoisDB.GetDB().IsStoneHeroTypeUnlocked(stoneType) && _stoneHeroTypesInGame.Contains(stoneType) == false)
                {
                    heroType = stoneType;
                    _stoneHeroTypesInGame.Add(stoneType);
                    break;
                }
            }

            HexLand stoneHeroHexLand = GetPoiTargetFromList(closestList, poiClearRadius, desiredPoiLandType, pAdditionalStartHexConditions: desiredHexSelector, pAdditionalRadiusHexConditions: desiredRadiusHexValidation);
            FTKHub.Instance.NetworkInstantisateMiniHex("MMstonehero", stoneHeroHexLand.gameObject, stoneHeroEnum, heroType);
        }

        for (int p = 0; p < stageRealmProperties.m_Haunts; p++)
        {
            if (_hauntsToGenerate.Count == 0)
            {
                Debug.Log("Not enough Haunts to generate");
                break;
            }

            // Places the first haunt in the pool that is allowed in this realm and removes it from
            // the pool. If none is allowed, this pass places nothing and the outer loop moves on.
            for (int h = 0; h < _hauntsToGenerate.Count; ++h)
            {
                GridEditor.FTK_hauntStats.ID hauntEnum = _hauntsToGenerate[h];
                GridEditor.FTK_hauntStats hauntStats = GridEditor.FTK_hauntStatsDB.Get(hauntEnum);
                if( GameLogic.IsValidInRealm( _realm, hauntStats.m_RealmInclude, hauntStats.m_RealmExclude ) )
                {
                    _hauntsToGenerate.Remove(hauntEnum);

                    HexLand hauntHexLand = GetPoiTargetFromList(closestList, poiClearRadius, desiredPoiLandType, pAdditionalStartHexConditions: desiredHexSelector, pAdditionalRadiusHexConditions: desiredRadiusHexValidation);
                    FTKHub.Instance.NetworkInstantisateMiniHex("MMhaunt", hauntHexLand.gameObject, hauntEnum);

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Instantiates a border mountain rotated about Y and calls PostAwake on its HexInfo right
    /// away, so the prefab must carry a HexInfo.
    /// </summary>
    public void SpawnBorderHex(Vector3 _pos, float _rotY)
    {
        GameObject borderHex = Instantiate<GameObject>(m_BorderMountainPrefab, _pos, Quaternion.Euler(0f, _rotY, 0f));
        borderHex.GetComponent<HexInfo>().PostAwake();
    }

    /// <summary>
    /// Positions and rotations are parallel arrays, so _borderRot must be at least as long as
    /// _borderPos.
    /// </summary>
    public void SpawnAllBorderHex(Vector3[] _borderPos, float[] _borderRot)
    {
        for (int i = 0; i < _borderPos.Length; ++i)
        {
            SpawnBorderHex(_borderPos[i], _borderRot[i]);
        }
    }
}
