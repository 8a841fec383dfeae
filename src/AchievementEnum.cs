/// <summary>
/// Achievements the game sets; each name is its id in the "Achievement" config.
/// </summary>
public enum AchievementEnum
{
    Challenge_S2Like,
    Challenge_S4Laugh,
    Challenge_S5MinSteps,
    Challenge_S8Painting,
}
