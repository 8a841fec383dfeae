using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stage one's sheet music: the melody line shows once its first note is played, each played note
/// lights up, and a wrong animal shows a preview of its own note.
/// </summary>
public class S1MusicScrollerMenu : BaseMenuController
{
    public GameObject lineGO;
    /// <summary>
    /// One per note of the melody, in order.
    /// </summary>
    public List<GameObject> noteGOList;
    /// <summary>
    /// One per animal, in StageOneAnimalEnum order.
    /// </summary>
    public List<GameObject> previewGOList;

    protected override void OnStartShow()
    {
        base.OnStartShow();
        lineGO.SetActive(false);
        RefreshSheetMusic(0);
        previewGOList.ForEach(go => go.SetActive(false));
    }

    public void ShowLine(StageOneAnimalEnum animal)
    {
        previewGOList.ForEach(go => go.SetActive(false));
        lineGO.SetActive(true);
    }

    public void ShowPreview(StageOneAnimalEnum animal)
    {
        for (int i = 0; i < previewGOList.Count; i++)
        {
            previewGOList[i].SetActive(i == (int)animal);
        }
    }

    public void RefreshSheetMusic(int playedCount)
    {
        for (int i = 0; i < noteGOList.Count; i++)
        {
            noteGOList[i].SetActive(i < playedCount);
        }
    }
}
