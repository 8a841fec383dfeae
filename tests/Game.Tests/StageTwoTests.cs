/*
 * Builds stage two's controller and its three tasks under an inactive root, then starts it. The
 * first task is TV news comments across two channels. The second is the computer, with three
 * stacked windows, a three-card shuffle game and an ad. The third is the phone, with a home button
 * and an app to swipe away. ClearTheComments, CloseTheWindows and PlayARound play the tasks as a
 * player would. PlayARound tracks the card carrying the exit button through the shuffle by reading
 * which swap trigger was set each time. The full test then finishes the phone and waits for the
 * finish animation. The second test picks a wrong card.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class StageTwoTests : StageTest
{
    StageTwoGameController ctrl;
    List<ClickableCollider2D> windows = new List<ClickableCollider2D>();
    ClickableCollider2D tv, startGame, adExit, home;
    List<ClickableCollider2D> comments = new List<ClickableCollider2D>();
    List<ClickableCollider2D> cards = new List<ClickableCollider2D>();
    S2ComputerCardWindow cardWindow;
    S2AdWindow ad;
    StageTwoAppDraggable2D app;
    System.Func<int> completed;

    public StageTwoTests()
    {
        BootStage();
        var root = Obj("StageTwo", active: false);
        var t = root.transform;
        ctrl = root.Add<StageTwoGameController>();
        // Windows at x -3, -2, -1, each hidden by its click; the last one built is the top one.
        for (int i = 0; i < 3; i++)
            windows.Add(Clickable("窗口" + i, t, -3 + i, 2, hideOnClick: true));
        ctrl.computerWindows = windows;
        ctrl.lastSecondComputerWindowsAnim = Add<Animator>("窗口动画", t);
        ctrl.dirtyWordsYellow = new List<GameObject> { Add<SpriteRenderer>("黄1", t).gameObject };
        ctrl.windowsYellow = new List<GameObject> { Add<SpriteRenderer>("黄2", t).gameObject };
        ctrl.pyqYellow = new List<GameObject> { Add<SpriteRenderer>("黄3", t).gameObject };
        ctrl.blackMask = Add<SpriteRenderer>("黑", t);
        ctrl.blackMask.color = new Color(0, 0, 0, 0);
        ctrl.mirrorRenderer = Add<SpriteRenderer>("镜子", t);
        ctrl.dirtyWordBlinkGO = Obj("闪1", t);
        ctrl.computerBlinkGO = Obj("闪2", t);
        ctrl.pyqBlinkGO = Obj("闪3", t);
        ctrl.sheepBlinkGO = Obj("闪羊", t);
        ctrl.finalAnimator = root.Add<Animator>();
        ctrl.stageTwoFinishAnim = Add<StageTwoFinishAnime>("结束", t);
        ctrl.stageOneSheepGenerator = Add<StageOneSheepGenerator>("羊群", t);
        // A single child of the sheep generator; the full test expects it gone at the end.
        Obj("羊", ctrl.stageOneSheepGenerator.transform);
        ctrl.computerGO = Obj("电脑", t);
        ctrl.tvGO = Obj("电视", t);
        ctrl.glassGO = Obj("镜", t);

        // The news: two channels of one room comment each.
        var news = ctrl.commentsController = Add<S2NewsCommentsController>("新闻", t);
        news.duration = 0.1f;
        news.tvSignalAnimator = news.gameObject.Add<Animator>();
        tv = news.tvClickable = Clickable("电视屏", t, 0, 2);
        news.tvSR = tv.gameObject.Add<SpriteRenderer>();
        news.windowSpriteR = Add<SpriteRenderer>("窗户", t);
        news.windowSpriteList = new List<Sprite> { NewSprite(), NewSprite(), NewSprite(), NewSprite() };
        news.maskGO = Obj("遮罩", t);
        news.moveInitPosInRoom = Obj("起", t).transform;
        news.moveTargetPosInRoom = Obj("终", t, 2).transform;
        news.channelList = new List<S2NewsCommentsController.Group>();
        // Each channel has one mover in the window and one clickable comment in the room, at x 1
        // and 2.
        for (int i = 0; i < 2; i++)
        {
            var inWindow = Add<S2CommentsMoveComp>("窗中评论" + i, t, -4, -3);
            inWindow.speed = inWindow.moveLength = 1;
            var comment = Clickable("评论" + i, t, 1 + i, 2);
            comment.gameObject.Add<SpriteRenderer>();
            comments.Add(comment);
            news.channelList.Add(new S2NewsCommentsController.Group
            {
                TVContentSprite = NewSprite(),
                moveCompInWindow = inWindow,
                moveCompsInRoom = new List<S2CommentsMoveComp> { comment.gameObject.Add<S2CommentsMoveComp>() },
            });
        }

        // The computer: three cards, the start button and the ad.
        var computer = ctrl.computer = Add<S2Computer>("电脑窗", t);
        cardWindow = computer.cardWindow = Add<S2ComputerCardWindow>("卡牌窗", computer.transform);
        // Three swaps a round, with speeding up from swap index 2 by a factor of 2; PlayARound
        // expects animator speed 2 after its swaps.
        cardWindow.cardSwapTimes = 3;
        cardWindow.startSpeedUpIndex = 2;
        cardWindow.speedUp = 2;
        cardWindow.animator = cardWindow.gameObject.Add<Animator>();
        cardWindow.animEventHandler = cardWindow.gameObject.Add<AnimEventHandler>();
        cardWindow.disappearTrans = cardWindow.transform;
        cardWindow.cardList = new List<S2ComputerCardWindowCard>();
        for (int i = 0; i < 3; i++)
        {
            var card = Add<S2ComputerCardWindowCard>("卡" + i, cardWindow.transform);
            // Card faces at x -3, -2, -1, each wired to its own card's click handler and each
            // carrying an exit button child.
            var face = Clickable("卡面" + i, card.transform, -3 + i, 0, card.ClickEvt_OnCardClicked);
            cards.Add(face);
            card.cardTrans = face.transform;
            card.cardColli = face.GetComponent<Collider2D>();
            card.cardHeadGO = Obj("正", face.transform);
            card.cardTailGO = Obj("反", face.transform);
            card.exitBtnGO = Obj("退出", face.transform);
            card.exitBtnColli = card.exitBtnGO.Add<BoxCollider2D>();
            cardWindow.cardList.Add(card);
        }
        startGame = Clickable("开始", cardWindow.transform, 0, 0, cardWindow.ClickEvt_StartNewCardGame);
        cardWindow.startGameCollider2D = startGame.GetComponent<Collider2D>();
        // The ad starts inactive; its close button is wired to the ad's exit handler.
        ad = computer.adWindow = Obj("广告", computer.transform, active: false).Add<S2AdWindow>();
        ad.animator = ad.gameObject.Add<Animator>();
        ad.animEventHandler = ad.gameObject.Add<AnimEventHandler>();
        adExit = Clickable("广告关闭", ad.transform, 1, 0, ad.ClickEvt_OnExitBtnClicked);
        ad.exitBtnGO = adExit.gameObject;
        ad.countingDownGO = Obj("倒数", ad.transform);
        ad.countingDownText = ad.countingDownGO.Add<TextMeshPro>();

        // The phone: home button and the app to swipe away.
        var pyq = ctrl.pyqController = Add<StageTwoPYQController>("朋友圈", t);
        pyq.appFrameAnimDuration = 0.2f;
        pyq.pyqAnimator = pyq.gameObject.Add<Animator>();
        var orderSetter = pyq.gameObject.Add<SpriteRendererOrderSetter>();
        orderSetter.additional = new List<SpriteRenderer>();
        pyq.rendererOrderSetter = orderSetter;
        var feed = Obj("动态", t, -3, -2);
        feed.Add<BoxCollider2D>();
        pyq.draggable = feed.Add<StageTwoPYQDraggable2D>();
        pyq.draggable.refreshBtnSO = Add<SimpleSpriteObject>("刷新", t);
        pyq.appFrameSO = Add<SimpleSpriteObject>("App框", t);
        pyq.appParent = Obj("App", t).transform;
        var appGO = Obj("App图标", pyq.appParent, 3, -2);
        pyq.appColli = appGO.Add<BoxCollider2D>();
        app = pyq.appDraggable = appGO.Add<StageTwoAppDraggable2D>();
        app.targetPosY = 1;
        // The app stays disabled while the test presses home before dragging it.
        app.enabled = false;
        home = pyq.homeBtn = Clickable("Home", t, 2, 0, pyq.ClickEvt_OnHomeBtnClicked);
        home.gameObject.Add<SpriteRenderer>();
        pyq.homeBG = Add<SpriteRenderer>("Home底", t);

        ctrl.ScriptEvt_SetOnComplete(OnCompleteParams(out completed));
        Start(root);
    }

    void ClearTheComments()
    {
        Click(comments[1]); // not the channel on the TV: no answer
        Assert.True(comments[1].gameObject.activeSelf);
        // After the first comment and a TV click, the second comment is clicked again once 0.3
        // seconds have passed.
        Click(comments[0]);
        Click(tv);
        Wait(0.3f);
        Click(comments[1]);
    }

    void CloseTheWindows()
    {
        Click(windows[0]); // only the top window answers
        Assert.True(windows[0].gameObject.activeSelf);
        // Windows are closed from the top (index 2) down.
        for (int i = 2; i >= 0; i--)
            Click(windows[i]);
        Assert.True(cardWindow.animator.ConsumeTrigger("Start"));
        ClipEvent(cardWindow.animEventHandler, "FlipAllCards");
        ClipEvent(cardWindow.animEventHandler, "FirstAnimFinished");
        Click(cards[2]); // the first pick always misses
        // About three seconds after the miss the ad opens; its exit shows only after the
        // "ShowExit" clip event.
        Wait(3.1f);
        Assert.True(ad.gameObject.activeSelf);
        ClipEvent(ad.animEventHandler, "ShowExit");
        Click(adExit);
        Assert.False(ad.gameObject.activeSelf);
        Wait(2.1f);
    }

    /// <summary>Starts a round and follows the exit button through the swaps, as a player's eye would.</summary>
    int PlayARound()
    {
        // Before the round starts, exit is the index of the card whose exit button shows.
        int exit = cardWindow.cardList.FindIndex(c => c.exitBtnGO.activeSelf);
        Click(startGame);
        Wait(2.1f);
        for (int swap = 0; swap < 3; swap++)
        {
            var pair = new[] { "FirstAndSecond", "FirstAndThird", "SecondAndThird" };
            // ConsumeTrigger is used as the predicate, so the search stops at the first swap
            // trigger that is set.
            int kind = System.Array.FindIndex(pair, cardWindow.animator.ConsumeTrigger);
            var (a, b) = kind == 0 ? (0, 1) : kind == 1 ? (0, 2) : (1, 2);
            // A swap of cards a and b moves the exit between them and leaves any other index
            // unchanged. For example, from 0: FirstAndSecond gives 1, SecondAndThird gives 2,
            // FirstAndThird gives 0.
            exit = exit == a ? b : exit == b ? a : exit;
            ClipEvent(cardWindow.animEventHandler, "SwapAnimFinished");
        }
        Assert.Equal(2f, cardWindow.animator.speed);
        return exit;
    }

    [Fact]
    public void StageTwoPlaysItsThreeTasksToOnComplete()
    {
        var tips = Container.Resolve<TipsModule>();
        ClearTheComments();
        Wait(1.1f);
        // Clearing the comments turns off their blink about a second later.
        Assert.False(ctrl.dirtyWordBlinkGO.activeSelf);

        CloseTheWindows();
        // Clicking the card that ends up with the exit button closes the card window; a tips state
        // of "ScrollUp" follows.
        Click(cards[PlayARound()]);
        Wait(2.1f);
        Assert.False(cardWindow.gameObject.activeSelf);
        Wait(1.1f);
        Assert.Equal("ScrollUp", tips.TipsStateVar.Value);

        Click(home);
        Wait(0.3f);
        var from = ScreenOf(app);
        // A straight upward drag from the app to 200 pixels above the home button's screen height.
        PointerInput.Drag(from, from + new Vector2(0, ScreenOf(home).y - from.y + 200));
        Wait(2.2f);
        Assert.False(ctrl.sheepBlinkGO.activeSelf);
        // The finish dims the black mask to 0.9 and empties the sheep generator.
        Assert.Equal(0.9f, ctrl.blackMask.color.a, 3);
        Assert.Equal(0, ctrl.stageOneSheepGenerator.transform.childCount);
        Wait(2);
        Assert.True(ctrl.finalAnimator.ConsumeTrigger("TaskCompleted"));
        Assert.Equal(0, completed());
        // Completion waits for the finish animation's "OnAnimationFinished" message, not the
        // "TaskCompleted" trigger.
        ClipEvent(ctrl.stageTwoFinishAnim, "OnAnimationFinished");
        Assert.Equal(1, completed());
    }

    [Fact]
    public void AWrongCardOpensTheAdAgain()
    {
        CloseTheWindows();
        int exit = PlayARound();
        // The card after the exit card, wrapping round; for example, exit 2 picks card 0.
        Click(cards[(exit + 1) % 3]);
        Wait(3.1f);
        Assert.True(ad.gameObject.activeSelf);
        Assert.True(cardWindow.gameObject.activeSelf);
    }
}
