/*
 * Routes Unity's global time scale through an OrderedValueProcessor: Awake builds it with a
 * callback that writes Time.timeScale and raises Evt_OnTimeScaleChanged, then registers a default
 * 1f candidate. Pause and RegisterTimeScaleCandidate add token-keyed candidates, and Continue and
 * UnregisterTimeScaleCandidate remove them by token. Update separately tracks a clamped real-time
 * delta.
 */
using System;
using NORVATEC;
using UnityEngine;


/// <summary>
/// 时间管理器
/// 统一计算每帧deltaTime
/// 目的是使得时间停止后deltaTime就停止计算，游戏停停开开时的一些动画特效的时间不会跳变
/// deltaTime对动画特效等时间的计算是基于真实时间计算
/// </summary>
public class TimeMgr : MonoBehaviour
{
    public event Action<float> Evt_OnTimeScaleChanged;        // TimeScale 改变时触发

    /// <summary>
    /// 时间计算模式
    /// </summary>
    public enum TimeCountMode
    {
        /// <summary>
        /// 根据真实时间计算
        /// </summary>
        RealTime,

        /// <summary>
        /// 每帧固定deltaTime大小
        /// </summary>
        Fix,
    }

    /// <summary>
    /// 弹珠台大玻璃球子弹的Order
    /// </summary>
    public const float MINIRACER_GLASS_BALL_ORDER = 10f;

    private float realDeltaTime = 0f;
    private float lastRealTime = 0;
    private float _deltaTime = 0f;
    private OrderedValueProcessor<float> timeScaleValueProcessor;
    /// <summary>
    /// The owner is a private new object, so only this class holds the token of the base 1f
    /// candidate at order -1000.
    /// </summary>
    private OrderedValueProcessor<float>.ValueCandidate defaultTimeScaleCandi = new OrderedValueProcessor<float>.ValueCandidate(new object(), -1000, 1f);

    public TimeCountMode mode = TimeCountMode.RealTime;

    /// <summary>
    /// 时间计算模式为Fix时的固定大小
    /// </summary>
    public float fixDeltaTime;

    /// <summary>
    /// 实际每帧时间，TimeScale改变时会改变
    /// </summary>
    public float deltaTime
    {
        get
        {
            return UnityEngine.Time.deltaTime;     // 毕竟原来的Time能计算出来为什么要自己算
        }
    }

    /// <summary>
    /// 实际每帧时间的无缩放值，TimeScale改变时候不会改变
    /// </summary>
    public float unscaledDeltaTime
    {
        get
        {
            return UnityEngine.Time.unscaledDeltaTime;
        }
    }

    /// <summary>
    /// 游戏时间流速
    /// </summary>
    public float TimeScale => UnityEngine.Time.timeScale;

    public event Action OnPauseMenuShow;
    public event Action OnPauseMenuHide;

    void Awake()
    {
        timeScaleValueProcessor = new OrderedValueProcessor<float>(timeScale => {
            UnityEngine.Time.timeScale = timeScale;
            Evt_OnTimeScaleChanged?.Invoke(timeScale);
        });
        // Done in Awake, so Pause and the other register calls need Awake to have run first;
        // before that the processor is null.
        timeScaleValueProcessor.Register(defaultTimeScaleCandi);
    }

    void Start()
    {
        lastRealTime = Time.realtimeSinceStartup;

        // In Fix mode _deltaTime is set only here, because Update changes it only in RealTime
        // mode.
        if (mode == TimeCountMode.Fix)
        {
            _deltaTime = fixDeltaTime;
        }
    }

    void Update()
    {
        if (mode == TimeCountMode.RealTime)
        {
            realDeltaTime = Time.realtimeSinceStartup - lastRealTime;
            lastRealTime = Time.realtimeSinceStartup;
            // The clamp caps a frame at 0.05s: a 0.2s hitch with timeScale 0.5 gives 0.05 * 0.5 =
            // 0.025.
            realDeltaTime = Mathf.Clamp(realDeltaTime, 0f, 0.05f);
            _deltaTime = realDeltaTime * UnityEngine.Time.timeScale;     // 使用Time中的timeScale
        }
    }

    /// <summary>
    /// 暂停游戏逻辑
    /// 时间和有时间流速的动画等等
    /// </summary>
    public void Pause(object token)
    {
        // A zero-scale candidate at order 100 under the caller's token; Continue with that same
        // token removes it.
        timeScaleValueProcessor.Register(new OrderedValueProcessor<float>.ValueCandidate(token, 100, 0));
    }

    /// <summary>
    /// 继续游戏逻辑
    /// </summary>
    public void Continue(object token)
    {
        timeScaleValueProcessor.Unregister(token);
    }

    public void RegisterTimeScaleCandidate(OrderedValueProcessor<float>.ICandidate candidate)
    {
        timeScaleValueProcessor.Register(candidate);
    }

    public void UnregisterTimeScaleCandidate(object token)
    {
        timeScaleValueProcessor.Unregister(token);
    }

    /// <summary>
    /// Only raises the event; the time scale is left unchanged.
    /// </summary>
    public void PauseMenuShow()
    {
        OnPauseMenuShow?.Invoke();
    }
     
    public void PauseMenuHide() 
    {
        OnPauseMenuHide?.Invoke();
    }
}
