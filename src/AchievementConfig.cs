using System;
using System.Collections.Generic;

/// <summary>
/// The "Achievement" config: one item per achievement (maxValue 0 or less for a one-shot, else
/// the progress that completes it) and the platinum trophy that follows all the others.
/// </summary>
[Serializable]
public class AchievementConfig
{
    [Serializable]
    public class Item
    {
        public string id;
        public int maxValue;
    }

    public List<Item> itemList = new List<Item>();
    public string platinumTrophyId;
}
