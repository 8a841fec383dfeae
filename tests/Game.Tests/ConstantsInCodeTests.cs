/*
 * Checks the in-code constant table against the localization language. Get looks an id up for the
 * current language. An unknown id comes back as itself, with an error logged. A second Init is
 * refused, and the loaded table keeps answering.
 */
using I2.Loc;
using UnityEngine;
using Xunit;

public class ConstantsInCodeTests : GameTest
{
    private readonly ConstantsInCodeMgr constMgr;

    public ConstantsInCodeTests()
    {
        constMgr = Boot().Resolve<ConstantsInCodeMgr>();
    }

    [Fact]
    public void ConstantsResolvePerLanguage()
    {
        Assert.Equal("Chinese (Simplified)", LocalizationManager.CurrentLanguage);
        Assert.Equal("是", constMgr.Get("UI_Yes"));

        LocalizationManager.CurrentLanguage = "English (United States)";
        Assert.Equal("Yes", constMgr.Get("UI_Yes"));
        Assert.Equal("Reverting in 5 s", string.Format(constMgr.Get("UI_OptionMenu_ResolutionFormat"), 5));

        // With English current, the zh-CN code still gives the Chinese fallback. Below, with
        // Chinese current, en-US gives the English, so the code argument, not the current
        // language, picks the text.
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
