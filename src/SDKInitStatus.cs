/// <summary>
/// Three initialization states; Initiating is 0, so it is the enum's default value.
/// </summary>
public enum SDKInitStatus
{
    Initiating, Failed, Success
}
