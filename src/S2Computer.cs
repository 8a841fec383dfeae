/*
 * Links a card window and an ad window: a failed card game opens the ad, closing the ad readies a
 * new card game, and the card exit button notifies listeners before hiding the card window.
 */
using System;
using UnityEngine;

public class S2Computer:MonoBehaviour
{
    public S2ComputerCardWindow cardWindow;
    public S2AdWindow adWindow;

    public Action onCardWindowExitBtnClicked;

    void Start()
    {
        cardWindow.onCardGameFailed = OpenAdWindow;
        cardWindow.onExitBtnClicked = OnCardExitBtnClicked;
        adWindow.onAdClosed = StartNewCardGame;
    }

    public void StartFirstSwapCard()
    {
        cardWindow.StartFirstAnim();
    }

    private void OpenAdWindow()
    {
        adWindow.gameObject.SetActive(true);
    }

    private void StartNewCardGame()
    {
        cardWindow.ReadyForStartNewCardGame();
    }

    private void OnCardExitBtnClicked()
    {
        // Listeners run while the card window is still active.
        onCardWindowExitBtnClicked?.Invoke();
        cardWindow.gameObject.SetActive(false);
    }
}
