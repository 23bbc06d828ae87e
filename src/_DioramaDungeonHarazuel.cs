/*
 * Dungeon diorama variant that only adds a scroll distance setting, defaulting to 3.
 */
using UnityEngine;

public class DioramaDungeonHarazuel : DioramaDungeon
{
    public float m_ScrollDist = 3.0f;
}
