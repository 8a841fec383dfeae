/*
 * Plays, fades and stops named background music and sound effects through pooled AudioSource
 * objects, and maps 0–1 volume levels onto mixer decibel parameters. Init must run first: it fills
 * audioConfigDict from the SoundMgrConfig and loads the mixer, and most public play, stop and
 * query methods check initChecker before acting. Each name gets a lazily created status (BgmStatus
 * holds one source, SfxStatus a list), and play calls reuse a source from that status or take one
 * from objPool after CheckAndPoolUnusedAudioSource has reclaimed idle ones. Stops return sources
 * through PoolAudioSource, either at once or when a DOTween fade completes, and delayed plays and
 * stops run as coroutines on coroutineMgr.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTARO.Game;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Profiling;
using Zenject;

/// <summary>
/// Tracks the single source and the pending-delay flag for one BGM name.
/// </summary>
public class BgmStatus
{
	/// <summary>
	/// Set while a delayed play is waiting; StopBgm clears it, which cancels that play when the
	/// wait ends.
	/// </summary>
	public bool isWaitingForPlay;

	public AudioSource audioSource;

	public bool IsWaitingOrPlaying			=> isWaitingForPlay || IsPlaying;

	/// <summary>
	/// A globally paused listener counts as playing, so a paused BGM keeps its source, is not
	/// restarted by PlayBgm and is not reclaimed by CheckAndPoolUnusedAudioSource.
	/// </summary>
	public bool IsPlaying					=> audioSource != null && (audioSource.isPlaying || AudioListener.pause);
}

/// <summary>
/// Holds every source currently assigned to one SFX name, so overlapping plays of the same name
/// each get their own source.
/// </summary>
public class SfxStatus
{
	public List<AudioSource> audioSourceList			= null;

	/// <summary>
	/// True if any non-null source in the list is playing; a null list gives false. Unlike
	/// BgmStatus, listener pause is not counted as playing.
	/// </summary>
	public bool IsPlaying
	{
		get
		{
			if (audioSourceList == null)
			{ return false; }

			foreach (AudioSource audioSource in audioSourceList)
			{
				if (audioSource != null && audioSource.isPlaying)
				{ return true; }
			}
			return false;
		}
	}
}

[System.Serializable]
public class SoundMgr : Manager
{
    /// <summary>
    /// Decibel level written to the mixer when a volume of exactly 0 is set.
    /// </summary>
    private const float	MUTE_VOLUME							= -80f;
	private const string MASTER_VOLUME						= "MasterVolume";
	private const string BGM_VOLUME							= "BGMVolume";
	private const string SFX_VOLUME							= "SFXVolume";

	public const float DEFAULT_SFX_VOLUME					= 0.8f;
	public const float DEFAULT_BGM_VOLUME					= 0.8f;

	/// <summary>
	/// dict {AudioTypeEnum: {sound_name: AudioConfig}}
	/// </summary>
	private Dictionary<AudioTypeEnum, Dictionary<string, AudioConfig>> 		audioConfigDict = new Dictionary<AudioTypeEnum, Dictionary<string, AudioConfig>>();

	/// <summary>
	/// One entry per BGM name, created on first lookup by GetBgmStatus and never removed.
	/// </summary>
	private Dictionary<string, BgmStatus> 									bgmStatusDict = new Dictionary<string, BgmStatus>();
	private Dictionary<string, SfxStatus> 									sfxStatusDict = new Dictionary<string, SfxStatus>();

	// 上一次播放的隨機音檔
	private Dictionary<string, string>										lastRandomSfxDict = new Dictionary<string, string>();

	// 紀錄現在的snapshot名稱，方便作為狀態存起來
	public string CurrSnapshot { get; private set; } = "Default";

	private DebugLogger logger = new DebugLogger(false);
	private InitializationErrorChecker initChecker = new InitializationErrorChecker("SoundMgr");

	/// <summary>
	/// Config multiplier applied to every BGM volume before it reaches a source; for example,
	/// volume 0.8 with a rate of 0.5 gives a source volume of 0.4.
	/// </summary>
	private float		bgmRate;
	/// <summary>
	/// Same kind of multiplier for SFX: it scales play volume, startVol and fade targets.
	/// </summary>
	private float		sfxRate;
	private float		voiceRate;

	//不去播放誰在播同樣的東西
	private Dictionary<string, List<string>>								notRepeatRandomSfxDict							= new Dictionary<string, List<string>>();

	private AudioMixer			                                            mixer;
	[Inject]
	private IResourcesManager                                               resMgr;
	[Inject]
	private GameConfigMgr                                                   gameConfigMgr;
	[Inject]
	private ObjectPool			                                            objPool;
	[Inject]
	private CoroutineManager	                                            coroutineMgr;
	
	// 若要一次停止多個Audio時，指定token，紀錄在此
	private Dictionary<object, List<string>> bgmTokenDict = new Dictionary<object, List<string>>();

	// bgm/sfx停止時的移除名單
	private List<(SfxStatus, AudioSource)> removeList = new List<(SfxStatus, AudioSource)>();

	#region Mixer Volume Control
	private const float		MUTE_VOLLUME				= -80f;
	private const float		MIN_VOLUME					= -45f;
	private const float		MAX_VOLUME					= 0f;

#pragma warning disable 0114
	private IVariable<float> mainVolumeVar							= null;
#pragma warning restore 0114
	/// <summary>
	/// These three variables stay null until Init finds a config; their reads and writes go to the
	/// mixer in linear 0–1 units.
	/// </summary>
	public IVariable<float> MainVolumeVar							=> mainVolumeVar;

	private IVariable<float> sfxVolumeVar							= null;
	public IVariable<float> SFXVolumeVar							=> sfxVolumeVar;

	private IVariable<float> bgmVolumeVar							= null;
	public IVariable<float> BGMVolumeVar							=> bgmVolumeVar;
	#endregion


	/// <summary>
	/// Returns before initChecker.Init() when the AUDIO config is missing, so in that case
	/// initChecker is never initialized and no configs are loaded.
	/// </summary>
	public override void Init()
	{
		SoundMgrConfig			config					= gameConfigMgr.GetConfig<SoundMgrConfig>(GameConfigNameGeneral.AUDIO);
		if (config == null)
		{ return; }

		bgmRate				= config.bgmVolumeRate;
		sfxRate				= config.sfxVolumeRate;
		voiceRate			= config.voiceVolumeRate;

		// Config names become keys, so a later entry with the same name replaces an earlier one.
		audioConfigDict[AudioTypeEnum.BGM]			= new Dictionary<string, AudioConfig>();
		for (int i = 0; i < config.bgmConfigList.Count; i ++)
		{
			AudioConfig		audioConfig				= config.bgmConfigList[i];
			audioConfigDict[AudioTypeEnum.BGM][audioConfig.name]				= audioConfig;
		}
		audioConfigDict[AudioTypeEnum.SFX]			= new Dictionary<string, AudioConfig>();
		for (int i = 0; i < config.sfxConfigList.Count; i ++)
		{
			AudioConfig		audioConfig				= config.sfxConfigList[i];
			audioConfigDict[AudioTypeEnum.SFX][audioConfig.name]				= audioConfig;
		}

		initChecker.Init();

		// When no mixer name is given, mixer stays null; later mixer access checks for null, so
		// sources get no group and volume writes are skipped.
		if (config.audioMixerName != "")
		{ mixer			= resMgr.Load<AudioMixer>(config.audioMixerName); }

		#region Variables
		// The setters ignore the key and pass the 0–1 value on to GetSetValue's decibel
		// conversion; the getters convert back from decibels.
		mainVolumeVar		= new NoKeyCustomVar<float>(
			_getValueFunc: GetMasterValue, _setValueFunc: (key, value) => { SetMainVolume(value); });
		bgmVolumeVar		= new NoKeyCustomVar<float>(
			_getValueFunc: GetBGMValue, _setValueFunc: (key, value) => { SetBgmVolume(value); });
		sfxVolumeVar		= new NoKeyCustomVar<float>(
			_getValueFunc: GetSFXValue, _setValueFunc: (key, value) => { SetSfxVolume(value); });

		float GetMasterValue(string key)
		{ return GetVolumeFromMixer(MASTER_VOLUME); }
		float GetBGMValue(string key)
		{ return GetVolumeFromMixer(BGM_VOLUME); }
		float GetSFXValue(string key)
		{ return GetVolumeFromMixer(SFX_VOLUME); }
		#endregion
	}

	/// <summary>
	/// Kills every tween whose id is this manager, which covers the fades started with SetId(this).
	/// </summary>
	~SoundMgr()
	{
		DOTween.Kill(this);
	}

	public void PlayBgm(string name, float volume = DEFAULT_BGM_VOLUME, bool loop = true, float waitTime = 0.0f, float fadeTime = 0f, object token = null, object inToken = null)
	{
		// token falls back to inToken, and the name is recorded under it only after playback was
		// started or scheduled, so StopBgmsByToken can stop the group later.
		token ??= inToken;
        if (initChecker.NotInitedLogError(nameof(PlayBgm)))
        { return; }

		if (GetBgmStatus(name).IsPlaying)
		{ return; }

		// A positive waitTime goes through _playBgmAfterTime, which marks the status as waiting
		// for the length of the delay.
		if (waitTime > 0f)
		{
			coroutineMgr.StartCo(_playBgmAfterTime(name, volume, loop, waitTime, fadeTime));
		}
		else
		{ _playBgm(name, volume, loop, fadeTime); }

		if (token != null)
		{
			if (!bgmTokenDict.ContainsKey(token))
			{
				bgmTokenDict[token]			= new List<string>();
			}
			bgmTokenDict[token].Add(name);
		}
	}

	/// <summary>
	/// Sets up the source the same way as _playBgm, but starts the clip at the given DSP time; the
	/// fade tween starts when this is called, so with a distant dspTime the volume can reach its
	/// target before the clip is heard.
	/// </summary>
	public void PlayScheduled(string name, double dspTime, float volume = DEFAULT_BGM_VOLUME, bool loop = true, float fadeTime = 0f)
	{
		if (initChecker.NotInitedLogError(nameof(PlayBgm)))
        { return; }

		if (GetBgmStatus(name).IsPlaying)
		{ return; }

		AudioConfig			config							= GetAudioConfig(AudioTypeEnum.BGM, name);
		BgmStatus			status							= GetBgmStatus(name);
        if (config == null || config.audioClipName == "")
        { return; }

        AudioSource			source							= null;
		// An existing source for this name is reused; only when there is none are idle sources
		// reclaimed and a new one taken from the pool, routed to "BGM" unless the config sets a
		// group path.
		if (status.audioSource != null)
        { source = status.audioSource; }
        else
        {
	        CheckAndPoolUnusedAudioSource();

	        source = GetAudioSourceFromObjectPoolAndSet(config, string.IsNullOrEmpty(config.audioMixerGroupPath) ? "BGM" : config.audioMixerGroupPath);
            status.audioSource			= source;
        }

        if (source != null)
        {
            // Volume starts at 0 and DOKill drops any earlier fade before the new fade-in begins.
            source.volume						= 0f;
			source.loop							= loop;
			source.DOKill();
			source.DOFade(volume * bgmRate, fadeTime).SetId(this);
			source.PlayScheduled(dspTime);
        }
	}

	/// <summary>
	/// A positive delay defers the whole play to a coroutine; startVolTime is the fade-in time, and
	/// it only takes effect for looping sounds.
	/// </summary>
	public void PlaySfx(string name, float volume = DEFAULT_SFX_VOLUME, bool loop = false, float delay = 0f, float startVolTime = 0f, string mixer = null, float pitch = 1f, bool ignorePause = false, float startVol = 0f)
	{
		if (initChecker.NotInitedLogError(nameof(PlaySfx)))
		{ return; }

		if (delay > 0f)
		{
			coroutineMgr.StartCo(_playSfxAfterTime(name, volume, loop, delay, startVolTime, mixer, pitch, startVol, ignorePause));
		}
		else
		{ _playSfx(name, volume, loop, startVolTime, mixer, pitch, ignorePause, startVol); }
	}

	/// <summary>
	/// Picks among every configured SFX whose name starts with name; for example, "hit" matches
	/// "hit1", "hit2" and "hit3". The asset fallback in GetAudioConfig is not searched, and the
	/// chosen sound is always played non-looping.
	/// </summary>
	public void PlaySfxRandom(string name, float volume, bool dontRepeat = true, float waitTime = 0f, float fadeInTime = 0f, string mixer = null)
	{
		if (initChecker.NotInitedLogError(nameof(PlaySfxRandom)))
		{ return; }

		List<AudioConfig>		allRandomSourceAudio			= audioConfigDict[AudioTypeEnum.SFX].Values.Where((sfx) => sfx.name.StartsWith(name)).ToList();
		if (allRandomSourceAudio.Count == 0)
		{ return; }
		// Needs at least two candidates, because removing the last pick from a single entry would
		// leave nothing to choose; with two or more, at least one is left.
		if (dontRepeat && allRandomSourceAudio.Count >= 2 && lastRandomSfxDict.ContainsKey(name))
		{
			for (int i = allRandomSourceAudio.Count - 1; i >= 0; i --)
			{
				if (allRandomSourceAudio[i].name == lastRandomSfxDict[name])
				{ allRandomSourceAudio.RemoveAt(i); }
			}
		}
		
		string		select_sfx																		= allRandomSourceAudio.Random().name;
		lastRandomSfxDict[name]																		= select_sfx;
		PlaySfx(select_sfx, volume, false, waitTime, fadeInTime, mixer);
	}

	/// <summary>
	/// With dontRepeat, each id owns a bag holding a shuffled copy of list. Each call removes its
	/// pick, and the bag refills only when it is empty, so for [a, b, c] all three play once before
	/// any repeats. This overload skips the init check and relies on PlaySfx for it.
	/// </summary>
	public void PlaySfxRandom(string id, List<string> list, float volume = DEFAULT_SFX_VOLUME, bool dontRepeat = true, float waitTime = 0f, float fadeInTime = 0f, string mixer = null, bool loop = false, bool pitch = false)
	{
		int count						= list.Count;
		if (count <= 0)
		{ return; }

		string sfx						= null;
		if (count == 1)
		{ sfx = list[0]; }
		else if (!dontRepeat)
        {
	        sfx							= list.Random();
        }
		else
		{
			List<string> randomList		= null;
			if (notRepeatRandomSfxDict.ContainsKey(id))
			{
				randomList				= notRepeatRandomSfxDict[id];
				if (randomList == null)
				{
					Debug.LogError("[PlaySfxRandom] list is null id: " + id);
					return;
				}

				// The bag refills from the list passed on the call that finds it empty.
				if (randomList.Count == 0)
				{
					randomList.AddRange(list);
					randomList.Shuffle();
				}
			}
			else
			{
				randomList				= new List<string>();
				randomList.AddRange(list);
				randomList.Shuffle();

				notRepeatRandomSfxDict[id]		= randomList;
			}

			sfx							= randomList.Random();
			randomList.Remove(sfx);
		}

		// With pitch set, each call picks a random pitch between 0.9 and 1.1.
		PlaySfx(sfx, volume, loop, waitTime, fadeInTime, mixer, pitch ? UnityEngine.Random.Range(0.9f, 1.1f) : 1f);
	}
	
	/// <summary>
	/// 若先停止clip，再播放記得要把status.isWaitingForPlay設為false
	/// </summary>
	public void StopBgm(string name, float fadeoutTime = 0f)
	{
		if (initChecker.NotInitedLogError(nameof(StopBgm)))
        { return; }

		BgmStatus	audioStatus				= GetBgmStatus(name);
		// Clearing the flag makes a pending _playBgmAfterTime skip its play when its wait ends.
		if (audioStatus.isWaitingForPlay)
		{ audioStatus.isWaitingForPlay = false; }

		AudioSource			audioSource							= audioStatus.audioSource;
		if (audioSource == null)
		{ return; }
		// Kills a running fade-in so it cannot keep raising the volume while the fade-out runs.
		audioSource.DOKill();

		// A fadeoutTime below float.Epsilon, including 0 or a negative value, stops at once;
		// otherwise the source is stopped and pooled when the fade to 0 completes.
		if (fadeoutTime < float.Epsilon)
		{ StopBgmAudioSource(audioStatus, audioSource); }
		else
		{
			audioSource.DOFade(0, fadeoutTime).SetId(this).OnComplete(() =>
			{
				StopBgmAudioSource(audioStatus, audioSource);
			});
		}
	}

	/// <summary>
	/// Stops every name recorded under the token with the same fade, then forgets the token, so a
	/// second call with it does nothing.
	/// </summary>
	public void StopBgmsByToken(object token, float fadeoutTime = 0f)
	{
		if (token == null || !bgmTokenDict.ContainsKey(token))
		{ return; }

		bgmTokenDict[token].ForEach((bgmName) => {
			StopBgm(bgmName, fadeoutTime);
		});
		bgmTokenDict.Remove(token);
	}

	/// <summary>
	/// Unlinks the source from the status before pooling it, so later lookups cannot reach a source
	/// the pool may hand to another sound. A null source is accepted, as StopAllSound passes
	/// statuses that have none.
	/// </summary>
	private void StopBgmAudioSource(BgmStatus audioStatus, AudioSource audioSource)
	{
		if (audioSource != null)
		{ audioSource.Stop(); }
		audioStatus.audioSource			= null;

		if (audioSource != null)
		{
			PoolAudioSource(audioSource);
		}
	}

	/// <summary>
	/// Also true while a delayed play is pending, unlike the IsPlaying check PlayBgm uses.
	/// </summary>
	public bool GetBgmIsPlaying(string name)
	{
		if (initChecker.NotInitedLogError(nameof(GetBgmIsPlaying)))
        { return false; }

		return GetBgmStatus(name).IsWaitingOrPlaying;
	}

	/// <summary>
	/// Returns only the BGM source for the name, or null when none is assigned.
	/// </summary>
	public AudioSource GetAudioSource(string name)
	{
		if (initChecker.NotInitedLogError(nameof(GetBgmIsPlaying)))
		{ return null; }

		return GetBgmStatus(name).audioSource;
	}

	public void StopSfx(string name, float fadeoutTime = 0f, float delayStartSec = 0f)
	{
		if (initChecker.NotInitedLogError(nameof(StopSfx)))
        { return; }

		// A positive delayStartSec defers the whole stop, fade included, to _stopSfxAfterTime.
		if (delayStartSec > 0f)
		{
			coroutineMgr.StartCo(_stopSfxAfterTime(name, fadeoutTime, delayStartSec));
			return;
		}

		SfxStatus		audioStatus			= GetSfxStatus(name);
		if (audioStatus.audioSourceList == null)
		{ return; }

		// The immediate path stops and pools every source, then clears the list; the fade path
		// removes each source in its own OnComplete through StopSfxAudioSource.
		if (fadeoutTime < float.Epsilon)
		{
			audioStatus.audioSourceList.ForEach(delegate(AudioSource audioSource)
			{
				audioSource.Stop();
				PoolAudioSource(audioSource);
			});
			audioStatus.audioSourceList.Clear();
		}
		else
		{
			audioStatus.audioSourceList.ForEach(delegate(AudioSource audioSource)
			{
				audioSource.DOKill();
				audioSource.DOFade(0, fadeoutTime).SetId(this).OnComplete(() =>
				{
					StopSfxAudioSource(audioStatus, audioSource);
				});
			});
		}
	}

	/// <summary>
	/// Stops each name at once, without any start delay.
	/// </summary>
	public void StopSfx(List<string> nameList, float fadeoutTime = 0f)
	{
		if (initChecker.NotInitedLogError(nameof(StopSfx)))
        { return; }

		foreach (string name in nameList)
		{ StopSfx(name, fadeoutTime); }
	}

	/// <summary>
	/// Stops, unlists and pools one SFX source; fade-out callbacks and StopAllSound use it.
	/// </summary>
	private void StopSfxAudioSource(SfxStatus audioStatus, AudioSource audioSource)
	{
		audioSource.Stop();
		if (audioStatus.audioSourceList.Contains(audioSource))
		{ audioStatus.audioSourceList.Remove(audioSource); }

		PoolAudioSource(audioSource);
	}

	public bool GetSfxIsPlaying(string name)
	{
		if (initChecker.NotInitedLogError(nameof(GetSfxIsPlaying)))
        { return false; }

		return GetSfxStatus(name).IsPlaying;
	}

	/// <summary>
	/// Fade volume in duration
	/// </summary>
	public void FadeBgmVolume(string name, float endVolume, float duration)
	{
		if (initChecker.NotInitedLogError(nameof(FadeBgmVolume)))
        { return; }

		BgmStatus		audioStatus			= GetBgmStatus(name);
		if (!audioStatus.IsPlaying)
		{ return; }
		AudioSource		audioSource			= audioStatus.audioSource;
		float			vol					= endVolume * bgmRate;
		if (Mathf.Approximately(audioSource.volume, vol))
		{ return; }

		audioSource.DOKill();
		audioSource.DOFade(vol, duration);
	}

	/// <summary>
	/// Fade volume in duration
	/// </summary>
	public void FadeSfxVolume(string name, float endVolume, float duration)
	{
		if (initChecker.NotInitedLogError(nameof(FadeSfxVolume)))
        { return; }

		SfxStatus		audioStatus			= GetSfxStatus(name);
		if (!audioStatus.IsPlaying)
		{ return; }

		foreach (AudioSource audioSource in audioStatus.audioSourceList)
		{
			if (audioSource.isPlaying)
			{
				audioSource.DOKill();
				audioSource.DOFade(endVolume * sfxRate, duration).SetId(this);
			}
		}
	}

	/// <summary>
	/// Writes any exposed mixer parameter in the mixer's own units, which are decibels for the
	/// volume parameters; without a mixer this does nothing.
	/// </summary>
	public void SetMixerFloat(string paramName, float value)
	{ mixer?.SetFloat(paramName, value); }

	/// <summary>
	/// CurrSnapshot changes only after a snapshot was found and its transition started. An empty
	/// name logs a warning, and a missing mixer or snapshot logs an error.
	/// </summary>
	public void FadeToSnapshot(string snapshotName, float time)
	{
		if (string.IsNullOrEmpty(snapshotName))
		{
			Debug.LogWarning("Empty mixer snapshot name:" + snapshotName);
			return;
		}
		AudioMixerSnapshot	snapshot			= mixer?.FindSnapshot(snapshotName);
		if (snapshot == null)
		{
			Debug.LogError("Can't find snapshot in mixer:" + snapshotName);
			return;
		}
		snapshot.TransitionTo(time);
		CurrSnapshot = snapshotName;
	}

	public AudioSource PlayCharacterVoice(string name)
	{
		return null;
	}

	/// <summary>
	/// Converts decibels to a linear level with 10^(dB/20), the inverse of GetSetValue: -6.02 dB
	/// reads as about 0.5 and -80 dB as 0.0001.
	/// </summary>
	private float	GetVolumeFromMixer(string mixerValueName)
	{
		// Without a mixer nothing attenuates, so the level reads as 0 dB.
		float	volume					= MAX_VOLUME;
		mixer?.GetFloat(mixerValueName, out volume);
		volume					= Mathf.Pow(10f, volume / 20);
		return volume;
	}

	private void SetMainVolume(float volume)
	{
		float	setValue						= GetSetValue(volume);
		mixer?.SetFloat(MASTER_VOLUME, setValue);
	}

	private void SetBgmVolume(float volume)
	{
		float	setValue						= GetSetValue(volume);
		mixer?.SetFloat(BGM_VOLUME, setValue);
	}

	private void SetSfxVolume(float volume)
	{
		float	setValue						= GetSetValue(volume);
		mixer?.SetFloat(SFX_VOLUME, setValue);
	}

	private void SetVoiceVolume(float volume)
	{
		float	setValue						= GetSetValue(volume);
		mixer?.SetFloat("VoiceVolume", setValue);
	}

	/// <summary>
	/// Converts with 20·log10(volume): 0.5 gives about -6.02 dB and 1 gives 0 dB. Exactly 0 maps to
	/// MUTE_VOLUME, since log10(0) is negative infinity.
	/// </summary>
	private float GetSetValue(float volume)
	{
		if (volume == 0f)
		{ return MUTE_VOLUME; }

		return Mathf.Log10(volume) * 20f;
	}

	/// <summary>
	/// Sets the global listener pause; sources with ignoreListenerPause keep playing, and BgmStatus
	/// counts paused BGMs as playing.
	/// </summary>
	public void PauseAudio(bool _pause)
	{ AudioListener.pause = _pause; }

    /// <summary>
    /// Returns 0 when no config or clip resolves for the name.
    /// </summary>
    public float GetSoundLength(string name, AudioTypeEnum audioType = AudioTypeEnum.BGM)
    {
        var clip							= GetSoundClip(name, audioType);
        if (clip == null)
        { return 0f; }

        return clip.length;
    }

	/// <summary>
	/// Loads the clip through resMgr, with GetAudioConfig's asset-name fallback applying.
	/// </summary>
	public AudioClip GetSoundClip(string name, AudioTypeEnum audioType)
	{
		AudioConfig					ac									= GetAudioConfig(audioType, name);
		if (ac == null)
		{ return null; }
		return resMgr.Load<AudioClip>(ac.audioClipName);
	}

	public void StopAllSound()
	{
		foreach (KeyValuePair<string, BgmStatus> item in bgmStatusDict)
		{
			BgmStatus		audioStatus					= item.Value;
			AudioSource		audioSource					= audioStatus.audioSource;
			StopBgmAudioSource(audioStatus, audioSource);
		}

		// SFX pairs are collected first because StopSfxAudioSource removes from audioSourceList,
		// and doing that inside a foreach over the same list would break its enumerator.
		removeList.Clear();
		foreach (KeyValuePair<string, SfxStatus> item in sfxStatusDict)
		{
			SfxStatus			audioStatus				= item.Value;
			List<AudioSource>	audioSources			= audioStatus.audioSourceList;
			if (audioSources == null)
			{
				Debug.LogError("audioSourceList is null " + item.Key);
			}
			else
			{
				foreach (AudioSource audioSource in audioSources)
				{
					removeList.Add((audioStatus, audioSource));
				}
			}
		}
		foreach ((SfxStatus status, AudioSource source) in removeList)
		{
			StopSfxAudioSource(status, source);
		}
	}

	#region private method
	/// <summary>
	/// Marks the status as waiting before yielding, so GetBgmIsPlaying reports true during the wait
	/// and StopBgm can cancel the play by clearing the flag.
	/// </summary>
	private IEnumerator _playBgmAfterTime(string name, float volume, bool loop, float waitTime, float fadeTime = 0f)
	{
		BgmStatus		audioStatus				= GetBgmStatus(name);
		audioStatus.isWaitingForPlay			= true;
		yield return new WaitForSeconds(waitTime);

		if (audioStatus.isWaitingForPlay)
		{
			audioStatus.isWaitingForPlay		= false;
			_playBgm(name, volume, loop, fadeTime);
		}
	}

	/// <summary>
	/// After the delay, calls StopSfx without one, so the stop then happens at once or as a fade.
	/// </summary>
	private IEnumerator _stopSfxAfterTime(string name, float fadeoutTime, float delayStartSec)
	{
		yield return new WaitForSeconds(delayStartSec);

		StopSfx(name, fadeoutTime);
	}

	private void _playBgm(string name, float volume, bool loop, float fadeTime = 0f)
	{
		AudioConfig			config							= GetAudioConfig(AudioTypeEnum.BGM, name);
		BgmStatus			status							= GetBgmStatus(name);
        // An unknown name or an empty audioClipName leaves the status without a source.
        if (config == null || config.audioClipName == "")
        { return; }

        AudioSource			source							= null;
		if (status.audioSource != null)
        { source = status.audioSource; }
        else
        {
	        CheckAndPoolUnusedAudioSource();

	        source = GetAudioSourceFromObjectPoolAndSet(config, string.IsNullOrEmpty(config.audioMixerGroupPath) ? "BGM" : config.audioMixerGroupPath);
            status.audioSource			= source;
        }

        if (source != null)
        {
            source.volume						= 0f;
			source.loop							= loop;
			source.DOKill();
			source.DOFade(volume * bgmRate, fadeTime).SetId(this);
			source.Play();
        }
	}

	private IEnumerator _playSfxAfterTime(string name, float volume, bool loop, float waitTime, float fadeinTime = 0f, string mixer = null, float pitch = 1f, float startVol = 0f, bool ignorePause = false)
	{
		yield return new WaitForSeconds(waitTime);

		_playSfx(name, volume, loop, fadeinTime, mixer, pitch, ignorePause, startVol);
	}

	private void _playSfx(string name, float volume, bool loop, float fadeinTime = 0f, string mixer = null, float pitch = 1f, bool ignorePause = false, float startVol = 0f)
	{
		AudioConfig			config							= GetAudioConfig(AudioTypeEnum.SFX, name);
		if (config == null || config.audioClipName == "")
		{ return; }

		SfxStatus			status							= GetSfxStatus(name);
		// An explicit mixer argument wins, then the config's group path, then "SFX".
		string				usedMixerGroupPath				= mixer ?? (string.IsNullOrEmpty(config.audioMixerGroupPath) ? "SFX" : config.audioMixerGroupPath);

		AudioSource			source							= null;
		if (status.audioSourceList == null)
		{ status.audioSourceList = new List<AudioSource>(); }
		List<AudioSource>	sourceList						= status.audioSourceList;
		// Takes an idle, non-null source already tied to this name, which means its clip is this
		// name's clip; because the loop never breaks, the last idle one wins.
		foreach (AudioSource item in sourceList)
		{
			if (item != null && !item.isPlaying)
			{ source = item; }
		}

		// With no idle source, idle ones are reclaimed first and the new pooled source is added to
		// the list, so later stops can find it.
		if (source == null)
		{
			CheckAndPoolUnusedAudioSource();

			source = GetAudioSourceFromObjectPoolAndSet(config, usedMixerGroupPath);
			sourceList.Add(source);
		}

		if (source != null)
		{
            source.loop							= loop;
			source.pitch						= pitch;
			source.ignoreListenerPause = ignorePause;

			if (loop)
			{
				// A looping sound with a fade starts at startVol * sfxRate and fades to volume *
				// sfxRate; for example, startVol 0, volume 0.8 and rate 1 go from 0 to 0.8.
				if (fadeinTime != 0f)
				{
					source.volume				= startVol * sfxRate;
					source.Play();
					source.DOKill();
					source.DOFade(volume * sfxRate, fadeinTime).SetId(this);
				}
				else
				{
					source.volume				= volume * sfxRate;
					source.Play();
				}
			}
			else
			{
				// Non-looping sounds use PlayOneShot, which layers the clip on the source without
				// cutting sounds it is already playing; the source volume scales it.
				source.volume				= volume * sfxRate;
				source.PlayOneShot(source.clip);
			}
		}
	}
	#endregion


	#region group method
	/// <summary>
	/// Never returns null: an unknown name gets a new empty status that is stored, so even queries
	/// add entries.
	/// </summary>
	private BgmStatus GetBgmStatus(string name)
	{
		BgmStatus 		audioStatus 			= null;
		if (bgmStatusDict.ContainsKey(name))
		{ audioStatus = bgmStatusDict[name]; }

		if (audioStatus == null)
		{
			audioStatus 						= new BgmStatus();
			bgmStatusDict[name] 				= audioStatus;
		}

		return audioStatus;
	}
	private SfxStatus GetSfxStatus(string name)
	{
		SfxStatus 		audioStatus 			= null;
		if (sfxStatusDict.ContainsKey(name))
		{ audioStatus = sfxStatusDict[name]; }

		if (audioStatus == null)
		{
			audioStatus 						= new SfxStatus();
			sfxStatusDict[name] 				= audioStatus;
		}

		return audioStatus;
	}
	
	/// <summary>
	/// For a name with no config, if an asset with that name exists, a config using the name as its
	/// clip name is created and cached; otherwise the miss is logged and null is returned.
	/// </summary>
	private AudioConfig	GetAudioConfig(AudioTypeEnum _type, string _name)
	{
		Dictionary<string, AudioConfig>		configDict			= audioConfigDict[_type];
		if (!configDict.ContainsKey(_name))
		{
			if (resMgr.IfAssetExist(_name))
			{
				configDict[_name]			= new AudioConfig { name = _name, audioClipName = _name };
			}
			else
            {
                logger.Log("audio not exist, name: " + _name);
                return null;
            }
		}
		return configDict[_name];
	}

	/// <summary>
	/// Renames the pooled object after the config and disables playOnAwake. A non-empty override
	/// path wins over the config's path, and a group is assigned only when the mixer finds a match.
	/// </summary>
	private AudioSource GetAudioSourceFromObjectPoolAndSet(AudioConfig _audioConfig, string _overrideMixerGroupPath)
	{
		GameObject			go								= objPool.GetObjectForType("AudioSource");
		go.name												= _audioConfig.name;
		AudioSource			source							= go.GetComponent<AudioSource>();
		source.clip											= resMgr.Load<AudioClip>(_audioConfig.audioClipName);
		source.playOnAwake									= false;

		string   usedMixerGroupPath              = _audioConfig.audioMixerGroupPath;
		if (!string.IsNullOrEmpty(_overrideMixerGroupPath))
		{ usedMixerGroupPath = _overrideMixerGroupPath; }

		if (mixer != null && !string.IsNullOrEmpty(usedMixerGroupPath))
		{
			AudioMixerGroup[]	groupArr					= mixer.FindMatchingGroups(usedMixerGroupPath);
			if (groupArr != null && groupArr.Length > 0)
			{ source.outputAudioMixerGroup						= GetAudioMixerGroup(usedMixerGroupPath); }
		}

		return source;
	}

	/// <summary>
	/// Returns the first group matching the path, or null without a mixer, path or match.
	/// </summary>
	public AudioMixerGroup GetAudioMixerGroup(string _mixerGroupPath)
	{
		if (mixer != null && !string.IsNullOrEmpty(_mixerGroupPath))
		{
			AudioMixerGroup[]	groupArr					= mixer.FindMatchingGroups(_mixerGroupPath);
			if (groupArr != null && groupArr.Length > 0)
			{ return groupArr[0]; }
		}

		return null;
	}
	
	private void PoolAudioSource(AudioSource _audioSource)
	{
		// Resets everything playback sets, so the next user gets a neutral source; a fade still
		// running on it is killed, so its callback can't stop the source's next sound.
		_audioSource.DOKill();
		_audioSource.outputAudioMixerGroup				= null;
		GameObject	go									= _audioSource.gameObject;
		go.name											= "AudioSource";
		_audioSource.spatialBlend						= 0f;
		_audioSource.time								= 0f;
		_audioSource.pitch								= 1f;
		_audioSource.clip								= null;
		_audioSource.loop								= false;
		_audioSource.ignoreListenerPause				= false;
		_audioSource.volume								= 1f;
		_audioSource.transform.position					= Vector3.zero;
		objPool.PoolObject(go);
	}

	private void CheckAndPoolUnusedAudioSource()
	{
		// The profiler sample brackets the whole scan for profiling.
		Profiler.BeginSample("CheckAndPoolUnusedAudioSource");

		foreach (KeyValuePair<string, BgmStatus> item in bgmStatusDict)
		{
			BgmStatus		audioStatus					= item.Value;
			// A BGM that is still waiting or playing, including one under listener pause, keeps
			// its source.
			if (audioStatus.IsWaitingOrPlaying) continue;

			AudioSource		audioSource					= audioStatus.audioSource;
			if (audioSource == null) continue;

            audioStatus.audioSource         = null;
			PoolAudioSource(audioSource);
		}

		foreach (KeyValuePair<string, SfxStatus> item in sfxStatusDict)
		{
			SfxStatus			audioStatus				= item.Value;
			List<AudioSource>	sourceList				= audioStatus.audioSourceList;
			if (sourceList != null)
			{
				// Walks backwards so RemoveAt does not shift an element that has not been visited
				// yet; null entries are dropped.
				for (int i = sourceList.Count - 1; i >- 1; i --)
				{
					AudioSource		source				= sourceList[i];
					if (source == null)
					{
						sourceList.RemoveAt(i);
						continue;
					}
					// While the listener is paused, paused sources report not playing, so only
					// sources that ignore the pause are reclaimed then.
					if (!source.isPlaying && (!AudioListener.pause || source.ignoreListenerPause))
					{
						PoolAudioSource(source);
						sourceList.RemoveAt(i);
					}
				}
			}
		}

		Profiler.EndSample();
	}
	#endregion
}
