/// <summary>
/// A manager that adds no members of its own to Manager.
/// </summary>
public class MenuDialogMgr : Manager
{
}
