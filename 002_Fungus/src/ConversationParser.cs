public class ConversationParser
{
}
