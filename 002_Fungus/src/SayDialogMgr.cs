public class SayDialogMgr : Manager
{
}
