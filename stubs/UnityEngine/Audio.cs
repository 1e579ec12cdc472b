// Stand-in for Unity's AudioSource: it holds its clip and settings and plays nothing.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;

		public void Play() { }

		public void Stop() { }

		public void PlayOneShot(AudioClip clip) { }
	}
}
