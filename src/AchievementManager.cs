/*
 * Keeps achievement progress in player save data and mirrors it to a platform through abstract
 * hooks. Init loads the config table and calls platformInitImpl, which in a subclass may set
 * inited. OnDataLoaded then pairs each config row with its save record in dict, re-sends completed
 * achievements the platform lacks, and checks the platinum trophy. SetAchievement,
 * CheckPlatinumTrophy, HasAchieved and ClearAchievement do nothing while inited is false, and
 * HasAchieved returns false in that case.
 */
using System;
using System.Collections.Generic;
using UniRx;
using Zenject;
using UnityEngine;
using PELTARO.Steam;
using PELTARO.Game;
using Fungus;

/// <summary>
/// 成就管理的基类。
/// 继承并实现几个WithPlatform类型的API
/// 继承并且不实现成就和存档设置API
/// 继承实例，请参见PlaceHolderAchievementManager
/// </summary>

public abstract class AchievementManager : ManagerWithPlayerSaveData<AchievementData>
{
    /// <summary>
    /// 从配置表加载成就配置
    /// </summary>
    protected AchievementConfig config = new AchievementConfig();

    /// <summary>
    /// 设置成就
    /// </summary>
    /// <param name="achievement">这里的成就是配置的成就，点击AchievementConfig.cs查看具体格式</param>
    protected abstract void setAchievementImpl(Achievement achievement);

    /// <summary>
    /// 设置成就进度
    /// </summary>
    protected abstract void setAchievementProgressImpl(Achievement achievement);

    /// <summary>
    /// 查询某个id的成就是否已解锁
    /// </summary>
    /// <returns>false表示没有解锁</returns>
    protected abstract bool hasAchievedImpl(string id);

    protected DebugLogger m_logger = new DebugLogger(true, "AchievementManager");

    /// <summary>
    /// 载入时调用的，不实现也没事
    /// </summary>
    protected abstract void platformInitImpl();

    /// <summary>
    /// 清除成就，主要是steam上游戏的全部成就图标，不影响游戏实际存档
    /// </summary>
    protected virtual void clearAchievementImpl()
    {
    }

    [Inject]
    protected GameConfigMgr gameConfigMgr;

    /// <summary>
    /// 记录所有存档和配置的成就情况
    /// </summary>
    protected Dictionary<string, Achievement> dict = new Dictionary<string, Achievement>();

    protected override string DataID => PlayerDataID.ACHIEVEMENT;

    /// <summary>
    /// 平台已经初始化成功
    /// </summary>
    protected bool inited = false;

    /// <summary>
    /// 加载成就配置并初始化平台
    /// </summary>
    public override void Init()
    {
        base.Init();
        //加载配置
        config = gameConfigMgr.GetConfig<AchievementConfig>(GameConfigName.ACHIEVEMENT);

        //platform的初始化
        platformInitImpl();

    }

    /// <summary>
    /// Config rows decide which achievements exist. Save records for ids no longer in config stay
    /// in DataRef.itemList without a dict entry, and a duplicate config id makes dict.Add throw.
    /// </summary>
    public override void OnDataLoaded()
    {
        //重建字典
        dict.Clear();
        foreach (AchievementConfig.Item configItem in config.itemList)
        {
            //记录了游戏时的存档，如果这个id是新添的，流程会新建一个记录
            AchievementData.Item saveItem = DataRef.itemList.Find(i => i.id == configItem.id);

            // The new record is added to DataRef.itemList and shared with the Achievement, so
            // later Progress writes land in the saved list.
            if (saveItem == null)
            {
                saveItem = new AchievementData.Item()
                {
                    id = configItem.id
                };
                DataRef.itemList.Add(saveItem);
            }

            //配置表和存档合并成一个类，放到字典
            dict.Add(configItem.id,new Achievement(configItem, saveItem));
        }

        //恢复存档的steam成就
        foreach (Achievement achievement in dict.Values)
        {
            // Re-sends achievements completed in the save but not unlocked on the platform, with
            // their saved progress.
            if (!HasAchieved(achievement.ID)&&achievement.IsComplete)
            {
                // Assigning the saved progress keeps the value and only pushes it to the platform;
                // each such call also reruns the platinum check.
                SetAchievement(achievement.ID, achievement.Progress);
            }
        }


        //检查白金成就
        CheckPlatinumTrophy();
    }

