// Stand-in for the AudioController audio toolkit's controller, which no registry serves: a
// behaviour placed in the scene with its clips; the static calls play them by name through
// AudioSources of its own, one looping music at a time.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
	public AudioClip[] clips;

	static AudioController instance;
	readonly Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();
	string music;

	void Awake()
	{
		instance = this;
	}

	static AudioSource Source(string name)
	{
		AudioSource source;
		if (!instance.sources.TryGetValue(name, out source))
		{
			source = instance.gameObject.AddComponent<AudioSource>();
			foreach (AudioClip clip in instance.clips)
				if (clip.name == name)
					source.clip = clip;
			instance.sources[name] = source;
		}
		return source;
	}

	public static void Play(string name)
	{
		AudioSource source = Source(name);
		source.loop = false;
		source.Play();
	}

	public static void Stop(string name)
	{
		Source(name).Stop();
	}

	public static bool IsPlaying(string name)
	{
		return Source(name).isPlaying;
	}

	public static void StopAll()
	{
		foreach (AudioSource source in instance.sources.Values)
			source.Stop();
	}

	public static void PlayMusic(string name)
	{
		StopMusic();
		instance.music = name;
		AudioSource source = Source(name);
		source.loop = true;
		source.Play();
	}

	public static void StopMusic()
	{
		if (instance.music != null)
			Stop(instance.music);
	}
}
