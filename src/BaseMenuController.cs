/*
 * Base for menu screens: it stores the init parameters, runs the show and hide sequences around
 * overridable hooks, and keeps this menu's CursorState registered with cursorMgr while the menu is
 * shown. Show activates the object, registers the cursor state, then runs OnStartShow,
 * ShowTransition and OnShowFinished. Hide runs OnStartHide and HideTransition, then removes the
 * cursor state, runs OnHideFinished and PoolGeneratedObjects, and deactivates the object.
 * Subclasses override the transitions to delay the completion callbacks.
 */
using UnityEngine;
using System;
using PELTARO.Game.Menu;
using Zenject;



/// <summary> 界面控制器。控制界面的 初始化/事件响应 等 </summary>
public abstract class BaseMenuController : MonoBehaviour, IMenuController
{
    public string Name => gameObject.name;

    /// <summary>
    /// Kept from Init so that ResetMenu and RetrieveParameter see the same dictionary; it is null
    /// until Init runs.
    /// </summary>
    IStringObjectDict param;

    [Inject]
    CursorMgr cursorMgr;

    public void Init(IStringObjectDict _param)
    {
        param = _param;
        OnInit(_param);
    }
    /// <summary> 界面退出 </summary>
    public void Terminate()
    {
        PoolGeneratedObjects();
    }

    /// <summary> 重置界面<br></br>界面显示位置异常时调用 </summary>
    public void ResetMenu()
    {
        // Reruns OnInit with the parameters from the last Init, so subclasses must tolerate OnInit
        // running more than once.
        OnInit(param);
    }

    /// <summary> 界面初始化 </summary>
    protected virtual void OnInit(IStringObjectDict _param) { }
    /// <summary> 界面退出时需要销毁的物体缓存，如动态生成的UI等 </summary>
    protected virtual void PoolGeneratedObjects() { }
    /// <summary> 开始展示前 </summary>
    protected virtual void OnStartShow() { }
    /// <summary> 展示完成后 </summary>
    protected virtual void OnShowFinished() { }

    #region 展示/隐藏

    public void Show(Action _onShowFinished)
    {
        gameObject.SetActive(true);
        cursorMgr.AddState(this, CursorState, 5);
        OnStartShow();
        // The outer callback fires only after the subclass transition calls back; a transition
        // that never calls back leaves OnShowFinished unrun.
        ShowTransition(() =>
        {
            OnShowFinished();
            _onShowFinished?.Invoke();
        });
    }
    /// <summary> 隐藏结束后 </summary>
    protected virtual void OnHideFinished() { }
    /// <summary> 开始隐藏前 </summary>
    protected virtual void OnStartHide() { }
    public void Hide(Action onHideFinished)
    {
        OnStartHide();
        HideTransition(() =>
        {
            // Cleanup runs inside the transition callback, so the object stays active and the
            // cursor state stays registered for the whole hide animation.
            cursorMgr.RemoveState(this);
            OnHideFinished();
            PoolGeneratedObjects();
            gameObject.SetActive(false);
            onHideFinished?.Invoke();
        });
    }
    /// <summary>
    /// Skips the transition but runs the same hook order as Hide, the cursor state removed too.
    /// </summary>
    public void DismissImmediately(Action onDismissFinished)
    {
        OnStartHide();
        cursorMgr.RemoveState(this);
        OnHideFinished();
        PoolGeneratedObjects();
        gameObject.SetActive(false);

        onDismissFinished?.Invoke();
    }

    /// <summary> 界面打开过渡动画，完成后调用_onShowTransitionFinished利于Menu隐藏 </summary>
    protected virtual void ShowTransition(Action _onShowTransitionFinished)
    {
        _onShowTransitionFinished?.Invoke();
    }
    /// <summary> 界面关闭过渡动画，完成后调用_onHideTransitionFinished利于Menu显示 </summary>
    protected virtual void HideTransition(Action _onHideTransitionFinished)
    {
        _onHideTransitionFinished?.Invoke();
    }
    #endregion

    protected virtual CursorState CursorState => CursorState.Normal;

    #region 层级切换

    /// <summary> 界面处于最上层后执行 </summary>
    protected virtual void OnGainTop() { }
    /// <summary> 界面不处于最上层后执行 </summary>
    protected virtual void OnLostTop() { }

    public void GainTop()
    {
        OnGainTop();
    }

    public void LostTop()
    {
        OnLostTop();
    }
    #endregion

    #region msg
    /// <summary>处理额外信息</summary>
    protected virtual void OnHandleMsg(IStringObjectDict _param) { }
    public void HandleMsg(IStringObjectDict _param)
    {
        OnHandleMsg(_param);
    }
    #endregion

    /// <summary>获取额外信息指定的参数</summary>
    protected T RetrieveParameter<T>(string id, T _default = default)
    {
        // Returns _default when Init has not run or was given null.
        if (param == null)
            return _default;
        else
            return param.Get(id, _default);
    }
}
