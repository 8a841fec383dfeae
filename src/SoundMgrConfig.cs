/*
 * Holds the serialized audio settings that SoundMgr.Init reads: per-name BGM and SFX entries,
 * volume multipliers and the mixer asset name.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// SoundMgr config
/// </summary>
[Serializable]
public class SoundMgrConfig
{
    public List<AudioConfig> bgmConfigList = new List<AudioConfig>();
    public List<AudioConfig> sfxConfigList = new List<AudioConfig>();
    /// <summary>
    /// SoundMgr multiplies every requested BGM or SFX volume by these rates.
    /// </summary>
    public float bgmVolumeRate;
    public float sfxVolumeRate;
    public float voiceVolumeRate;
    public string audioMixerName;
    public List<(string, string)> multiTrackConfig = new List<(string, string)> ();
}

[Serializable]
public class AudioConfig
{
    public string name;
    public string audioClipName;
    public float originVolume;
    public string next;
    public int loopCount = -1;
    public string audioMixerGroupPath;
}
