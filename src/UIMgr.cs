/// <summary>
/// The UI root's manager; menus and HUD pieces are driven by MenuMgr and HUDMgr.
/// </summary>
public class UIMgr : Manager
{
}
