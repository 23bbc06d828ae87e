// Stand-in for the engine's ParticleSystem: keeps its start colour and emission switch; emits nothing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool m_EmissionEnabled = true;

		public Color startColor { get; set; } = Color.white;
		public EmissionModule emission => new EmissionModule(this);

		// As in the engine, the module is a handle onto its particle system.
		public struct EmissionModule
		{
			readonly ParticleSystem m_System;
			internal EmissionModule(ParticleSystem system) { m_System = system; }
			public bool enabled { get => m_System.m_EmissionEnabled; set => m_System.m_EmissionEnabled = value; }
		}
	}
}
