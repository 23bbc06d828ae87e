/*
 * Holds presentation values, set in the inspector, in one scene component that is reached through
 * a lazily found static instance. Nested serializable classes group the colours. ColorTints looks
 * up slot tints by name and falls back to gold, derives a dimmed bad-stat colour, and lightens
 * colours toward white. ModTypeColors indexes its colour array by int or by ModType. SetCursor
 * switches between the focus cursor and the system cursor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene-wide presentation tuning: timings in seconds, distances in world units, curves and
/// colours. Game rules never read it.
/// </summary>
public class VisualParams : MonoBehaviour
{
    /// <summary>
    /// Cached reference; it stays null, and each read of Instance searches again, for as long as no
    /// VisualParams exists in the scene.
    /// </summary>
    private static VisualParams gVisualParams;

    public static VisualParams Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed component as null, so a
            // destroyed instance triggers a new FindObjectOfType search.
            if (gVisualParams == null)
            {
                gVisualParams = FindObjectOfType<VisualParams>();
            }
            return gVisualParams;
        }
    }

    [Serializable]
    public class ColorTints
    {
        public Color m_Gold = new Color(1f, 0.8f, 0.25f);
        public Color m_GoodStatColor = new Color(0.35f, 0.85f, 0.35f);
        public Color m_BadStatColor = new Color(0.9f, 0.25f, 0.2f);
        public Color m_StoryQuestColor = new Color(1f, 0.75f, 0.3f);
        public Color m_SideQuestColor = new Color(0.4f, 0.7f, 1f);
        public Color m_ScourgeColor = new Color(0.65f, 0.3f, 0.85f);
        public Color m_ChaosColor = new Color(0.75f, 0.2f, 0.6f);
        public Color m_PoisonColor = new Color(0.45f, 0.8f, 0.2f);
        public Color m_DiseaseColor = new Color(0.8f, 0.75f, 0.3f);
        public Color m_CurseColor = new Color(0.5f, 0.25f, 0.6f);
        public Color m_MagDamageColor = new Color(0.35f, 0.55f, 1f);
        public Color m_MissedSlotColor = new Color(0.45f, 0.45f, 0.45f);
        /// <summary>
        /// The only default colour here with an alpha below 1.
        /// </summary>
        public Color m_GhostSlotColor = new Color(1f, 1f, 1f, 0.35f);

        /// <summary>
        /// Colour per ModType, in the enum's order.
        /// </summary>
        public ModTypeColors m_CharacterModTypeColor = new ModTypeColors();

        /// <summary>
        /// Tint of a full slot row by proficiency or slot type name; other names get m_Gold.
        /// </summary>
        public Dictionary<string, Color> m_SlotTints = new Dictionary<string, Color>();

        /// <summary>
        /// Multiplies the bad-stat colour's alpha in GetDimmedBadStatColor; at 0.5, an opaque
        /// colour becomes half transparent.
        /// </summary>
        public float m_DimAlpha = 0.5f;
        /// <summary>
        /// Interpolation factor toward white in GetColorCorrect: 0 keeps the colour unchanged and 1
        /// gives pure white.
        /// </summary>
        public float m_ColorCorrectToWhite = 0.25f;

        public Color GetColorTint(string _type)
        {
            Color _tint;
            // TryGetValue returns m_Gold for unknown names instead of throwing, but a null name
            // makes it throw ArgumentNullException.
            return m_SlotTints.TryGetValue(_type, out _tint) ? _tint : m_Gold;
        }

        public Color GetDimmedBadStatColor()
        {
            // Only alpha changes: with the default bad-stat alpha of 1 and m_DimAlpha 0.5, the
            // result keeps the same RGB and has alpha 0.5.
            return new Color(m_BadStatColor.r, m_BadStatColor.g, m_BadStatColor.b, m_BadStatColor.a * m_DimAlpha);
        }

        /// <summary>
        /// Lightens a hero colour so it reads on the map.
        /// </summary>
        public Color GetColorCorrect(Color _color)
        {
            // Every channel moves toward 1, alpha included; with a factor of 0.25, a channel of
            // 0.2 becomes 0.2 + (1 - 0.2) * 0.25 = 0.4.
            return Color.Lerp(_color, Color.white, m_ColorCorrectToWhite);
        }
    }

    [Serializable]
    public class ModTypeColors
    {
        /// <summary>
        /// Four entries by default; a negative index, or one of 4 or more, throws
        /// IndexOutOfRangeException unless the inspector supplies more entries.
        /// </summary>
        public Color[] m_Colors = { Color.white, Color.white, Color.white, Color.white };

        public Color this[int _index]
        {
            get { return m_Colors[_index]; }
        }

        public Color this[ModType _type]
        {
            // Uses the enum's underlying integer, so reordering ModType members changes which
            // colour each member gets.
            get { return m_Colors[(int)_type]; }
        }
    }

    public ColorTints m_ColorTints = new ColorTints();

    /// <summary>
    /// Chat name colours before the heroes exist, by Photon ID modulo the player count.
    /// </summary>
    public Color[] m_ChatColors = { new Color(1f, 0.55f, 0.3f), new Color(0.4f, 0.75f, 1f), new Color(0.5f, 0.9f, 0.4f) };

    public Texture2D m_FocusCursor;
    public Vector2 m_FocusCursorHotspot;

    public float m_InRangeDelay = 0.3f;
    public float m_InRangeFull = 0.5f;
    public float m_PickupInRangeAlpha = 0.5f;
    public float m_ScourgeCloudMinDist = 2f;
    public float m_ChaosMoveTime = 1f;
    public float m_ChaosFlashOnTime = 2f;
    public float m_CameraToTargetTimeout = 3f;
    public float m_EnemyOverworldTauntTime = 1.5f;
    public float m_AirShipHeight = 1.5f;
    public float m_AirShipLaunchTime = 1.5f;
    /// <summary>
    /// Curves created empty evaluate to 0 until keys are added in the inspector.
    /// </summary>
    public AnimationCurve m_AirShipLaunchCurve = new AnimationCurve();
    public AnimationCurve m_AirShipLandCurve = new AnimationCurve();
    public AnimationCurve m_POIAppearCurve = new AnimationCurve();
    public AnimationCurve m_POIDisappearCurve = new AnimationCurve();
    public int m_NewQuestIconRound = 3;
    public int m_NewShopIconRound = 3;

    public float m_MarkerHeightGeneric = 1f;
    public Vector2 m_QuestMarkerBoundary = new Vector2(40f, 40f);
    public float m_QuestMarkerTopBorder = 80f;
    public Vector2 m_QuestMarkerSpacingNormal = new Vector2(4f, 4f);
    public Vector2 m_QuestMarkerSpacingVert = new Vector2(4f, 4f);
    public Vector2 m_QuestMarkerSpacingCorner = new Vector2(2f, 2f);
    public float m_QuestMarkDropStartVel = 0f;
    public float m_QuestMarkDropAcc = -20f;

    public float m_SlotDelaySpeed = 0.15f;
    public float m_SlotFinishSpeed = 1f;
    public float m_SlotFinishSpeedCombat = 0.5f;
    public float m_EncounterSlotDelaySpeed = 0.25f;
    public float m_EncounterSlotFinishSpeed = 1.5f;
    public float m_ActionSlotDisplayTimeout = 2f;
    public float m_SlotRollScale = 1.2f;
    public float m_SlotEachAnimTime = 0.2f;
    public AnimationCurve m_SlotEachCurve = new AnimationCurve();

    public float m_CombatSpeedup = 2f;
    public int m_CombatTimelineMaxEntry = 8;
    public float m_CombatTimelineSpacing = 0.5f;
    public float m_CombatTimelineFirstOffset = 0.1f;
    public int m_CombatFlasherTurnSpacing = 3;
    public float m_DummyRotateSpeed = 6f;
    public float m_CombatReviveLerpTime = 1f;
    public float m_CombatDummySinkTime = 1f;
    public float m_CombatDummySinkDistance = 1f;
    public float m_FallOffForce = 3f;
    public float m_ChanceCheerWhenDie = 0.5f;
    public bool m_AlwaysCheerWhenDie;
    public float m_DioramaEncounterFallHeight = 5f;
    public float m_DioramaEncounterFallTime = 0.5f;
    public AnimationCurve m_DioramaEncounterFallCurve = new AnimationCurve();
    public float m_DungeonGeneratorFadeTime = 0.5f;
    public float m_DungeonGeneratorTransitionTime = 1f;

    /// <summary>
    /// The focus cursor shows while a focus point can be spent on the slots; otherwise the system
    /// cursor.
    /// </summary>
    public void SetCursor(bool _canFocus)
    {
        // Passing null restores the system cursor; the hotspot is the pixel of the texture that
        // acts as the click point.
        Cursor.SetCursor(_canFocus ? m_FocusCursor : null, m_FocusCursorHotspot, CursorMode.Auto);
    }
}
