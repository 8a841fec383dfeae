/*
 * Joins one config row with its save record: ID and TargetProgress read the config, while Progress
 * reads and writes the save record.
 */
using System;

/// <summary>
/// 成就，对应配置表的某一行，点击查看AchievementConfig了解表格样式
/// </summary>
public class Achievement
{
    public Achievement(AchievementConfig.Item config, AchievementData.Item data)
    {
        this.config = config;
        this.data = data;
    }

    public string ID { get => config.id; }

    public int Progress { get => data.progress; set => data.progress = value; }

    public int TargetProgress { get => config.maxValue; }

    public bool IsComplete
    {
        get
        {
            // Example: a target of 5 completes at progress 5, while a target of 0 or less
            // completes once progress is above 0.
            if (TargetProgress > 0) {
                return Progress >= TargetProgress;
            }
            else return Progress > 0;
        }
    }

    private AchievementConfig.Item config;
    private AchievementData.Item data;
}
