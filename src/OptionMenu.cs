/*
 * Options menu that edits player preferences: music and sound volume, language, fullscreen and
 * screen resolution. It also offers reset-progress and quit actions behind a shared confirmation
 * dialog. OnInit wires every button through UniRx subscriptions and seeds its state from
 * PlayerPrefManager. OnShowFinished and OnStartHide then add and remove the menu's input table and
 * pause or resume time. Volume, language and fullscreen changes are written straight into the
 * prefs and mark them dirty, so they are saved on hide. Resolution is staged instead: cycling only
 * moves resolutionIndex, and leaving the menu applies it and opens ResolutionConfirmPanel, whose
 * confirm or cancel event commits or reverts it.
 */
using System;
using System.Collections.Generic;
using PELTARO.Game.Menu;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Fungus;
using I2.Loc;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class OptionMenu : ModularMenuController
{
    public RectTransform panelTrans;
    public GameObject confirmMenuGO;
    public Button confirmBtn;
    public TextMeshProUGUI confirmTxt;
    public Button bgmLeftBtn;
    public Button bgmRightBtn;
    public Button sfxLeftBtn;
    public Button sfxRightBtn;
    public ESCSliderController bgmSliderController;
    public ESCSliderController sfxSliderController;
    public TextMeshProUGUI languageText;
    public Button languageLeftBtn;
    public Button languageRightBtn;
    public TextMeshProUGUI fullscreenText;
    public Button fullscreenLeftBtn;
    public Button fullscreenRightBtn;
    
    public TextMeshProUGUI resolutionText;
    public Button resolutionLeftBtn;
    public Button resolutionRightBtn;
    public ResolutionConfirmPanel resolutionConfirmPanel;
    public Button backBtn;
    public Sprite backSprite;
    public Sprite confirmSprite;

    public Button resetBtn;
    public Button exitBtn;

    /// <summary>
    /// Input bindings for this menu, active only between OnShowFinished and OnStartHide; OnInit
    /// routes the PauseMenu action in it to the same handler as the back button.
    /// </summary>
    private InputTable inputTable = new InputTable("");
    
    [Inject] private SoundMgr soundMgr;
    [Inject] private InputMgr inputMgr;
    [Inject] private MenuMgr menuMgr;
    [Inject] private ConstantsInCodeMgr constInCodeMgr;
    [Inject] private PlayerPrefManager playerPrefMgr;
    [Inject] private ScriptMgr scriptMgr;
    [Inject] private SaveDataMgr saveDataMgr;
    [Inject] private GameDataMgr gameDataMgr;
    [Inject] private TimeMgr timeMgr;

    /// <summary>
    /// Position of the current language within playerPrefMgr.LanguageList; changes after the
    /// initial value are written back to the prefs.
    /// </summary>
    private ReactiveProperty<int> languageIndex;

    /// <summary>
    /// Set by the volume, language and fullscreen handlers; OnStartHide saves the PLAYER_PREF data
    /// only when it is true.
    /// </summary>
    private bool playerPrefChanged;
    
    /// <summary>
    /// Last resolution index the user confirmed, or the starting one; while it differs from
    /// resolutionIndex a resolution change is pending.
    /// </summary>
    private ReactiveProperty<int> origResolutionIndex;
    private ReactiveProperty<int> resolutionIndex;
    
    private Image backBtnImg;
    protected override void OnInit(IStringObjectDict _param)
    {
        base.OnInit(_param);
        
        backBtnImg = backBtn.GetComponent<Image>();
        inputTable.RegisterEvent(GameActionEnum.PauseMenu, new InputEvent(()=>
        {
            OnESCBtnClicked();
        }));
        
        //设置滑动条数值
        bgmSliderController.RatioVar.Value = playerPrefMgr.BGMVolume;
        sfxSliderController.RatioVar.Value = playerPrefMgr.SFXVolume;
        
        bgmLeftBtn.OnClickAsObservable().Subscribe(_ => OnBGMLeftBtnClicked());
        bgmRightBtn.OnClickAsObservable().Subscribe(_ => OnBGMRightBtnClicked());
        sfxLeftBtn.OnClickAsObservable().Subscribe(_ => OnSFXLeftBtnClicked());
        sfxRightBtn.OnClickAsObservable().Subscribe(_ => OnSFXRightBtnClicked());
        
        var languageList = playerPrefMgr.LanguageList;
        // FindIndex gives -1 when the saved language is not in the list, so the index falls back
        // to the first entry.
        languageIndex = new ReactiveProperty<int>(languageList.FindIndex(x => x == playerPrefMgr.Language));
        if (languageIndex.Value == -1)
            languageIndex.Value = 0;
        // Skip(1) drops the value the ReactiveProperty replays on subscribe, so only later changes
        // write the language back to the prefs and refresh the label.
        languageIndex.Skip(1).Subscribe(index =>
        {
            var languageList = playerPrefMgr.LanguageList;
            playerPrefMgr.Language = languageList[index];
            refreshLanguageText();
        });

        refreshLanguageText();
        
        languageLeftBtn.OnClickAsObservable().Subscribe(_ =>
        {
            DoLanguageChange(true);
            PlayButtonClickSfx();
        });
        languageRightBtn.OnClickAsObservable().Subscribe(_ =>
        {
            DoLanguageChange(false);
            PlayButtonClickSfx();
        });
        
        // Both arrows just flip the flag because there are only two states; the label is refreshed
        // by Update rather than here.
        Observable.Merge(fullscreenLeftBtn.OnClickAsObservable(), fullscreenRightBtn.OnClickAsObservable())
            .Subscribe(_ =>
            {
                playerPrefMgr.Fullscreen = !playerPrefMgr.Fullscreen;
                PlayButtonClickSfx();
                playerPrefChanged = true;
            });
        
        var availableResList = playerPrefMgr.AvailableScreenResList;
        // The starting index is the saved resolution, else the current screen resolution, else 0.
        // With an empty list the index stays 0, which the ValidIndex checks below reject.
        int resIndex = availableResList.FindIndex(x => x.width == playerPrefMgr.Resolution.width
            && x.height == playerPrefMgr.Resolution.height);
        if (resIndex == -1)
            resIndex = availableResList.FindIndex(x => x.width == Screen.currentResolution.width 
                && x.height == Screen.currentResolution.height);

        if (resIndex == -1)
            resIndex = 0;
        resolutionIndex = new ReactiveProperty<int>(resIndex);
        origResolutionIndex = new ReactiveProperty<int>(resIndex);
        
        resolutionLeftBtn.OnClickAsObservable().Subscribe(_ =>
        {
            // Adding Count before subtracting keeps the modulo non-negative, e.g. with 4 entries,
            // index 0 becomes (0+4-1)%4 = 3.
            if (availableResList.Count > 0)
                resolutionIndex.Value = (resolutionIndex.Value + availableResList.Count - 1) % availableResList.Count;
        });
        resolutionRightBtn.OnClickAsObservable().Subscribe(_ =>
        {
            if (availableResList.Count > 0)
                resolutionIndex.Value = (resolutionIndex.Value + 1) % availableResList.Count;
        });
        
        // An index outside the list, as with an empty list, shows the current screen resolution
        // instead.
        resolutionText.BindToObservable(resolutionIndex.Select(index =>
        {
            if (availableResList.ValidIndex(index))
            {
                var res = availableResList[index];
                return $"{res.width}*{res.height}";
            }    
            else
                return $"{Screen.currentResolution.width}*{Screen.currentResolution.height}";
        }));
        
        resolutionConfirmPanel.ConfirmBtnClicked.Subscribe(_ =>
        {
            // Confirming makes the applied resolution the new baseline, which also switches the
            // back button back to backSprite.
            origResolutionIndex.Value = resolutionIndex.Value;
            resolutionConfirmPanel.gameObject.SetActive(false);
        });
        
        resolutionConfirmPanel.CancelBtnClicked.Subscribe(_ =>
        {
            // Cancelling, which the panel also fires when its countdown runs out, restores both
            // the index and the applied resolution to the last confirmed one.
            resolutionIndex.Value = origResolutionIndex.Value;
            if (availableResList.ValidIndex(origResolutionIndex.Value))
                playerPrefMgr.Resolution = availableResList[origResolutionIndex.Value];
            resolutionConfirmPanel.gameObject.SetActive(false);
        });
        
        // The back button shows confirmSprite while a resolution change is pending; the sprite is
        // recomputed whenever either index changes.
        backBtnImg.SpriteBindToObservable(Observable.Merge(origResolutionIndex, resolutionIndex)
            .Select(_ => origResolutionIndex.Value == resolutionIndex.Value ? backSprite : confirmSprite));
        
        //若按下重置進度 顯示確認面板
        resetBtn.OnClickAsObservable().Subscribe(_ =>
        {
            // confirmBtn is shared by the reset and quit dialogs, so old listeners are cleared
            // first; otherwise one click would run both actions.
            confirmBtn.onClick.RemoveAllListeners();
            confirmBtn.onClick.AddListener(() =>
            {
                 gameDataMgr.ClearData();
                confirmMenuGO.SetActive(false);
                // Stopping Fungus blocks and triggering the reset event happen in the callback,
                // after all menus have been dismissed.
                menuMgr.DismissAllMenu(()=>
                {
                    Flowchart.StopAllBlocks();
                    scriptMgr.TriggerEvent("PauseMenu_OnResetProgress");
                });
            });
            confirmTxt.text = constInCodeMgr.Get(ConstInCodeID.UI_PAUSEMENU_RESET_GAME_CONFIRM);
            confirmMenuGO.SetActive(true);
        });
        
        // Quitting is offered only while the title menu is among the shown menus; otherwise the
        // exit button is hidden and gets no click handler.
        if (menuMgr.ShowingMenuContains(MenuName.TitleMenu))
        {
            exitBtn.OnClickAsObservable().Subscribe(_ =>
            {
                confirmBtn.onClick.RemoveAllListeners();
                confirmBtn.onClick.AddListener(() =>
                {
                    Application.Quit();
                });
                confirmTxt.text = constInCodeMgr.Get(ConstInCodeID.UI_PAUSEMENU_QUIT_GAME_CONFIRM);
                confirmMenuGO.SetActive(true);
            });
        }
        else
        {
            exitBtn.gameObject.SetActive(false);
        }
        
        backBtn.OnClickAsObservable().Subscribe(_ =>
        {
           OnESCBtnClicked();
        });
    }

    protected override void OnShowFinished()
    {
        base.OnShowFinished();
        // The input table is registered once the show animation finishes and removed as soon as
        // hiding starts, so the PauseMenu action reaches this menu only while it is fully shown.
        inputMgr.Add(inputTable);
        timeMgr.PauseMenuShow();
    }

    protected override void OnStartHide()
    {
        base.OnStartHide();
        inputMgr.Remove(inputTable);
        timeMgr.PauseMenuHide();
        if (playerPrefChanged)
        {
            saveDataMgr.Save(SaveDataID.PLAYER_PREF);
        }
    }

    private void Update()
    {
        // Polled every frame because the fullscreen handlers update the pref without touching this
        // label.
        fullscreenText.text = playerPrefMgr.Fullscreen ? constInCodeMgr.Get(ConstInCodeID.UI_YES) : constInCodeMgr.Get(ConstInCodeID.UI_NO);
    }

    public void OnBGMLeftBtnClicked()
    {
        // The arrow buttons copy the slider's current ratio into the prefs; the left and right
        // handlers for each slider do the same thing.
        playerPrefMgr.BGMVolume = bgmSliderController.RatioVar.Value;
        PlayButtonClickSfx();
        playerPrefChanged = true;
    }

    private void PlayButtonClickSfx()
    {
        soundMgr.PlaySfx("ui_menu_click02", 0.8f);
    }

    public void OnBGMRightBtnClicked()
    {
        playerPrefMgr.BGMVolume = bgmSliderController.RatioVar.Value;
        PlayButtonClickSfx();
        playerPrefChanged = true;
    }
    public void OnSFXLeftBtnClicked()
    {
        playerPrefMgr.SFXVolume = sfxSliderController.RatioVar.Value;
        PlayButtonClickSfx();
        playerPrefChanged = true;
    }
    public void OnSFXRightBtnClicked()
    {
        playerPrefMgr.SFXVolume = sfxSliderController.RatioVar.Value;
        PlayButtonClickSfx();
        playerPrefChanged = true;
    }

    private void OnESCBtnClicked()
    {
        // With a pending resolution, the back action applies the new resolution and opens the
        // confirm panel instead of leaving. The menu stays open until back is pressed again after
        // confirm or cancel.
        if (origResolutionIndex.Value != resolutionIndex.Value)
        {
            if (playerPrefMgr.AvailableScreenResList.ValidIndex(resolutionIndex.Value))
                playerPrefMgr.Resolution = playerPrefMgr.AvailableScreenResList[resolutionIndex.Value];
            resolutionConfirmPanel.gameObject.SetActive(true);
            
        }
        else
        {
            menuMgr.DismissMenu(this);
        }
    }
    
    private void DoLanguageChange(bool isLeft)
    {
        var languageList = playerPrefMgr.LanguageList;
        int index = languageIndex.Value;
        if (isLeft)
        {
            // The index wraps at both ends, e.g. with 3 languages, left from 0 gives 2 and right
            // from 2 gives 0.
            index--;
            if (index <= -1)
                index = languageList.Count - 1;
        }
        else
        {
            index++;
            if (index >= languageList.Count)
                index = 0;
        }

        // Setting the property fires the subscription from OnInit, which writes the pref and
        // refreshes the label.
        languageIndex.Value = index;
        playerPrefChanged = true;
    }

    private void refreshLanguageText()
    {
        string supportedLanguage = LocalizationManager.GetSupportedLanguage(playerPrefMgr.Language);
        // The label map is built once on first use; its keys go through GetSupportedLanguage so
        // they match the normalized form of playerPrefMgr.Language.
        languageStringToTerm ??= new() {
            { LocalizationManager.GetSupportedLanguage("Chinese (Simplified)"), constInCodeMgr.Get(ConstInCodeID.UI_LANGUAGE_CHINESE)},
            { LocalizationManager.GetSupportedLanguage("Chinese (Traditional)"), constInCodeMgr.Get(ConstInCodeID.UI_LANGUAGE_TRADITIONAL_CHINESE)},
            { LocalizationManager.GetSupportedLanguage("English (United States)"), constInCodeMgr.Get(ConstInCodeID.UI_LANGUAGE_ENGLISH)},
            { LocalizationManager.GetSupportedLanguage("Russian"), constInCodeMgr.Get(ConstInCodeID.UI_LANGUAGE_RUSSIAN)},
            { LocalizationManager.GetSupportedLanguage("Japanese"), constInCodeMgr.Get(ConstInCodeID.UI_LANGUAGE_JAPANESE)},
            { LocalizationManager.GetSupportedLanguage("Korean"), constInCodeMgr.Get(ConstInCodeID.UI_LANGUAGE_KOREAN)},
            { LocalizationManager.GetSupportedLanguage("Turkish"), constInCodeMgr.Get(ConstInCodeID.UI_LANGUAGE_TURKISH)},
            { LocalizationManager.GetSupportedLanguage("Ukrainian"), constInCodeMgr.Get(ConstInCodeID.UI_LANGUAGE_UKRAINIAN)},
        };
        // An unmapped language logs an error and leaves the label showing its previous text.
        if (!languageStringToTerm.ContainsKey(supportedLanguage))
        {
            Debug.LogError($"languageStringToTerm not set properly supportedLanguge: {supportedLanguage}");
            return;
        }
        
        languageText.text = languageStringToTerm[supportedLanguage];
    }
    
    private Dictionary<string, string> languageStringToTerm;

    public void UIEvt_Questionare()
    {
        DemoCompleteMenu.OpenQuestionare();
    }
}
