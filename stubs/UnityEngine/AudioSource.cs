// Stand-in for the engine's AudioSource: keeps its clip and volume; plays no sound.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;

		public void Play() { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}
}
