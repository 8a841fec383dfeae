/*
 * Plays a video into a temporary render texture shown on an injected RawImage, fades the image in,
 * and fires onComplete when playback ends or fails. Completion can come from loopPointReached,
 * from Update seeing the player stop after it started, or from an error event or an exception in
 * Start. The endPlayed guard in Continue lets only the first of these hide the image and invoke
 * onComplete.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Video;
using UnityEngine.Assertions;
using UnityEngine.UI;
using System;
using Zenject;

public class VideoEventHandler : MonoBehaviour
{
    public int width;
    public int height;

    public float fadeInDuration;

    public VideoPlayer videoPlayer;
    [Inject(Id = "Video")]
    RawImage rawImage;

    public Action onComplete;

    protected bool startPlayed = false;
    protected bool endPlayed = false;
    protected bool errorReceived = false;


    RenderTexture rt;

    void Awake()
    {
        // The size is read from width and height at Awake, so changing them later does not resize
        // the texture.
        rt = RenderTexture.GetTemporary(
            new RenderTextureDescriptor(width, height, RenderTextureFormat.ARGB32, 24)
            );
    }
    void OnDestroy()
    {
        RenderTexture.ReleaseTemporary(rt);
        // Passing false kills the fade tween tagged with this id without completing it.
        DOTween.Kill(this, false);
    }

    private void Start()
    {
        try
        {
            rawImage.gameObject.SetActive(true);
            rawImage.SetAlpha(0);
            rawImage.DOFade(1, fadeInDuration).SetId(this);
            rawImage.texture = rt;

            videoPlayer.targetTexture = rt;
            videoPlayer.Play();
            videoPlayer.started += _ =>
            {
                startPlayed = true;
            };
        }
        catch (Exception e)
        {
            errorReceived = true;
            Debug.LogError("video play exception:" + e.Message);

            ShowMsgBoxThenContinue();
        }
    }

    protected void OnEnable()
    {
        videoPlayer.loopPointReached += VideoLoopPointReached;
        videoPlayer.errorReceived += VideoPlayer_errorReceived;
    }

    protected void OnDisable()
    {
        videoPlayer.loopPointReached -= VideoLoopPointReached;
        videoPlayer.errorReceived -= VideoPlayer_errorReceived;
    }

    protected void VideoPlayer_errorReceived(VideoPlayer source, string message)
    {
        errorReceived = true;
        Debug.LogError($"[VideoPlayer] error: {message}");

        ShowMsgBoxThenContinue();
    }

    void ShowMsgBoxThenContinue()
    {
        Continue();
    }

    protected void Update()
    {
        // Waits for the started event so the stop check cannot fire before playback begins; the
        // errorReceived case has already been handled.
        if (!startPlayed || videoPlayer.isPlaying || errorReceived)
            return;

        Continue();
    }

    protected void Continue()
    {
        if (endPlayed)
            return;

        endPlayed = true;
        rawImage.SetAlpha(0);
        rawImage.gameObject.SetActive(false);
        videoPlayer.targetTexture = null;
        
        onComplete?.Invoke();
    }

    protected void VideoLoopPointReached(VideoPlayer source)
    {
        Continue();
    }
}
