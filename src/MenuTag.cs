using UnityEngine;

public static class MenuTag
{
    /// <summary>
    /// 菜单类型名称
    /// </summary>
    public const string MenuDialog = "MenuDialog";

    /// <summary>
    /// 菜单类型名称
    /// </summary>
    public const string SayDialog = "SayDialog";
}