    /// <summary>
    /// 设置成就，对已经解锁的成就重复调用没有影响
    /// </summary>
    /// <param name="achievementEnum">成就</param>
    /// <param name="progress">进度数值，配合setOperator赋值或叠加。默认为1</param>
    public void SetAchievement(AchievementEnum achievementEnum, int progress = 1,SetOperator setOperator = SetOperator.Assign)
    {
        // The enum member name is used as the id and must match the config id.
        SetAchievement(achievementEnum.ToString(),progress,setOperator);
    }


    /// <summary>
    /// Example: Add 1 to progress 2 with target 5 gives 3, which is not complete, so
    /// setAchievementProgressImpl gets 3. The default Assign 1 with target 0 gives 1, which is
    /// complete, so setAchievementImpl runs.
    /// </summary>
    public void SetAchievement(string achievementId, int progress = 1, SetOperator setOperator = SetOperator.Assign)
    {
        //通过id获取浓缩成就，可以获取到成就的进度
        if (!inited) return;

        Achievement achievement;
        dict.TryGetValue(achievementId, out achievement);

        // An unknown id, or any id after dict is cleared, is logged and changes nothing.
        if (achievement == null)
        {
            m_logger.LogError("Can't find achievement info:" + achievementId);
            return;
        }

        switch (setOperator)
        {
            case SetOperator.Assign:
                achievement.Progress = progress;
                break;
            case SetOperator.Add:
            default:
                achievement.Progress += progress;
                break;
        }
        m_logger.Log(string.Format("Set achievement {0}: {1}", achievementId, achievement.Progress));


        if (achievement.IsComplete) {
            m_logger.Log($"Achievement "+achievementId+" Complete");
        }

        //已经达成的成就直接返回
        if (HasAchieved(achievement.ID))
        {
            // Progress was already written above, so calls on an unlocked achievement still change
            // stored progress; only the platform call and the platinum check are skipped.
            return;
        }


        //无成就进度的直接解锁
        if (achievement.TargetProgress <= 0)
        {
            setAchievementImpl(achievement);
        }
        else
        {
            // The progress is sent even below target, and the platform hook decides whether to
            // unlock.
            setAchievementProgressImpl(achievement);
        }

        //解锁白金成就
        if (!achievement.ID.Equals(config.platinumTrophyId))
        {
            // CheckPlatinumTrophy itself calls SetAchievement for the platinum id, so skipping
            // that id here stops the two from calling each other endlessly.
            CheckPlatinumTrophy();
        }
    }


    /// <summary>
    /// If dict holds no entry besides platinum, the flag stays true and platinum is set.
    /// SetAchievement logs an error instead when the platinum id is not in dict.
    /// </summary>
    protected void CheckPlatinumTrophy()
    {
        //运行此方法要求平台初始化完成
        if (!inited) return;

        //检查全部小于白金的奖杯是否都解锁
        bool unlockPlatinum = true;

        string platinumId = config.platinumTrophyId;

        //遍历成就
        foreach (Achievement achi in dict.Values)
        {
            string curId = achi.ID;

            //跳过白金
            if(curId.Equals(platinumId))continue;

            if (!HasAchieved(curId))
            {
                m_logger.Log(curId + " is not achieved");
                unlockPlatinum = false;
                break;
            }
        }

        if (unlockPlatinum)
        {
            m_logger.Log("unlock platinum trophy");
            SetAchievement(config.platinumTrophyId);
        }
    }

    /// <summary>
    /// 获取某个成就是否已解锁
    /// </summary>
    /// <param name="Id">成就的ID</param>
    /// <returns></returns>
    protected bool HasAchieved(string Id)
    {
        if (!inited) return false;
        return hasAchievedImpl(Id);
    }

    /// <summary>
    /// 清除所有成就
    /// </summary>
    protected void ClearAchievement()
    {
        if (!inited) return;
        // Until OnDataLoaded runs again, SetAchievement finds no ids and there are no save records
        // to write to.
        dict.Clear();
        DataRef.itemList.Clear();
        clearAchievementImpl();//对于steam这里本质上是清除steam上的成就图标，不能清空玩家存档
    }
}
