// Stand-in for Unity's audio as state: a source plays its clip for the clip's length (or loops); nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; } = 1;
	}

	public class AudioSource : Behaviour
	{
		float startedAt = -1;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1;
		public float minDistance { get; set; } = 1;
		public float maxDistance { get; set; } = 500;
		public float dopplerLevel { get; set; } = 1;
		public bool isPlaying
		{
			get { return startedAt >= 0 && clip != null && (loop || Time.time - startedAt < clip.length); }
		}
		public void Play() { startedAt = Time.time; }
		public void Stop() { startedAt = -1; }
		public void PlayOneShot(AudioClip c) { }
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1;
	}
}
