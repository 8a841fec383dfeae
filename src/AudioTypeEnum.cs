/// <summary>
/// Distinguishes the two audio kinds whose configs are kept in separate lookups.
/// </summary>
public enum AudioTypeEnum
{
    BGM,
    SFX,
}
