/*
 * Writes style sheets into the data folder, opens them through CSS_Manager and applies named
 * styles with StyleManager to a small UI tree. It checks inheritance through .base, child rules
 * matched by name and by a * pattern, and that broken or unknown styles change nothing.
 */
using System.IO;
using I2.CSS;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CssStyleTests : GameTest
{
    private const string Css = @"
/* shared look */
Base { color: #FF0000; raycastTarget: false; }
Title {
    .base: Base;
    text: 'Chapter One';
    .children: {
        Icon: { color: #00FF00; sprite: Cursor/Rotate; lambType: Emoji; };
        *Label: { color: #0000FF; };
    };
}
";

    public CssStyleTests()
    {
        // The Styles folder must exist before files are written into it, and Reload runs for each
        // test so each starts from a freshly loaded manager.
        Directory.CreateDirectory(Path.Combine(Application.dataPath, "Styles"));
        CSS_Manager.Reload();
    }

    private static T Child<T>(Transform parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    [Fact]
    public void ParsedRulesStyleTheCustomStyleObjectAndItsChildren()
    {
        File.WriteAllText(Path.Combine(Application.dataPath, "Styles/ui.style"), Css);
        Assert.NotNull(CSS_Manager.singleton.OpenFile("Styles/ui.style"));

        var panel = new GameObject("Panel");
        var custom = panel.AddComponent<UI_CustomStyle>();
        custom.Styles = new[] { "Title" };
        var title = panel.AddComponent<TextMeshProUGUI>();
        var icon = Child<Image>(panel.transform, "Icon");
        var lamb = icon.gameObject.AddComponent<LambSoudEffectController>();
        var iconLabel = Child<Image>(icon.transform, "IconLabel");
        var nested = Child<Image>(panel.transform, "NestedLabel");
        nested.gameObject.AddComponent<UI_CustomStyle>();

        // The count of 3 is Panel, Icon and IconLabel. The *Label rule reaches IconLabel under
        // Icon, while NestedLabel carries its own UI_CustomStyle and stays at the default white.
        int styled = StyleManager.ApplyStyleByName(panel.transform, custom.Styles);

        Assert.Equal(3, styled);
        Assert.Equal("Chapter One", title.text);
        // Red and raycastTarget false come from Base through .base, alongside Title's own text.
        Assert.Equal(new Color(1f, 0f, 0f, 1f), title.color);
        Assert.False(title.raycastTarget);
        Assert.Equal(new Color(0f, 1f, 0f, 1f), icon.color);
        Assert.Equal("Rotate", icon.sprite.name);
        // lambType is set on the LambSoudEffectController that sits next to Icon's Image.
        Assert.Equal(LambType.Emoji, lamb.lambType);
        Assert.Equal(new Color(0f, 0f, 1f, 1f), iconLabel.color);
        Assert.Equal(new Color(1f, 1f, 1f, 1f), nested.color);
    }

    [Fact]
    public void UnknownStyleOrUnclosedElementStylesNothing()
    {
        File.WriteAllText(Path.Combine(Application.dataPath, "Styles/broken.style"), "Broken { color: #FF0000;\n");
        CSS_Manager.singleton.OpenFile("Styles/broken.style");
        // A rule missing its closing brace is logged and not kept, so applying it styles nothing,
        // the same as an unknown name.
        Assert.Contains(Debug.Messages, m => m.type == LogType.Error && m.message.Contains("Missing '}'"));

        var image = new GameObject("Img").AddComponent<Image>();
        Assert.Equal(0, StyleManager.ApplyStyleByName(image.transform, "Broken"));
        Assert.Equal(0, StyleManager.ApplyStyleByName(image.transform, "Nope"));
        Assert.Equal(new Color(1f, 1f, 1f, 1f), image.color);
    }
}
