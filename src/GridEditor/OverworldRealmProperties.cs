/*
 * A serializable set of per-realm numbers (slot counts, radii, an encounter chance and weights)
 * with defaults such as a 0.12 encounter chance and a 0.5 enemy weight; it holds no logic.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class OverworldRealmProperties
	{
		public float m_WaterEncounterChance;

		public int m_BaseSlots = 2;

		public int m_TerrainSlots = 3;

		public int m_CombatRadius = 2;

		public int m_FindRadius = 1;

		public int m_PoiClearRadius = 3;

		public float m_EncounterChance = 0.12f;

		public float m_EnemyWeight = 0.5f;

		public float m_DeadAdventurerWeight = 0.08f;

		public float m_MiniEncounterWeight = 0.3f;

		public float m_GenericEnemyMultiplier = 0.5f;
	}
}
