/*
 * Plays stage eight against a scene the constructor builds by hand. A StageEightController gets
 * P2, P3, P4 and P5 parts wired to plain objects, animators, draggables and clickables at fixed
 * positions, and P1 is found once two frames have run. Tests drive the stage with drags, clicks,
 * pointer input, animation clip events and waits, then check which parts are active. One test
 * plays to the end and checks the achievement, the exported PNG and the painting data saved for a
 * fresh boot. Another releases the spark on the wrong side of the split, and a third returns from
 * review to editing.
 */
using System.Collections.Generic;
using System.IO;
using PELTARO.Steam;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class StageEightTests : StageTest
{
    static Transform At(string name, Transform parent, float x = 0, float y = 0)
    {
        return Obj(name, parent, x, y).transform;
    }

    StageEightController stage;
    S8P1 p1;
    S8P2 p2;
    S8P4 p4;
    S8P5 p5;
    S8MoveObject light;
    AnimEventHandler land, p3Clip, pen;
    Fungus.Draggable2D part;

    public StageEightTests()
    {
        // Set before booting; the full-run test sets it again after PlayerLoop.Reset, before it
        // boots a second time.
        SteamInit.Initialized = true;
        BootStage();
        // Created before the stage, because PlayPartOne expects P1 to sit under an object of this
        // name.
        Obj("右屏幕");
        stage = Build(() =>
        {
            var s = Add<StageEightController>("Stage8");
            p2 = s.p2 = Add<S8P2>("P2", s.transform);
            p2.rightTrans = At("Right", p2.transform);
            p2.splitLineTrans = At("SplitLine", p2.transform);
            p2.startLeftAnimGOList = new List<GameObject> { Obj("StartFrame", p2.transform) };
            p2.followEndDistance = 1;
            var eye = p2.eyeController = Add<S8EyeControlller>("Eye", p2.transform);
            eye.minTrans = At("EyeMin", p2.transform, -1, -1);
            eye.maxTrans = At("EyeMax", p2.transform, 1, 1);
            eye.rightTrans = At("EyeRight", p2.transform, 1, 0);
            // The light starts at local (3, 0, 0), disabled and inactive; a failed spark drop puts
            // it back there hidden.
            light = Add<S8MoveObject>("Light", p2.transform, 3, 0);
            light.enabled = false;
            light.smooth = 0.1f;
            var body = light.gameObject.AddComponent<Rigidbody2D>();
            body.isKinematic = true;
            body.gravityScale = 0;
            light.gameObject.SetActive(false);
            // land starts at local (-4, -2, 0).
            land = Animated("Land", p2.transform);
            land.transform.localPosition = new Vector3(-4, -2, 0);
            p2.dragAndFollowGroupList = new List<S8P2DragObjectGroup>
            {
                new S8P2DragObjectGroup
                {
                    dragObj = light, endTargetAnimator = land.GetComponent<Animator>(), endTargetAnimEvtHandler = land,
                    followSfx = "follow", startPaintSfx = "paint",
                    followObjList = new List<S8MoveObject>(), followOrigPosList = new List<Vector3>(),
                },
            };

            var p3 = s.p3 = Add<S8P3>("P3", s.transform);
            p3Clip = Animated("P3Anim", p3.transform);
            p3.animator = p3Clip.GetComponent<Animator>();

            p4 = s.p4 = Add<S8P4>("P4", s.transform);
            part = Draggable("Part", p4.transform, -4, -4);
            p4.partList = new List<S8P4.PaintingPartRef>
            {
                new S8P4.PaintingPartRef
                {
                    trans = part.transform, insideSR = part.GetComponent<SpriteRenderer>(),
                    outsideSR = Add<SpriteRenderer>("Outside", part.transform), alphaOutside = 0.5f,
                },
            };
            p4.bgAnimator = Add<Animator>("Wall", p4.transform);
            p4.lightTrans = At("Lamp", p4.transform, 0, 8);
            p4.lightShowTrans = At("LampShow", p4.transform, 0, 5);
            p4.lightScaleDownTrans = At("LampSmall", p4.transform, 0, 6);
            p4.lightHideTrans = At("LampHide", p4.transform, 0, 9);
            p4.lightGO = Obj("LampOn", p4.transform);
            p4.paintingTrans = At("Painting", p4.transform);
            p4.paintingOrigTargetTrans = At("PaintingBig", p4.transform);
            p4.paintingScaleDownTargetTrans = At("PaintingSmall", p4.transform);
            // The zoomed-out painting target has scale 0.5, which is why the saved position is
            // twice the local one.
            p4.paintingScaleDownTargetTrans.localScale = new Vector3(0.5f, 0.5f, 1);
            p4.lightClickable = Clickable("LampSwitch", p4.transform, 6, 6);
            p4.paintingClickable = Clickable("Canvas", p4.transform, 6, -7);
            p4.startAnimGOList = new List<GameObject> { Obj("Frame", p4.transform) };
            p4.startAnimDurationList = new List<float>();
            p4.paintingBoradTrans = At("Board", p4.transform, 0, 3);

            p5 = s.p5 = Add<S8P5>("P5", s.transform);
            pen = Animated("Pen", p5.transform);
            p5.animator = pen.GetComponent<Animator>();
            p5.paintingPartParent = At("Paper", p5.transform);
            p5.clickableCollider = Clickable("Alarm", p5.transform, 0, 0);
            p5.paintingOnPaperTransList = new List<Transform> { At("OnPaper", p5.transform) };
            p5.paintingForExportTransList = new List<Transform> { At("ForExport", p5.transform) };
            p5.playerImageExporter = Add<PlayerImageExporter>("Exporter", p5.transform);
            p5.playerImageExporter.theCamera = p5.playerImageExporter.gameObject.AddComponent<Camera>();
            p5.playerImageExporter.theCamera.enabled = false;
            return s;
        });
        // Two frames let the stage start and create P1, which is then found in the scene.
        PlayerLoop.Run(2);
        p1 = Object.FindObjectOfType<S8P1>();
    }

    void PlayPartOne()
    {
        Assert.Equal("右屏幕", p1.transform.parent.name);
        // Dropping the first draggable on its target lights the spark. 5.5 s later P1 is hidden
        // and P2 is showing.
        Drag(p1.draggable2DList[0], p1.draggableTargetList[0].transform.position);
        Assert.True(p1.sparkGOList[0].activeSelf);
        Wait(5.5f);
        Assert.False(p1.gameObject.activeSelf);
        Assert.True(p2.gameObject.activeSelf);
    }

    // The spark shows through the left (main) camera once part one is done; x 100 is left of the
    // split, x 1200 right of it.
    void DragSpark(float toX)
    {
        // Drags in screen space at height 540 in 8 steps, then runs 11 frames so the release is
        // handled.
        PointerInput.Drag(Camera.main.WorldToScreenPoint(p1.sparkGOList[0].transform.position), new Vector2(toX, 540), 8);
        PlayerLoop.Run(11);
    }

    void PlaceThePart()
    {
        // The P3 clip's "Finished" event brings up P4, and the wait covers its opening before the
        // part can be dragged.
        ClipEvent(p3Clip, "Finished");
        Assert.True(p4.gameObject.activeSelf);
        Wait(2.6f);
        // A drop at (-4, 0, 0) isn't accepted, so within 0.3 s the part is back at (-4, -4); the
        // next drag, to (3, -4, 0), places it.
        Drag(part, new Vector3(-4, 0, 0));
        Wait(0.3f);
        Assert.Equal(new Vector2(-4, -4), (Vector2)part.transform.localPosition);
        Drag(part, new Vector3(3, -4, 0));
    }

    [Fact]
    public void FireworksPaintingAndPenPlayToTheEndThePaintingIsSavedAndExported()
    {
        var done = OnComplete(stage);
        PlayPartOne();
        var spark = p1.sparkGOList[0];
        // x 100 is left of the split, so the spark hides and can't be dragged. 3 s later the light
        // is gone, the land shows, and its "Complete" clip event moves the stage on.
        DragSpark(100);
        Assert.False(spark.GetComponent<SpriteRenderer>().enabled);
        Assert.False(spark.GetComponent<Fungus.Draggable2D>().DragEnabled);
        Wait(3);
        Assert.False(light.gameObject.activeSelf);
        Assert.True(land.gameObject.activeSelf);
        ClipEvent(land, "Complete");
        PlaceThePart();
        // Clicking the placed part sets its direction, checked as UpRight.
        Click(part);
        Wait(0.3f);
        Assert.Equal(OnePaintingData.Direction.UpRight, p4.partList[0].direction);
        // The lamp is clicked twice, each followed by a 1.1 s wait, before P5 is active.
        Click(p4.lightClickable);
        Wait(1.1f);
        Click(p4.lightClickable);
        Wait(1.1f);

        Assert.True(p5.gameObject.activeSelf);
        Assert.Contains("Challenge_S8Painting", PELTAROSteamSDK.Instance.Achievements);
        // Assert.Single requires exactly one PNG in the export folder.
        var png = File.ReadAllBytes(Assert.Single(Directory.GetFiles(PlayerImageExporter.PAINTINGS_PATH, "*.png")));
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, png[..4]);
        Assert.Equal(new byte[] { 0, 0, 4, 56, 0, 0, 4, 56 }, png[16..24]);
        Click(p5.clickableCollider);
        // The alarm click sets the pen animator's "Next" trigger, but the stage completes only on
        // the pen clip's "Complete" event.
        Assert.True(pen.GetComponent<Animator>().ConsumeTrigger("Next"));
        Assert.False(done());
        ClipEvent(pen, "Complete");
        Assert.True(done());

        // After the reset, a fresh boot loads the painting data back, so the checks below read
        // what was saved; "direciton" is the saved field's name.
        PlayerLoop.Reset();
        SteamInit.Initialized = true;
        var saved = Boot().Resolve<PaintingDataModule>().DataRef.partList;
        Assert.Equal(OnePaintingData.Direction.UpRight, Assert.Single(saved).direciton);
        // Kept under the zoomed-out paper (scale 0.5): the piece at x 3 is at 6 there.
        Assert.Equal(6f, saved[0].localPosition.x, 3);
    }

    [Fact]
    public void ASparkLetGoBeforeTheSplitComesBackWithItsLightOut()
    {
        PlayPartOne();
        // x 1200 is right of the split, so the spark stays visible and the light goes back to (3,
        // 0, 0) hidden. After 1.1 s a drag to the left works as in the full run.
        DragSpark(1200);
        Assert.True(p1.sparkGOList[0].GetComponent<SpriteRenderer>().enabled);
        Assert.False(light.gameObject.activeSelf);
        Assert.Equal(new Vector3(3, 0, 0), light.transform.localPosition);
        Assert.False(land.gameObject.activeSelf);
        Wait(1.1f);
        DragSpark(100);
        Wait(3);
        Assert.True(land.gameObject.activeSelf);
    }

    [Fact]
    public void ThePaintingClickedInReviewGoesBackToEditing()
    {
        // Calling onPartComplete directly skips parts one and two.
        p2.onPartComplete();
        PlaceThePart();
        Click(p4.lightClickable);
        Wait(1.1f);
        // With the lamp on, the part can't be dragged; clicking the painting turns the lamp off,
        // allows dragging again and keeps P5 hidden.
        Assert.True(p4.lightGO.activeSelf);
        Assert.False(part.DragEnabled);
        Click(p4.paintingClickable);
        Wait(1.1f);
        Assert.False(p4.lightGO.activeSelf);
        Assert.True(part.DragEnabled);
        Assert.False(p5.gameObject.activeSelf);
    }
}
