/*
 * Exercises the word-wiggle text animation and the video handler by building them in a scene,
 * advancing the player loop frame by frame and measuring what changed. Wiggle and Offset serve the
 * text tests. Video boots the stage, hides the shared raw image and builds a handler around a
 * fresh VideoPlayer, so each video test starts with an inactive screen and a clip that has not yet
 * played.
 */
using Febucci.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class TextAndVideoTests : StageTest
{
    static TextAnimator Wiggle(string text)
    {
        var go = new GameObject("SayText");
        go.AddComponent<TextMeshProUGUI>().text = text;
        return go.AddComponent<TextAnimator>();
    }

    // How far character i has moved from its place (the stand-in lays characters out at x = i).
    static Vector3 Offset(TextAnimator animator, int i)
    {
        // Subtracting the resting x leaves only the animation's displacement of the first vertex,
        // so a zero result means the character has not moved.
        return animator.GetCharacterVertices(i)[0] - new Vector3(i, 0, 0);
    }

    [Fact]
    public void WordWiggleMovesEachWordTogetherAndOverTime()
    {
        var animator = Wiggle("<wordwig>ab cd</wordwig>");
        PlayerLoop.Run(3);
        Vector3 a = Offset(animator, 0);
        Assert.True(a.magnitude > 0.001f);
        // Characters 0 and 1 belong to the word "ab" and share one offset, while 3 and 4 (after
        // the space at index 2) form "cd" and move differently from it.
        Assert.True((Offset(animator, 1) - a).magnitude < 0.0001f);
        Assert.True((Offset(animator, 3) - a).magnitude > 0.001f);
        Assert.True((Offset(animator, 4) - Offset(animator, 3)).magnitude < 0.0001f);

        // Five more frames must change the first word's offset, showing that the motion depends on
        // time.
        PlayerLoop.Run(5);
        Assert.True((Offset(animator, 0) - a).magnitude > 0.001f);
    }

    [Fact]
    public void WordWiggleWithZeroAmplitudeKeepsLettersStill()
    {
        // With a=0 the first word stays still, and "cd" lies outside the tag so it is not
        // animated, which is why both offsets must be exactly zero.
        var animator = Wiggle("<wordwig a=0>ab</wordwig> cd");
        PlayerLoop.Run(5);
        Assert.Equal(0f, Offset(animator, 0).magnitude);
        Assert.Equal(0f, Offset(animator, 3).magnitude);
    }

    (VideoEventHandler, RawImage) Video(VideoClip clip)
    {
        BootStage();
        var rawImage = Object.FindObjectOfType<SceneInstaller>().rawImage;
        // Starting with the image inactive lets the test see that playback itself turns it on.
        rawImage.gameObject.SetActive(false);
        var handler = Build(() =>
        {
            var h = Add<VideoEventHandler>("Video");
            h.width = 64;
            h.height = 36;
            h.fadeInDuration = 0.5f;
            h.videoPlayer = h.gameObject.AddComponent<VideoPlayer>();
            // Autoplay is off so playback begins only through the handler.
            h.videoPlayer.playOnAwake = false;
            h.videoPlayer.clip = clip;
            return h;
        });
        return (handler, rawImage);
    }

    [Fact]
    public void VideoPlaysToItsEndAndRaisesOnComplete()
    {
        var (handler, rawImage) = Video(VideoClip.Create("clip", 1.0));
        int completed = 0;
        handler.onComplete = () => completed++;
        PlayerLoop.Run(2);
        Assert.True(rawImage.gameObject.activeSelf);
        Assert.True(handler.videoPlayer.isPlaying);
        Assert.Same(handler.videoPlayer.targetTexture, rawImage.texture);
        Wait(0.5f);
        Assert.Equal(0, completed);
        // The 1.0 s clip is still running after 0.5 s; another second passes its end, so
        // onComplete fires once, the image is hidden and the render texture is detached.
        Wait(1);
        Assert.Equal(1, completed);
        Assert.False(rawImage.gameObject.activeSelf);
        Assert.Null(handler.videoPlayer.targetTexture);
        // A further second checks that completion is not raised again.
        Wait(1);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void VideoErrorLogsAndContinuesOnce()
    {
        // A null clip makes playback fail; the handler must log the error, still raise onComplete
        // exactly once and leave the image hidden.
        var (handler, rawImage) = Video(null);
        int completed = 0;
        handler.onComplete = () => completed++;
        PlayerLoop.Run(3);
        Assert.Equal(1, completed);
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.StartsWith("[VideoPlayer] error"));
        Assert.False(rawImage.gameObject.activeSelf);
    }
}
