// Stand-in for the engine's Shader: a named placeholder, since no shader is compiled here.
namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
}
