// Stand-in for the engine's AnimatorStateInfo: the state of an Animator's base layer.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		readonly string m_Name;

		internal AnimatorStateInfo(string name, float length, float normalizedTime) { m_Name = name; this.length = length; this.normalizedTime = normalizedTime; }

		public float length { get; }
		public float normalizedTime { get; }
		public int fullPathHash => Hash("Base Layer." + m_Name);

		public bool IsName(string name) { return name == m_Name || name == "Base Layer." + m_Name; }

		static int Hash(string s)
		{
			uint h = 2166136261;
			foreach (char c in s) h = (h ^ c) * 16777619;
			return (int)h;
		}
	}
}
