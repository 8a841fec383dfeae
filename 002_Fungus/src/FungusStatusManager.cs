public class FungusStatusManager : Manager
{
}
