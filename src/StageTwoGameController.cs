/*
 * Runs stage two through three tasks: computer windows, the comments controller's dirty words, and
 * the PYQ app. Each reports completion through a callback or stream wired in Start, and each then
 * runs the same coroutine. That coroutine hides the task's blink marker, darkens the scene, fades
 * its yellow highlights and counts down the remaining tasks. The computer task is itself a chain:
 * windows are clicked from last to first, with one collider enabled at a time, until the card swap
 * starts. After all three tasks, leftover sheep are destroyed and the final animator is triggered;
 * the end of that animation then raises onComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using NORVATEC.SpriteObject;
using UniRx;
using UnityEngine;
using Zenject;
using Task = System.Threading.Tasks.Task;

public class StageTwoGameController :
    BaseStageController {
    public int taskWaitSec = 1;
    public int finalTaskWaitSec = 2;

    public List<GameObject> dirtyWordsYellow;

    public List<ClickableCollider2D> computerWindows;
    public List<GameObject> windowsYellow;
    public List<GameObject> pyqYellow;

    public SpriteRenderer blackMask;
    public SpriteRenderer mirrorRenderer;
    public GameObject dirtyWordBlinkGO;
    public GameObject sheepBlinkGO;
    public GameObject pyqBlinkGO;
    public GameObject computerBlinkGO;

    public Animator finalAnimator;
    public StageTwoFinishAnime stageTwoFinishAnim;

    /// <summary>
    /// Counts the windows still to click; it starts at computerWindows.Count, and its value minus
    /// one indexes the only clickable window.
    /// </summary>
    private int computerWinodwsNum; //选中的窗口数
    public Animator lastSecondComputerWindowsAnim;

    /// <summary>
    /// Tasks left; each OnOneTaskCompleted run lowers it by one through CheckRemaingTask, and the
    /// values 2, 1 and 0 pick the pose or the end sequence.
    /// </summary>
    private int numOfTask = 3;

    public StageOneSheepGenerator stageOneSheepGenerator;
    [Inject] private HUDMgr hudMgr;
    public StageTwoPYQController pyqController;
    public S2Computer computer;
    public S2NewsCommentsController commentsController;
    public GameObject computerGO;
    public GameObject tvGO;
    public GameObject glassGO;

    [Inject] private LeftScreenController leftScreenSprite;
    [Inject] private TipsModule tipsModule;

    /// <summary>
    /// 第二关部分任务完成情况
    /// </summary>
    private Dictionary<string, bool> stageTwoCompleteDict = new Dictionary<string, bool>() {
        { StageTwoCompleteMsg.Computer, false },
        { StageTwoCompleteMsg.Mirror_PYQ, false },
        { StageTwoCompleteMsg.DirtyWords, false },
    };

    // Start is called before the first frame update
    void Start() {
        //先关掉禁用的可点击区域
        computerWinodwsNum = computerWindows.Count;
        // The count is read before this call, so the last window in the list becomes the first
        // clickable one.
        DisableComputerClickable2D();

        // When the comments stream fires, the dirty-words task is marked done and the shared
        // completion coroutine runs with its marker, highlights and TV object.
        commentsController.CompleteStream.Subscribe((unit) => {
            stageTwoCompleteDict[StageTwoCompleteMsg.DirtyWords] = true;
            StartCoroutine(OnOneTaskCompleted(
                dirtyWordBlinkGO, dirtyWordsYellow,
                tvGO));
        });
        foreach (var window in computerWindows) {
            if (window != null) {
                window.unityEvent.AddListener(PhyEvt_OnComputerWindowsClicked);
            }
        }

        // Chains the final animation's end to onComplete, which closes the stage.
        stageTwoFinishAnim.OnAnimationComplete = () => { onComplete?.Invoke(); };
        pyqController.onAppMovedOut = OnPYQCompleted;
        computer.onCardWindowExitBtnClicked = OnCardWindowExitBtnClicked;
    }

    private void DisableComputerClickable2D() {
        foreach (var window in computerWindows) {
            window.gameObject.GetComponent<Collider2D>().enabled = false;
        }

        computerWindows[computerWinodwsNum - 1].gameObject.GetComponent<Collider2D>()
            .enabled = true;
    }

    private void PhyEvt_OnComputerWindowsClicked() {
        computerWinodwsNum--;

        // With three windows, the first click takes the count from 3 to 2 and enables the
        // second-to-last animator. Two more clicks bring it to 0, which starts the card swap.
        switch (computerWinodwsNum) {
            case 2:
                lastSecondComputerWindowsAnim.enabled = true;

                break;
            case 0:
                computer.StartFirstSwapCard();
                break;
        }

        // Enables the next window down the list; at 0 no window is left to enable.
        if (computerWinodwsNum > 0) {
            computerWindows[computerWinodwsNum - 1].gameObject.GetComponent<Collider2D>()
                .enabled = true;
        }
    }

    private void OnCardWindowExitBtnClicked() {
        stageTwoCompleteDict[StageTwoCompleteMsg.Computer] = true;
        StartCoroutine(OnOneTaskCompleted(
            computerBlinkGO, windowsYellow,
            computerGO));
    }

    public void OnPYQCompleted() {
        stageTwoCompleteDict[StageTwoCompleteMsg.Mirror_PYQ] = true;
        StartCoroutine(OnOneTaskCompleted(
            pyqBlinkGO,
            pyqYellow,
            glassGO));
    }

    /// <summary>
    /// Waits taskWaitSec, then hides the marker, darkens the scene, fades the highlights and counts
    /// down the tasks. Finally it lowers sorting order 1 to 0 on the given object's sprites,
    /// including sprites on inactive children.
    /// </summary>
    IEnumerator OnOneTaskCompleted(GameObject go, List<GameObject> gos,
        GameObject changeOrderInLayer = null) {
        yield return new WaitForSeconds(taskWaitSec);
        ClearBlinkGO(go);
        DoDarkMask();
        ClearGOs(gos);
        // Started as its own coroutine, so the finalTaskWaitSec wait inside it doesn't hold up the
        // sorting-order change below.
        StartCoroutine(CheckRemaingTask());

        List<SpriteRenderer> renderers = new List<SpriteRenderer>();
        if (changeOrderInLayer != null) {
            changeOrderInLayer.GetComponentsInChildren(true,
                renderers);
            foreach (var renderer in renderers) {
                // Only renderers at order 1 are lowered, so a finished object drops back level
                // with sprites at 0.
                if (renderer.sortingOrder == 1) {
                    renderer.sortingOrder = 0;
                }
            }
        }
    }

    private void DoDarkMask() {
        var color = blackMask.color;
        // Each completion adds 0.3 to the mask's alpha and takes 0.2 from each mirror channel.
        // After three tasks, a mask starting at alpha 0 reaches 0.9.
        color.a = color.a + 0.3f;
        blackMask.color = color;

        var darkColor = mirrorRenderer.color;
        darkColor.r = darkColor.r - 0.2f;
        darkColor.g = darkColor.g - 0.2f;
        darkColor.b = darkColor.b - 0.2f;
        mirrorRenderer.color = darkColor;
    }

    private void ClearBlinkGO(GameObject go) {
        go.SetActive(false);
        // The sheep marker is hidden once all three task markers are inactive.
        if (!computerBlinkGO.activeInHierarchy
            && !dirtyWordBlinkGO.activeInHierarchy
            && !pyqBlinkGO.activeInHierarchy) {
            sheepBlinkGO.SetActive(false);
        }
    }

    public void ClearSheepBlinkGO() {
        sheepBlinkGO.SetActive(false);
    }

    private void ClearGOs(List<GameObject> GOs) {
        foreach (var go in GOs) {
            // Fades each highlight's sprite to transparent over two seconds; the objects
            // themselves stay active.
            go.GetComponent<SpriteRenderer>().DOFade(0, 2);
        }
    }

    IEnumerator CheckRemaingTask() {
        numOfTask--;
        
        // Picks the left-screen pose for the number of tasks left; case 0 sets no pose, and the
        // end sequence below handles it.
        switch (numOfTask) {
            case 2:
                leftScreenSprite.Set("24_向左看手机");
                break;
            case 1:
                leftScreenSprite.Set("22_趴着看手机");
                break;
            case 0:
                break;
        }
        
        // Tips are hidden and sheep cleared first; the final animation is triggered only after
        // finalTaskWaitSec.
        if (numOfTask == 0) {
            hudMgr.Deactivate(HUDName.TIPS);
            //当任务全部结束了，清除场景中残留的羊
            stageOneSheepGenerator.DestroyAllSheep();
            yield return new WaitForSeconds(finalTaskWaitSec);
            OnStageTwoCompleted();
        }

        // If the one task left is the PYQ task, the tips state switches to the scroll-up hint.
        if (numOfTask == 1 && !stageTwoCompleteDict[StageTwoCompleteMsg.Mirror_PYQ]) {
            tipsModule.TipsStateVar.Value = TipsName.STAGETWO_SCROLLUP;
        }
    }

    void OnStageTwoCompleted() {
        finalAnimator.SetTrigger("TaskCompleted");
    }
}
