/*
 * Drives stage one as a chain of steps, and the tips state changes at each step. When the clocks
 * of all four animals are clicked, the hourglass starts, and its fall-down animation event makes
 * the tree grow. When all four animals finish their tree jump, the sheep are removed and a
 * scroller appears. Clicking the scroller opens a music sheet menu, where the player must click
 * animals in the order of answerList, which is twelve notes long. Finishing it dismisses the menu
 * and shows endStageGO, and the later bark call waits endDelaySeconds before invoking the
 * inherited onComplete.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class StageOneGameController : BaseStageController
{
    public GameObject endStageGO;

    public int endDelaySeconds;
    public Animator scrollerAnim;
    public AnimEventHandler scrollerAnimEventHandler;
    public BoxCollider2D scrollerCollider;
    public SpriteRenderer blueMask;
    public List<StageOnePuzzle> puzzleList;
    public Animator treeAnimator;
    public AnimEventHandler hourGlassDownAnimEventHandler;
    public Action OnAnimalsStartToBarkAction;
    public Action OnTreeGrowFinishedAction;


    [Inject]
    private StageOneHourGlass stageOneHourGlass;

    [Inject]
    private StageOneSheepGenerator stageOneSheepGenerator;

    [Inject]
    private TipsModule tipsModule;

    [Inject]
    private MenuMgr menuMgr;

    [Inject]
    private SoundMgr soundMgr;

    [Inject]
    private HUDMgr hudMgr;

    /// <summary>
    /// Each of the four animals starts unfinished, and the step completes only once all four are
    /// true. Marking the same animal twice changes nothing.
    /// </summary>
    private Dictionary<StageOneAnimalEnum, bool> stageOneCompleteDict = new Dictionary<StageOneAnimalEnum, bool>() {
        {StageOneAnimalEnum.Dog,false},
        {StageOneAnimalEnum.Bird,false},
        {StageOneAnimalEnum.Frog,false},
        {StageOneAnimalEnum.Cat,false},
    };

    private Dictionary<StageOneAnimalEnum, bool> stageOneTreeJumpCompleteDict = new Dictionary<StageOneAnimalEnum, bool>() {
        {StageOneAnimalEnum.Dog,false},
        {StageOneAnimalEnum.Bird,false},
        {StageOneAnimalEnum.Frog,false},
        {StageOneAnimalEnum.Cat,false},
    };

    private const string SFX_SHEET_APPEAR = "scene1_sheet_appear";

    private S1MusicScrollerMenu musicScrollerMenu;
    private const string sfx_bird_do = "scene1_note_bird_do";
    private const string sfx_cat_la = "scene1_note_cat_la";
    private const string sfx_dog_so = "scene1_note_dog_so";
    private const string sfx_frog_mi = "scene1_note_frog_mi";

    private List<StageOneAnimalEnum> playerInput = new List<StageOneAnimalEnum>();
    /// <summary>
    /// The tune to reproduce: each entry is the animal to click and the note it plays when clicked
    /// in the right place.
    /// </summary>
    private readonly List<(StageOneAnimalEnum, string)> answerList = new List<(StageOneAnimalEnum, string)> {
        (StageOneAnimalEnum.Frog,sfx_frog_mi),
        (StageOneAnimalEnum.Frog,sfx_frog_mi),
        (StageOneAnimalEnum.Dog,sfx_dog_so),
        (StageOneAnimalEnum.Frog,sfx_frog_mi),
        (StageOneAnimalEnum.Frog,sfx_frog_mi),
        (StageOneAnimalEnum.Dog,sfx_dog_so),
        (StageOneAnimalEnum.Frog,sfx_frog_mi),
        (StageOneAnimalEnum.Dog,sfx_dog_so),
        (StageOneAnimalEnum.Bird,sfx_bird_do),
        (StageOneAnimalEnum.Cat,sfx_cat_la),
        (StageOneAnimalEnum.Cat,sfx_cat_la),
        (StageOneAnimalEnum.Dog,sfx_dog_so),
    };

    /// <summary>
    /// Note played for an animal clicked out of order.
    /// </summary>
    private readonly Dictionary<StageOneAnimalEnum, string> barkDict = new Dictionary<StageOneAnimalEnum, string>() {
        {StageOneAnimalEnum.Frog,sfx_frog_mi },
        {StageOneAnimalEnum.Dog,sfx_dog_so },
        {StageOneAnimalEnum.Bird,sfx_bird_do },
        {StageOneAnimalEnum.Cat,sfx_cat_la },
    };

    /// <summary>
    /// Position of the next expected entry in answerList. It reaches answerList.Count (12) once the
    /// tune is complete.
    /// </summary>
    private int curIndex = 0;

    void Awake()
    {
        hourGlassDownAnimEventHandler.OnEventTriggeredByString += OnHourGlassesFallDownFinished;
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps clicks from reaching a disabled
    /// controller and avoids a double subscription when it is re-enabled.
    /// </summary>
    private void OnEnable()
    {
        foreach (var puzzle in puzzleList)
        {
            puzzle.OnAnimalClickEvent += OnAnimalClicked;
        }
    }
    private void OnDisable()
    {
        foreach (var puzzle in puzzleList)
        {
            puzzle.OnAnimalClickEvent -= OnAnimalClicked;
        }
    }

    public void OnClockClicked(StageOneAnimalEnum source)
    {
        stageOneCompleteDict[source] = true;
        bool hasUnfinished = false;
        foreach (var kv in stageOneCompleteDict)
        {
            if (kv.Value == false)
            {
                hasUnfinished = true;
                break;
            }
        }
        if (hasUnfinished == false)
        {
            OnClocksFinished();
        }
    }

    private void OnClocksFinished()
    {
        tipsModule.TipsStateVar.Value = TipsName.STAGEONE_FLIPSANDGLASSES;
        stageOneHourGlass.OnClocksFinished();
    }

    public void OnHourGlassesFallDownFinished(string _param)
    {
        treeAnimator.SetTrigger("grow");
        tipsModule.TipsStateVar.Value = TipsName.OFF;
    }

    public void OnTreeGrowFinished()
    {
        OnTreeGrowFinishedAction();
    }


    public void OnTreeJumpFinished(StageOneAnimalEnum source)
    {
        stageOneTreeJumpCompleteDict[source] = true;
        bool hasUnfinished = false;
        foreach (var kv in stageOneTreeJumpCompleteDict)
        {
            if (kv.Value == false)
            {
                hasUnfinished = true;
                break;
            }
        }
        if (hasUnfinished == false)
        {
            StartCoroutine(OnAllTreeJumpFinished());
        }
    }

    /// <summary>
    /// Waits 1 s before clearing the sheep, then fades the blue mask to 0.7 alpha over 1.5 s. Only
    /// when the fade ends is the scroller activated. The handler is attached before activation so
    /// the scroller's animation event is caught.
    /// </summary>
    IEnumerator OnAllTreeJumpFinished()
    {
        yield return new WaitForSeconds(1f);

        stageOneSheepGenerator.DestroyAllSheep();

        scrollerAnimEventHandler.OnEventTriggeredByString += ScrollerAnimEventHandle;

        blueMask.DOFade(0.7f, 1.5f).OnComplete(() =>
        {
            soundMgr.PlaySfx(SFX_SHEET_APPEAR, 0.8f);
            scrollerAnimEventHandler.gameObject.SetActive(true);
        });

    }

    private void ScrollerAnimEventHandle(string msg)
    {
        // Stopping the animator leaves the scroller in its current pose, and only after that is
        // its collider enabled for the click.
        scrollerAnim.enabled = false;
        scrollerCollider.enabled = true;
        tipsModule.TipsStateVar.Value = TipsName.STAGEONE_SHEETMUSIC;
    }

    public void UIEvt_OnClickScroller()
    {
        // Disabling the collider at once keeps a second click from starting another coroutine.
        scrollerCollider.enabled = false;
        StartCoroutine(SrollerDisppear());
    }
    private IEnumerator SrollerDisppear()
    {
        yield return new WaitForSeconds(1f);
        menuMgr.ShowMenu(MenuName.S1MusicScrollerMenu, () =>
        {            
            // Animal clicks are enabled and progress is reset only inside the menu's show
            // callback.
            puzzleList.ForEach(puzzle =>
            {
                puzzle.EnableAnimalClick();
            });
            curIndex = 0;
            playerInput.Clear();
        });
        // OnAnimalClicked calls into this menu reference, so it has to be set before the first
        // animal click.
        musicScrollerMenu = menuMgr.GetMenuController(MenuName.S1MusicScrollerMenu) as S1MusicScrollerMenu;
    }

    public void OnAnimalClicked(StageOneAnimalEnum animalType)
    {
        // Compares each click against answerList[curIndex]. A correct click plays that entry's
        // note and advances. A wrong click at index 0 only previews the animal. A wrong click
        // later resets progress to 0 and clears the sheet, and it does not count as a new start
        // even if it matches the first entry. Example: Frog, Frog reaches index 2, and a third
        // Frog mismatches the expected Dog, so progress returns to 0.
        int answerListMaxIndex = answerList.Count - 1;
        if (curIndex == 0)
        {
            if (animalType == answerList[0].Item1)
            {
                OnAnimalClickSucceed();
                // Only the first correct note also shows the line on the sheet.
                musicScrollerMenu.ShowLine(animalType);
            }
            else
            {
                soundMgr.PlaySfx(barkDict[animalType], 0.8f);
                musicScrollerMenu.ShowPreview(animalType);
            }
        }
        else
        {
            if (animalType == answerList[curIndex].Item1)
            {
                OnAnimalClickSucceed();
            }
            else
            {
                soundMgr.PlaySfx(barkDict[animalType], 0.8f);

                curIndex = 0;
                playerInput.Clear();
                musicScrollerMenu.RefreshSheetMusic(playerInput.Count);
                musicScrollerMenu.ShowPreview(animalType);
            }
        }
        // After the twelfth correct click curIndex is 12, so 12 - 1 equals the maximum index 11
        // and the stage ends.
        if (curIndex - 1 == answerListMaxIndex)
        {
            // COMPLETE THE STAGE
            hudMgr.Deactivate(HUDName.TIPS);
            puzzleList.ForEach(puzzle =>
            {
                // Disabling clicks stops further input while the menu closes.
                puzzle.DisableAnimalClick();
            });
            menuMgr.DismissMenu(MenuName.S1MusicScrollerMenu, () =>
            {
                endStageGO.SetActive(true);
            });
        }

        // Plays the note of the entry being matched before the index moves on. The clamp keeps
        // curIndex within 0 to answerList.Count.
        void OnAnimalClickSucceed()
        {
            soundMgr.PlaySfx(answerList[curIndex].Item2, 0.8f);
            curIndex = Mathf.Clamp(curIndex + 1, 0, answerListMaxIndex + 1);
            playerInput.Add(animalType);
            musicScrollerMenu.RefreshSheetMusic(playerInput.Count);
        }

    }

    public void OnAnimalsStartToBark()
    {
        OnAnimalsStartToBarkAction.Invoke();
        StartCoroutine(StageOneComplete());
    }

    private IEnumerator StageOneComplete()
    {
        // onComplete comes from the base class and is skipped when null.
        yield return new WaitForSeconds(endDelaySeconds);
        onComplete?.Invoke();
    }
}
