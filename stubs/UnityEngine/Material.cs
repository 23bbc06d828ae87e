// Stand-in for the engine's Material: keeps its shader, properties, keywords and render queue; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, object> m_Props;
		readonly HashSet<string> m_Keywords;

		public Shader shader { get; set; }
		/// <summary>
		/// Starts at 2000 whatever the shader. In Unity, a new material takes its shader's render
		/// queue.
		/// </summary>
		public int renderQueue { get; set; } = 2000;

		public Material(Shader shader) { this.shader = shader; m_Props = new Dictionary<string, object>(); m_Keywords = new HashSet<string>(); }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			m_Props = new Dictionary<string, object>(source.m_Props);
			m_Keywords = new HashSet<string>(source.m_Keywords);
		}

		public Color color { get => m_Props.TryGetValue("_Color", out object c) ? (Color)c : Color.white; set => SetColor("_Color", value); }
		public void SetColor(string name, Color value) { m_Props[name] = value; }
		public void SetFloat(string name, float value) { m_Props[name] = value; }
		public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
	}
}
