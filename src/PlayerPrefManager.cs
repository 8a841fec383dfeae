/*
 * Holds player preferences in one Data record, saved through a JsonDataHandler under the
 * PlayerPref id. Each property reads that record. Each setter writes it before pushing the value
 * to SoundMgr, I2 Localization or Screen, so the stored and live values move together. Init hooks
 * Apply to the handler's load event, and Apply feeds the loaded values back through the same
 * setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using NORVATEC.SaveData;
using UnityEngine;
using Zenject;

/// <summary>
/// Owns the "PlayerPref" save block: volumes, language, fullscreen and resolution. Each setter
/// applies the value at once; a load applies them all.
/// </summary>
public class PlayerPrefManager : Manager
{
    [Serializable]
    public class Data
    {
        public float bgmVolume = 1f;
        public float sfxVolume = 1f;
        /// <summary> Empty until chosen: the language I2 started with stays. </summary>
        public string language;
        public bool fullscreen = true;
        /// <summary> 0 until chosen: the current screen size stays. </summary>
        public int resolutionWidth;
        public int resolutionHeight;
    }

    [Inject] private SaveDataMgr saveDataMgr;
    [Inject] private SoundMgr soundMgr;

    private JsonDataHandler<Data> dataHandler = new JsonDataHandler<Data>();
    private Data DataRef => dataHandler.DataRef;

    public override void Init()
    {
        dataHandler.OnLoad += Apply;
        saveDataMgr.SetStreamHandler(SaveDataID.PLAYER_PREF, dataHandler);
    }

    public override void OnDestroy()
    {
        dataHandler.OnLoad -= Apply;
        saveDataMgr.RemoveStreamHandler(SaveDataID.PLAYER_PREF);
    }

    public float BGMVolume
    {
        get => DataRef.bgmVolume;
        set
        {
            DataRef.bgmVolume = value;
            // When SoundMgr has no volume variable yet, only the stored value changes.
            if (soundMgr.BGMVolumeVar != null)
                soundMgr.BGMVolumeVar.Value = value;
        }
    }

    public float SFXVolume
    {
        get => DataRef.sfxVolume;
        set
        {
            DataRef.sfxVolume = value;
            if (soundMgr.SFXVolumeVar != null)
                soundMgr.SFXVolumeVar.Value = value;
        }
    }

    public string Language
    {
        // While nothing is chosen, the language I2 is using is reported, not the empty field.
        get => string.IsNullOrEmpty(DataRef.language) ? LocalizationManager.CurrentLanguage : DataRef.language;
        set
        {
            DataRef.language = value;
            LocalizationManager.CurrentLanguage = value;
        }
    }

    public List<string> LanguageList => LocalizationManager.GetAllLanguages();

    public bool Fullscreen
    {
        get => DataRef.fullscreen;
        set
        {
            DataRef.fullscreen = value;
            Screen.fullScreen = value;
        }
    }

    public Resolution Resolution
    {
        // Only the width decides whether a size was chosen.
        get => DataRef.resolutionWidth > 0
            ? new Resolution { width = DataRef.resolutionWidth, height = DataRef.resolutionHeight }
            : Screen.currentResolution;
        set
        {
            DataRef.resolutionWidth = value.width;
            DataRef.resolutionHeight = value.height;
            // The stored fullscreen flag sets the mode. A saved 1920 by 1080 calls
            // SetResolution(1920, 1080, Fullscreen).
            Screen.SetResolution(value.width, value.height, Fullscreen);
        }
    }

    /// <summary> The screen's resolutions, one per size. </summary>
    public List<Resolution> AvailableScreenResList =>
        Screen.resolutions.GroupBy(res => (res.width, res.height)).Select(group => group.First()).ToList();

    /// <summary> Puts the loaded prefs into effect. </summary>
    private void Apply()
    {
        // Assigning each stored value to its own property makes the setters push it to the live
        // system.
        BGMVolume = DataRef.bgmVolume;
        SFXVolume = DataRef.sfxVolume;
        if (!string.IsNullOrEmpty(DataRef.language))
            Language = DataRef.language;
        // Without a saved size, only the fullscreen flag is applied. With one, the Resolution
        // setter applies the size and the fullscreen flag in a single call.
        if (DataRef.resolutionWidth > 0)
            Resolution = Resolution;
        else
            Fullscreen = DataRef.fullscreen;
    }
}
