// Stand-in for the Unity engine (audio): plain, headless.
// No sound is played.
namespace UnityEngine
{
	// A blank placeholder clip with a name.
	public sealed class AudioClip : Object
	{
		public AudioClip(string name) => this.name = name;
	}

	// Playing from Play until Stop; a clip has no length.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
}
