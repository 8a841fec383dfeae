using System;
using System.Collections.Generic;
using I2.Loc;
using PELTARO.Game;
using UnityEngine;
using Xunit;
using Zenject;

public class ConstantsInCodeTests
{
    private readonly ConstantsInCodeMgr constMgr;

    public ConstantsInCodeTests()
    {
        PlayerLoop.Reset();
        var c = new DiContainer();
        c.Bind<IResourcesManager>().FromFactory<ResourcesFactory>();
        c.Bind(new List<Type> { typeof(GameConfigMgr), typeof(ConstantsInCodeMgr) }).AsSingle().NonLazy();
        c.Resolve<GameConfigMgr>().Init();
        constMgr = c.Resolve<ConstantsInCodeMgr>();
        constMgr.Init();
    }

    [Fact]
    public void ConstantsResolvePerLanguage()
    {
        Assert.Equal("Chinese (Simplified)", LocalizationManager.CurrentLanguage);
        Assert.Equal("是", constMgr.Get("UI_Yes"));

        LocalizationManager.CurrentLanguage = "English (United States)";
        Assert.Equal("Yes", constMgr.Get("UI_Yes"));
        Assert.Equal("Reverting in 5 s", string.Format(constMgr.Get("UI_OptionMenu_ResolutionFormat"), 5));

        Assert.Equal("否", "CONST/CONST_UI_NO".GetChineseOrTranslation("否", "zh-CN"));
        LocalizationManager.CurrentLanguage = "Chinese (Simplified)";
        Assert.Equal("No", LocalizedStringUtils.GetChineseOrTranslation("CONST/CONST_UI_NO", "否", "en-US"));
    }

    [Fact]
    public void UnknownIdGivesTheIdAndASecondInitIsRefused()
    {
        Assert.Equal("UI_Nothing", constMgr.Get("UI_Nothing"));
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("does not contains id: UI_Nothing"));

        constMgr.Init();
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("Has already initialized"));
        Assert.Equal("是", constMgr.Get("UI_Yes"));
    }
}
