public enum StageStateEnum
{
    /// <summary>
    /// Negative values mark states before the prologue, so Prologue is 0 and the chapters count up
    /// from it.
    /// </summary>
    ThreeDays = -2,
    NewGame = -1,
    Prologue,               // 序章
    StageOne,               // 第一夜
    StageTwo,               // 第二夜
    StageThree,             // 第三夜
    StageFour,              // 第四夜
    StageFive,              // 第五夜
    StageSix,               // 第六夜
    /// <summary>
    /// StageOffBed sits between StageSix and StageSeven, so StageSeven is 8, not 7.
    /// </summary>
    StageOffBed,            // 梦境下床
    StageSeven,             // 第七夜
    StageEight,             // 第八夜

    GameFinished,           // 游戏结束
    /// <summary>
    /// GameFinished is 11 implicitly, and StageFinale is pinned to 12 so both keep their numbers.
    /// </summary>
    StageFinale = 12,       // 暗调走马灯
}
