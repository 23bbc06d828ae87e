/*
 * Shows each tutorial panel at most once per save file while tutorials are enabled, and lets a
 * waiting ContinueFSM go on when the panel closes or is skipped. InitializeSingleton reads the
 * on/off preference and the seen list. ShowTutorial records a type as seen and rewrites the file
 * before the panel appears. CloseCurrentTutorial hides the panel and releases the waiter. Only one
 * panel is open at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace FTKHelp
{
	// The tutorial flashers: each shows once while tutorials are on; the ones seen are kept in save/tutorial.bin.
	public class FTKTutorial : MonoBehaviour, OnOffManager.ISingleton
	{
		/// <summary>
		/// The names are stored as text in the save file, so renaming a value makes its saved entry
		/// unreadable and that panel shows again.
		/// </summary>
		public enum Type
		{
			TurnStart,
			Slots,
			FocusCombat,
			CombatUI,
			QuickItem,
			EnemyInfo,
			EnemyHUD,
			EnemyArmor,
			EnemyResistance,
			EnemyImmunities,
			EnemyShip,
			Ailment,
			Water,
			FrostMechanic,
			Radius,
			Trading,
			Dungeon,
			Sanctum,
			Chaos,
			Scourges,
			Timeline,
			Flood,
			Death,
			PartyDeath,
			Reviving,
			EndGame,
		}

		[Serializable]
		public class Flasher
		{
			public Type m_Type;
			public GameObject m_Panel;
		}

		public static string PREF_PROMPT_SHOW_TUTORIAL = "PromptShowTutorial";
		public static CharacterDummy gCurrentFlasherDummy;
		private static FTKTutorial gInstance;

		public Flasher[] m_Flashers = new Flasher[0];
		public int m_ShowTimeLineRound = 2;
		public int m_ShowScourgeRound = 3;

		[NonSerialized]
		public bool m_IsPromptTutorial;
		[NonSerialized]
		public bool m_IsShowTutorial;
		[NonSerialized]
		public GameObject m_CurrentFlasher;

		private HashSet<Type> m_Seen = new HashSet<Type>();
		private ContinueFSM m_ResumeCFSM;
		private bool m_LastNotShown;

		public static FTKTutorial Instance
		{
			get
			{
				if (gInstance == null)
				{
					gInstance = FindObjectOfType<FTKTutorial>();
				}
				return gInstance;
			}
		}

		private static string SavePath
		{
			get { return Application.persistentDataPath + FileSystemHelper.DS + "save" + FileSystemHelper.DS + "tutorial.bin"; }
		}

		public void InitializeSingleton()
		{
			gInstance = this;
			// A missing preference reads as 1, so tutorials start on.
			m_IsPromptTutorial = m_IsShowTutorial = PlayerPrefs.GetInt(PREF_PROMPT_SHOW_TUTORIAL, 1) == 1;
			if (File.Exists(SavePath))
			{
				foreach (string line in File.ReadAllLines(SavePath))
				{
					// Lines that are not a Type name are skipped.
					if (Enum.TryParse(line, out Type type))
					{
						m_Seen.Add(type);
					}
				}
			}
		}

		/// <summary>
		/// The first flasher with the type wins; null when none matches.
		/// </summary>
		private GameObject GetPanel(Type _type)
		{
			foreach (Flasher f in m_Flashers)
			{
				if (f.m_Type == _type)
				{
					return f.m_Panel;
				}
			}
			return null;
		}

		public bool WillShowFlasher(Type _type)
		{
			return m_IsShowTutorial && !m_Seen.Contains(_type) && GetPanel(_type) != null;
		}

		// _force shows it even if seen or tutorials are off; without _canClose its buttons stay locked until CloseCurrentTutorial.
		public void ShowTutorial(Type _type, bool _force = false, bool _canClose = true)
		{
			GameObject panel = GetPanel(_type);
			// Even _force cannot open a second panel or a type with no panel; in any of these
			// cases the waiter is released at once.
			m_LastNotShown = m_CurrentFlasher || panel == null || (!_force && !WillShowFlasher(_type));
			if (m_LastNotShown)
			{
				Resume();
				return;
			}
			m_Seen.Add(_type);
			Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
			// The whole set is rewritten on each show, one name per line.
			File.WriteAllLines(SavePath, m_Seen.Select(t => t.ToString()));
			foreach (Button b in panel.GetComponentsInChildren<Button>(true))
			{
				b.interactable = _canClose;
			}
			panel.SetActive(true);
			m_CurrentFlasher = panel;
		}

		// Whoever waits on the flasher about to show goes on when it closes, or at once if it did not show.
		public void ResumeAfterNextFlasher(ContinueFSM _cfsm)
		{
			m_ResumeCFSM = _cfsm;
			// Call this after ShowTutorial. If that call showed nothing, the waiter continues now;
			// if a panel is open, CloseCurrentTutorial continues it.
			if (!m_CurrentFlasher && m_LastNotShown)
			{
				Resume();
			}
		}

		private void Resume()
		{
			ContinueFSM cfsm = m_ResumeCFSM;
			// Cleared before Continue, so a waiter registered during Continue is kept rather than
			// wiped.
			m_ResumeCFSM = null;
			if (cfsm != null)
			{
				cfsm.Continue();
			}
		}

		public void CloseCurrentTutorial()
		{
			if (m_CurrentFlasher)
			{
				m_CurrentFlasher.SetActive(false);
				m_CurrentFlasher = null;
				gCurrentFlasherDummy = null;
				Resume();
			}
		}

		public void ResetTutorial()
		{
			m_Seen.Clear();
			File.Delete(SavePath);
		}
	}
}
