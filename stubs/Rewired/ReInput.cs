// Stand-in for Rewired's ReInput: players made on request; no joystick is attached here.
using System;
using System.Collections.Generic;

namespace Rewired
{
	public enum ControllerType
	{
		Keyboard,
		Mouse,
		Joystick,
	}

	public class ControllerStatusChangedEventArgs : EventArgs
	{
		public int controllerId { get; set; }
		public ControllerType controllerType { get; set; }
	}

	public static class ReInput
	{
		/// <summary>
		/// Never raised here; Rewired raises it when a controller connects.
		/// </summary>
		public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;

		public static readonly PlayerHelper players = new PlayerHelper();
		public static readonly ControllerHelper controllers = new ControllerHelper();

		public class PlayerHelper
		{
			readonly List<Player> m_Players = new List<Player>();
			readonly Player m_System = new Player(9999999, "SYSTEM");

			public IList<Player> Players => m_Players;
			public IList<Player> AllPlayers { get { List<Player> l = new List<Player> { m_System }; l.AddRange(m_Players); return l; } }

			public Player GetSystemPlayer() => m_System;

			/// <summary>
			/// Rewired keeps only its configured players; here any id past the list adds players up
			/// to that id.
			/// </summary>
			public Player GetPlayer(int playerId)
			{
				if (playerId == m_System.id)
					return m_System;
				while (m_Players.Count <= playerId)
					m_Players.Add(new Player(m_Players.Count, "Player" + m_Players.Count));
				return m_Players[playerId];
			}
		}

		public class ControllerHelper
		{
			internal readonly List<Joystick> m_Joysticks = new List<Joystick>();

			public int joystickCount => m_Joysticks.Count;
			public IList<Joystick> Joysticks => m_Joysticks;

			internal Joystick GetJoystick(int id) => m_Joysticks.Find(j => j.id == id);
		}
	}
}
