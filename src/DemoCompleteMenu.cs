using UnityEngine;

/// <summary>
/// The menu at the end of the demo; it offers the player survey.
/// </summary>
public class DemoCompleteMenu : SimpleMenuController
{
    public const string QUESTIONARE_URL = "https://example.com/survey";

    public static void OpenQuestionare()
    {
        Application.OpenURL(QUESTIONARE_URL);
    }

    public void UIEvt_Questionare()
    {
        OpenQuestionare();
    }
}
