using UnityEngine;

/// <summary>
/// 游戏顶层状态枚举，游戏启动进行完基础设置后，进入到下列状态
/// </summary>
public enum GameStateEnum
{
    /// <summary>启动转场、LOGO动画、Steam功能启动</summary>
    System,
    /// <summary>主菜单标题临时占位，不是游戏主菜单界面</summary>
    Title,
    /// <summary>游戏状态，进入游戏逻辑</summary>
    Game
}
