/*
 * Sequences the stage's five parts. Awake hides parts two to five and hooks their completion
 * events, Start loads part one into the scene, and each completion hides the current part and
 * starts the next. Part one hands its sparks and background to part two, part four hands its
 * pieces and scale to part five, and part five raises the stage's own onComplete. Disabling the
 * controller stops this stage's music and restores the HUD and left screen.
 */
using UnityEngine;
using Zenject;

public class StageEightController : BaseStageController
{
    public bool isDebug;
    public int debugStartPart;
    
    public S8P2 p2;
    public S8P3 p3;
    public S8P4 p4;
    public S8P5 p5;
    
    
    public const string S8_FIREWORKS_LOOP = "scene8_fireworks_sizzle_lp";
    
    [Inject] private SoundMgr soundMgr;
    [Inject] private SceneObjectFunc sceneObjFunc;
    [Inject] private HUDMgr hudMgr;
    [Inject] private LeftScreenController leftScreenController;

    private S8P1 p1;
    
    void Awake()
    {
        p2.gameObject.SetActive(false);
        p3.gameObject.SetActive(false);
        p4.gameObject.SetActive(false);
        p5.gameObject.SetActive(false);

        p2.onPartComplete += OnPartTwoComplete;
        p3.onPartComplete += OnPartThreeComplete;
        p4.onPartComplete += OnPartFourComplete;
        p5.onPartComplete += OnPartFiveComplete;
    }
    void Start()
    {
        InitPartOne();
    }

    public  override void ScriptEvt_OnShowCurtainFinished(StringObjectDictionary data)
    {
        
    }
    
    private void OnEnable()
    {
        
    }

    private void OnDisable()
    {
        soundMgr.StopBgmsByToken(this);
        hudMgr.Activate(HUDName.SPLIT_LINE);
        hudMgr.Activate(HUDName.LEFT_UP_CONV);
        leftScreenController.MoveToDefault();
    }

    private void InitPartOne()
    {
        // Part one is loaded by name under a named parent, and its callback is assigned with =
        // rather than added.
        p1 = sceneObjFunc.Load("S8P1", "右屏幕").GetComponent<S8P1>();
        p1.onPartComplete = OnPartOneComplete;
    }

    private void OnPartOneComplete()
    {
        // The sparks and background are passed to part two before it is shown and started.
        var sparkGOList = p1.GetSparkGOList();
        p2.SetSparkGOList(sparkGOList,p1.GetBGTrans());
        
        
        p1.gameObject.SetActive(false);
        p2.gameObject.SetActive(true);
        p2.OnPartStart();
    }

    private void OnPartTwoComplete()
    {
        p2.gameObject.SetActive(false);
        p3.gameObject.SetActive(true);
        p3.OnPartStart();
    }
    private void OnPartThreeComplete()
    {
        p3.gameObject.SetActive(false);
        p4.gameObject.SetActive(true);
        p4.OnPartStart();
    }
    
    private void OnPartFourComplete()
    {
        p4.gameObject.SetActive(false);
        p5.gameObject.SetActive(true);
        
        // The x of the scale-down target is used as a uniform scale, and the painting is stored
        // and laid out before part five starts its animation.
        p5.SetPaintingPart(p4.partList,p4.paintingScaleDownTargetTrans.localScale.x);
        
        p5.OnPartStart();
    }
    
    private void OnPartFiveComplete()
    {
        onComplete?.Invoke();
    }
}
