// Part of the stand-in for the Unity engine: audio. Nothing is heard; a sound played is written to Engine.Log as "play <clip name>".
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, time;
		public bool loop, mute, playOnAwake = true;
		public bool isPlaying { get; private set; }

		// A disabled source (or one on an inactive object) plays nothing, as in Unity.
		bool CanPlay(AudioClip c)
		{
			if (!enabled || !gameObject.activeInHierarchy) { Debug.LogWarning("Can not play a disabled audio source"); return false; }
			if (c != null) Engine.Log.Add("play " + c.name);
			return c != null;
		}
		public void Play() { if (CanPlay(clip)) isPlaying = true; }
		public void Play(ulong delay) => Play();
		public void Stop() { isPlaying = false; time = 0; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) => CanPlay(clip);
		public void PlayOneShot(AudioClip clip, float volumeScale) => CanPlay(clip);
	}
}
