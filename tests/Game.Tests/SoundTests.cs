/*
 * Tests SoundMgr as resolved from a booted container. Time moves only when PlayerLoop frames are
 * run, with Seconds turning seconds into frames at 60 per second. The tests cover BGM fades,
 * crossfades and token stops, SFX start and stop delays, and reuse of pooled sources after a fade
 * is cut short. They also check pausing, volume fades, how player prefs reach mixer volumes, a
 * manager without a mixer, random SFX, unknown names and a manager that was never initialised.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;
using Zenject;

/// <summary>
/// SoundMgr as the main scene has it after the start.
/// </summary>
public class SoundTests : GameTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own booted container and
    /// SoundMgr.
    /// </summary>
    private readonly DiContainer container;
    private readonly SoundMgr sound;

    public SoundTests()
    {
        container = Boot();
        sound = container.Resolve<SoundMgr>();
    }

    private static void Seconds(float seconds)
    {
        // Rounds to whole frames at 60 per second: 0.5 s runs 30 frames and 1.1 s runs 66.
        PlayerLoop.Run(Mathf.RoundToInt(seconds * 60f));
    }

    [Fact]
    public void BgmFadesInCrossfadesAndStopsByToken()
    {
        var token = new object();
        // Fades from 0 to 0.8 over one second. After 30 frames the volume is somewhere in between,
        // and after 66 it is 0.8.
        sound.PlayBgm("scene6_amb_ocean_loop", 0.8f, true, 0f, 1f, inToken: token);
        AudioSource ocean = sound.GetAudioSource("scene6_amb_ocean_loop");
        Assert.True(ocean.isPlaying);
        Assert.True(ocean.loop);
        Assert.Equal("BGM", ocean.outputAudioMixerGroup.name);
        Seconds(0.5f);
        Assert.InRange(ocean.volume, 0.05f, 0.75f);
        Seconds(0.6f);
        Assert.Equal(0.8f, ocean.volume, 3);

        // The ocean fades out over one second while the roomtone fades in on a separate source, so
        // at half time both are in between.
        sound.StopBgm("scene6_amb_ocean_loop", 1f);
        sound.PlayBgm("scene6_amb_roomtone_loop", 0.8f, true, 0f, 1f, inToken: token);
        AudioSource room = sound.GetAudioSource("scene6_amb_roomtone_loop");
        Assert.NotSame(ocean, room);
        Seconds(0.5f);
        Assert.InRange(ocean.volume, 0.05f, 0.75f);
        Assert.InRange(room.volume, 0.05f, 0.75f);
        Seconds(0.6f);
        // Once its fade-out ends, the ocean stops and its source is no longer returned by name.
        Assert.False(sound.GetBgmIsPlaying("scene6_amb_ocean_loop"));
        Assert.Null(sound.GetAudioSource("scene6_amb_ocean_loop"));
        Assert.Equal(0.8f, room.volume, 3);

        // Every BGM started with the token stops at once, with no fade.
        sound.StopBgmsByToken(token);
        Assert.False(room.isPlaying);
        Assert.False(sound.GetBgmIsPlaying("scene6_amb_roomtone_loop"));
        // The clip length is still reported after the sound stops.
        Assert.Equal(30f, sound.GetSoundLength("scene6_amb_roomtone_loop"));
    }

    [Fact]
    public void SfxWaitsForItsDelayFadesInAndStopsAfterItsDelay()
    {
        // The pen roll plays at once from volume 0, fading in over a second. The sizzle waits its
        // one-second delay: still silent at 0.5 s, playing by 1.1 s.
        sound.PlaySfx("finale_pen_roll_lp", pitch: 0.8f, loop: true, startVol: 0, startVolTime: 1);
        sound.PlaySfx("scene8_fireworks_sizzle_lp", 0.8f, loop: true, delay: 1);
        Assert.True(sound.GetSfxIsPlaying("finale_pen_roll_lp"));
        Assert.False(sound.GetSfxIsPlaying("scene8_fireworks_sizzle_lp"));
        Seconds(0.5f);
        Assert.False(sound.GetSfxIsPlaying("scene8_fireworks_sizzle_lp"));
        Seconds(0.6f);
        Assert.True(sound.GetSfxIsPlaying("scene8_fireworks_sizzle_lp"));
        Assert.True(sound.GetSfxIsPlaying("finale_pen_roll_lp"));

        // Stopping after a 0.6 s delay leaves the sound playing at 0.5 s and stopped by 0.7 s.
        sound.StopSfx("scene8_fireworks_sizzle_lp", delayStartSec: 0.6f);
        Seconds(0.5f);
        Assert.True(sound.GetSfxIsPlaying("scene8_fireworks_sizzle_lp"));
        Seconds(0.2f);
        Assert.False(sound.GetSfxIsPlaying("scene8_fireworks_sizzle_lp"));
    }

    [Fact]
    public void AStopThatCutsAFadeShortLeavesThePooledSourceAlone()
    {
        // An SFX fade-out cut by a plain stop, a BGM fade-out cut by StopAllSound: both sources are
        // pooled and taken by the next two sounds.
        sound.PlaySfx("finale_pen_roll_lp", loop: true);
        sound.StopSfx("finale_pen_roll_lp", 1f);
        sound.StopSfx("finale_pen_roll_lp");
        sound.PlayBgm("scene6_amb_ocean_loop");
        sound.StopBgm("scene6_amb_ocean_loop", 1f);
        sound.StopAllSound();
        sound.PlaySfx("scene8_fireworks_sizzle_lp", loop: true);
        sound.PlaySfx("threedays_alarm", loop: true);
        // 1.1 s runs past the end of both one-second fades. The two new sounds still playing shows
        // the cut-short fades no longer act on the pooled sources they had.
        Seconds(1.1f);
        Assert.True(sound.GetSfxIsPlaying("scene8_fireworks_sizzle_lp"));
        Assert.True(sound.GetSfxIsPlaying("threedays_alarm"));
    }

    [Fact]
    public void ABgmOnTheSourceOfAPauseIgnoringSfxPausesWithTheListener()
    {
        // The pause-ignoring SFX is stopped so its pooled source can be taken by a following BGM.
        // That BGM must still pause with the listener, as must the other one.
        sound.PlaySfx("scene5_puzzlegame_switch", ignorePause: true);
        sound.StopSfx("scene5_puzzlegame_switch");
        sound.PlayBgm("scene6_amb_ocean_loop");
        sound.PlayBgm("scene6_amb_roomtone_loop");
        sound.PauseAudio(true);
        Assert.False(sound.GetAudioSource("scene6_amb_ocean_loop").isPlaying);
        Assert.False(sound.GetAudioSource("scene6_amb_roomtone_loop").isPlaying);
    }

    [Fact]
    public void FadeVolumeMovesPlayingSoundsToTheNewLevel()
    {
        sound.PlayBgm("scene6_amb_ocean_loop", 0.5f);
        sound.PlaySfx("finale_pen_roll_lp", 0.5f, loop: true);
        AudioSource bgm = sound.GetAudioSource("scene6_amb_ocean_loop");
        // The SFX source is found among the scene's AudioSources by its GameObject name.
        AudioSource sfx = Array.Find(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.name == "finale_pen_roll_lp");
        // One frame lets the starting volumes take effect before they are read.
        PlayerLoop.Step();
        Assert.Equal(0.5f, bgm.volume, 3);
        Assert.Equal(0.5f, sfx.volume, 3);

        // Both fades take 0.5 s, so 0.6 s later each source is at its target.
        sound.FadeBgmVolume("scene6_amb_ocean_loop", 0.1f, 0.5f);
        sound.FadeSfxVolume("finale_pen_roll_lp", 0.2f, 0.5f);
        Seconds(0.6f);
        Assert.Equal(0.1f, bgm.volume, 3);
        Assert.Equal(0.2f, sfx.volume, 3);
    }

    [Fact]
    public void VolumesFollowThePrefsThroughTheVolumeVariables()
    {
        AudioMixer mixer = sound.GetAudioMixerGroup("BGM").audioMixer;
        var prefs = container.Resolve<PlayerPrefManager>();

        // Setting the prefs reaches the mixer in decibels: 0.5 becomes 20·log10(0.5) ≈ -6.02 dB. 0
        // is held at -80 dB, which reads back as the linear 0.0001, since 20·log10(0.0001) = -80.
        prefs.BGMVolume = 0.5f;
        prefs.SFXVolume = 0f;

        mixer.GetFloat("BGMVolume", out float bgmDb);
        mixer.GetFloat("SFXVolume", out float sfxDb);
        Assert.Equal(-6.02f, bgmDb, 2);
        Assert.Equal(-80f, sfxDb);
        Assert.Equal(0.5f, sound.BGMVolumeVar.Value, 4);
        Assert.Equal(0.0001f, sound.SFXVolumeVar.Value, 6);
    }

    [Fact]
    public void VolumeVariablesWorkWithoutAMixer()
    {
        // The empty mixer name is set on the shared config before the second SoundMgr is created
        // from the same container.
        container.Resolve<GameConfigMgr>().GetConfig<SoundMgrConfig>("Audio").audioMixerName = "";
        var noMixer = container.Instantiate<SoundMgr>();
        noMixer.Init();

        noMixer.BGMVolumeVar.Value = 0.5f;
        noMixer.SFXVolumeVar.Value = 0f;
        // Without a mixer the set doesn't change the value, which stays 1, yet SFX still play.
        Assert.Equal(1f, noMixer.BGMVolumeVar.Value);
        noMixer.PlaySfx("threedays_alarm", loop: true);
        Assert.True(noMixer.GetSfxIsPlaying("threedays_alarm"));
    }

    [Fact]
    public void RandomSfxPlaysEachOfItsListOnceBeforeAnyRepeats()
    {
        var list = new List<string> { "finale_pen_roll_lp", "scene8_fireworks_sizzle_lp", "scene5_puzzlegame_switch" };
        // Three picks from the same "bag" over a three-name list play each name once, so all three
        // are playing.
        for (int i = 0; i < 3; i++)
            sound.PlaySfxRandom("bag", list, pitch: true);

        foreach (string name in list)
            Assert.True(sound.GetSfxIsPlaying(name), name);
    }

    [Fact]
    public void SoundsTheCodeNamesPlayUnknownOnesPlayNothingAndAManagerWithoutConfigRefusesCalls()
    {
        sound.PlayBgm("scene6_fish_swim_loop");
        sound.PlaySfx("threedays_alarm", loop: true);
        Assert.True(sound.GetBgmIsPlaying("scene6_fish_swim_loop"));
        Assert.True(sound.GetSfxIsPlaying("threedays_alarm"));

        sound.PlaySfx("no_such_sfx");
        sound.PlayBgm("no_such_bgm");
        Assert.False(sound.GetSfxIsPlaying("no_such_sfx"));
        Assert.Null(sound.GetAudioSource("no_such_bgm"));

        // A SoundMgr made with new, never injected or initialised, logs an error instead of
        // playing.
        var bare = new SoundMgr();
        bare.PlaySfx("finale_pen_roll_lp");
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("[SoundMgr PlaySfx] has not initialized"));
    }
}
