using System;
using System.Collections.Generic;

/// <summary>
/// Saved achievement progress, one item per achievement id.
/// </summary>
[Serializable]
public class AchievementData
{
    [Serializable]
    public class Item
    {
        public string id;
        public int progress;
    }

    public List<Item> itemList = new List<Item>();
}
