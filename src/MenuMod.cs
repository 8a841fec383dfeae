using UnityEngine;
using PELTARO.Game.Menu;
using System;

/// <summary> 菜单模组，用于模块化菜单表现 </summary>
public abstract class MenuMod : MonoBehaviour
{
    /// <summary>
    /// Set by ModularMenuController on every Init; null until then.
    /// </summary>
    public IMenuController MenuCtrler { protected get; set; }

    /// <summary> 界面初始化 </summary>
    /// <remarks> 相对于Unity生命周期的Awake，但是会调用多次。Awake常用于依赖获取 </remarks>
    public virtual void OnInit(IStringObjectDict _param) { }
    /// <summary> 界面销毁时删除动态生成的游戏物体 </summary>
    public virtual void PoolGeneratedObjects() { }

    #region 展示/隐藏

    /// <summary> 开始展示前 </summary>
    public virtual void OnStartShow() { }
    /// <summary> 界面打开过渡动画，完成后调用_onShowTransitionFinished利于Menu隐藏 </summary>
    public virtual void ShowTransition(Action _onShowTransitionFinished)
    {
        _onShowTransitionFinished?.Invoke();
    }
    /// <summary> 展示完成后 </summary>
    public virtual void OnShowFinished() { }

    /// <summary> 开始隐藏前 </summary>
    public virtual void OnStartHide() { }
    /// <summary> 界面关闭过渡动画，完成后调用_onHideTransitionFinished利于Menu显示 </summary>
    public virtual void HideTransition(Action _onHideTransitionFinished)
    {
        _onHideTransitionFinished?.Invoke();
    }
    /// <summary> 隐藏结束后 </summary>
    public virtual void OnHideFinished() { }
    #endregion

    #region 层级切换

    /// <summary> 界面处于最上层后执行 </summary>
    public virtual void OnGainTop() { }
    /// <summary> 界面不处于最上层后执行 </summary>
    public virtual void OnLostTop() { }
    #endregion

    #region msg
    /// <summary> 界面被展示时处理额外信息 </summary>
    public virtual void OnHandleMsg(IStringObjectDict _param) { }
    #endregion
}
