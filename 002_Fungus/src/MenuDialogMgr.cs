public class MenuDialogMgr : Manager
{
}
