/*
 * Plays sound effects and background music from clips under Resources "Sound", keyed by clip name,
 * which must equal the enum value's ToString. Initialize adds an AudioListener if needed and
 * rebuilds the clip table. Effects reuse any AudioSource that is not playing or add a new one,
 * while background music has one dedicated source. Nothing plays unless UserInfo.SoundYN is 1;
 * RefreshOption restarts or stops the music after that setting changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : SingletonGameObject<SoundManager> 
{
	private enumBGSource _curBGSource;
	private Dictionary<string, AudioClip> audioClipList = new Dictionary<string, AudioClip>();

	private List<AudioSource> audioList = new List<AudioSource>();
	private AudioSource _bgmAudioSource;


	public void Initialize()
	{
		if (GetComponent<AudioListener>() == null)
			gameObject.AddComponent<AudioListener>();
		audioClipList.Clear();
		AudioClip[] clips = Resources.LoadAll<AudioClip> ("Sound");
		for (int idx = 0; idx < clips.Length; idx++) {
			// Dictionary.Add throws if two loaded clips share a name.
			audioClipList.Add (clips [idx].name, clips [idx]);
		}

	}

	AudioSource GetAudioSource(bool isBGM = false)
	{
		if (audioList == null)
		{
			audioList = new List<AudioSource>();
		}
		if (isBGM)
		{
			return _bgmAudioSource ?? (_bgmAudioSource = gameObject.AddComponent<AudioSource>());
		}
			
		// Any source that has finished playing is reused, so the pool grows only while sounds
		// overlap.
		var result = audioList.Find(p => (p.isPlaying == false));
		if (result == null)
		{
			result = gameObject.AddComponent<AudioSource>();
			audioList.Add(result);
		}
		return result;
	}

	public AudioSource PlayEffectSound(enumSoundSource source, float volume, bool isLoop = false)
	{
		if (source == enumSoundSource.None)
		{
			return null;
		}
		bool tempYN = UserInfo.SoundYN == 1;
		if (!tempYN)
		{
			return null;
		}
		AudioSource tempAudioSource = GetAudioSource();
		tempAudioSource.volume = volume;
		// A source with no matching clip is left unplayed, and null is returned.
		if (!audioClipList.ContainsKey(source.ToString()))
		{
			return null;
		}
		tempAudioSource.loop = isLoop;
		tempAudioSource.clip = audioClipList[source.ToString()];
		tempAudioSource.Play();

		return tempAudioSource;
	}

	public void PlayBGM(enumBGSource source)
	{
		
		bool tempYN = UserInfo.SoundYN == 1;

		if (!tempYN)
		{
			return;
		}
		
		var tempAudioSource = GetAudioSource(true);
		tempAudioSource.volume = 0.8f;
		// A request for the track already playing does not restart it.
		if (tempAudioSource.isPlaying && _curBGSource == source)
			return;

		string path;
		switch (source)
		{
			// Only None and main_1 are accepted; any other value returns without changing the
			// track.
			case enumBGSource.None:
			case enumBGSource.main_1:
				_curBGSource = source;
				path = source.ToString();
				break;
			default:
				return;
		}

		if (string.IsNullOrEmpty(path))
		{
			return;
		}
		// Reloads the clip table once when the clip is missing, for example when Initialize has
		// not run yet.
		if (!audioClipList.ContainsKey(path))
		{
			Initialize();
		}
		if (!audioClipList.ContainsKey(path))
		{
			return;
		}
		tempAudioSource.clip = audioClipList[path];
		tempAudioSource.loop = true;
		tempAudioSource.Play();
	}

	public void StopBgm()
	{
		var tempAudioSource = GetAudioSource(true);
		tempAudioSource.Stop();
	}

	public void RefreshOption()
	{
		bool tempYN = UserInfo.SoundYN == 1;
		if (tempYN)
		{
			PlayBGM(enumBGSource.main_1);
		}
		else
		{
			AudioSource tempAudioSource = GetAudioSource(true);
			tempAudioSource.Stop();
			// Resetting the current track lets the next PlayBGM call start main_1 again.
			_curBGSource = enumBGSource.None;
		}
	}
}
