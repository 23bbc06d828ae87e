// Stand-in for the engine's Renderer: keeps its materials, property block and switches; draws nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		[System.NonSerialized] bool m_Instanced;
		MaterialPropertyBlock m_PropertyBlock;

		public bool enabled { get; set; } = true;
		public bool useLightProbes { get; set; } = true;

		public Material sharedMaterial
		{
			get => m_Materials.Length > 0 ? m_Materials[0] : null;
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Instanced = false; }
		}

		// As in the engine, reading materials gives this renderer its own copies, made once.
		public Material[] materials
		{
			get
			{
				if (!m_Instanced)
				{
					for (int i = 0; i < m_Materials.Length; i++)
						if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]);
					m_Instanced = true;
				}
				return (Material[])m_Materials.Clone();
			}
			set { m_Materials = (Material[])value.Clone(); m_Instanced = true; }
		}
		public Material material { get => materials.Length > 0 ? m_Materials[0] : null; set { sharedMaterial = value; m_Instanced = true; } }

		public void SetPropertyBlock(MaterialPropertyBlock properties) { m_PropertyBlock = properties; }
		public void UpdateGIMaterials() { }
	}
}
