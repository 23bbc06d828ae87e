// Stand-in for Rewired's Player and Joystick: no action map data exists here, so no action is ever pressed; controllers are assigned as asked.
using System.Collections.Generic;

namespace Rewired
{
	public class Joystick
	{
		/// <summary>
		/// Never set: each joystick reads 0, unlike Rewired's distinct joystick ids.
		/// </summary>
		public int id { get; }
		public string name { get; }
		public bool enabled { get; set; } = true;

		public bool GetAnyButton() => false;
		public bool GetAnyButtonUp() => false;
	}

	public class Player
	{
		public Player(int id, string name)
		{
			this.id = id;
			this.name = name;
			controllers = new ControllerHelper();
		}

		public int id { get; }
		public string name { get; }
		public ControllerHelper controllers { get; }

		public bool GetButtonDown(string actionName) => false;
		public bool GetAnyButtonDown() => false;
		// No controller is attached, so no motor runs.
		public void SetVibration(int motorIndex, float motorLevel, float duration) { }
		public bool GetAnyButtonUp() => false;

		public class ControllerHelper
		{
			readonly List<Joystick> m_Joysticks = new List<Joystick>();

			public int joystickCount => m_Joysticks.Count;
			public Joystick[] Joysticks => m_Joysticks.ToArray();

			public void AddController(ControllerType controllerType, int controllerId, bool removeFromOtherPlayers)
			{
				// Non-joystick types add nothing here, unlike Rewired, which assigns them too.
				Joystick j = controllerType == ControllerType.Joystick ? ReInput.controllers.GetJoystick(controllerId) : null;
				if (j != null)
					AddController(j, removeFromOtherPlayers);
			}

			public void AddController(Joystick controller, bool removeFromOtherPlayers)
			{
				if (removeFromOtherPlayers)
				{
					foreach (Player p in ReInput.players.AllPlayers)
						p.controllers.m_Joysticks.Remove(controller);
				}
				if (!m_Joysticks.Contains(controller))
					m_Joysticks.Add(controller);
			}
		}
	}
}
