/// <summary> 标题界面，只用一套界面动画 </summary>
public class TitleMenu : SimpleMenuController
{
}
