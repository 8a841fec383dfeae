/// <summary>
/// 上层状态机
/// </summary>
public enum GameStatusEnum
{
    /// <summary> 主界面 </summary>
    Title,

    /// <summary> 游戏玩法状态 </summary>
    Game,
}
