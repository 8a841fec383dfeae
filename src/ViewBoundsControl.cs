/*
 * Scrolls content horizontally while the mouse is near either edge of the span from
 * twoCameraControl's leftScreenRatio to the right screen edge. Speed is shaped by
 * rangeToSpeedRatioCurve, and x is clamped between left and right. Nothing moves on frames where
 * GetNewViewport reports no new position. ContentPosXVar exposes content.localPosition.x as a
 * readable and writable variable.
 */
using UnityEngine;
using Zenject;

public class ViewBoundsControl : MonoBehaviour
{
    public Transform content;

    [Range(0, 0.5f)]
    public float range;
    public AnimationCurve rangeToSpeedRatioCurve;

    public Vector2 startPosition = Vector2.zero;
    public float left = -5;
    public float right = 5;

    public float moveSpeed = 1;

    public IVariable<float> ContentPosXVar { get; private set; }
    RectTransform canvasRectTrans;

    bool moved;

    [Inject]
    TwoCameraControl twoCameraControl;

    [Inject(Id = "MainCamera")]
    LazyInject<Camera> mainCamera;

    void Awake()
    {
        ContentPosXVar = new NoKeyCustomVar<float>(
            key => content.localPosition.x,
            (key, value) =>
            {
                content.localPosition = content.localPosition.Change(value);
            });
    }

    void Start()
    {
        content.localPosition = startPosition;
    }

    void Update()
    {
        Vector2 screenMousePosition = Input.mousePosition;
        (bool ifGetNewPosition, Vector2 viewPortPosition) = twoCameraControl.GetNewViewport(screenMousePosition);
        if (!ifGetNewPosition)
            return;

        Vector2 viewportMousePosition = mainCamera.Value.ScreenToViewportPoint(screenMousePosition);

        // Maps the mouse x from the leftScreenRatio..1 span onto 0..1; InverseLerp clamps, so a
        // pointer left of the split reads as 0 and falls in the left band.
        float mouseXOnNormalizedRange = Mathf.InverseLerp(twoCameraControl.leftScreenRatioVar.Value, 1, viewportMousePosition.x);

        if (mouseXOnNormalizedRange < range && mouseXOnNormalizedRange >= 0)
        {
            // Closer to the edge means a larger curve input: with range 0.2, a value of 0.1 gives
            // InverseLerp(0.2, 0, 0.1) = 0.5.
            var rangePercent = Mathf.InverseLerp(range, 0, mouseXOnNormalizedRange);
            var movePercent = rangeToSpeedRatioCurve.Evaluate(rangePercent);
            Move(moveSpeed * movePercent * Time.deltaTime);
        }
        else if (mouseXOnNormalizedRange > 1 - range && mouseXOnNormalizedRange <= 1)
        {
            var rangePercent = Mathf.InverseLerp(1 - range, 1, mouseXOnNormalizedRange);
            var movePercent = rangeToSpeedRatioCurve.Evaluate(rangePercent);
            Move(-moveSpeed * movePercent * Time.deltaTime);
        }
    }

    private void Move(float distance)
    {
        if (!moved && Mathf.Abs(distance) > float.Epsilon)
            moved = true;

        float nextX = content.localPosition.x + distance;
        // For example, at x 4.9 a step of 0.3 gives 5.2, which is clamped to right, 5.
        nextX = Mathf.Clamp(nextX, left, right);

        ContentPosXVar.Value = nextX;
    }

    void OnDestroy()
    {
        DG.Tweening.DOTween.Kill(this);
    }
}
