/*
 * Shows and hides the game's panels for the game logic and its buttons; each method only switches
 * panels on or off, apart from Continue, which also resumes the player.
 */
using UnityEngine;

public class GUIController : SingletonBehaviour<GUIController>
{
    public GameObject progressBar;
    public GameObject continuePanel;
    public GameObject buyProtectionPanel;
    public GameObject unlockLevelPanel;
    public GameObject winPanel;
    public GameObject losePanel;

    public void ShowContinue()
    {
        continuePanel.SetActive(true);
    }

    public void ShowBuyProtections()
    {
        buyProtectionPanel.SetActive(true);
    }

    public void CloseBuyProtections()
    {
        buyProtectionPanel.SetActive(false);
    }

    public void CloseUnlockLevel()
    {
        unlockLevelPanel.SetActive(false);
    }

    /// <summary>
    /// Exactly one of the two panels is switched on; the other keeps its state.
    /// </summary>
    public void GameOver(bool win)
    {
        (win ? winPanel : losePanel).SetActive(true);
    }

    // The continue button.
    public void Continue()
    {
        continuePanel.SetActive(false);
        SingletonBehaviour<VehicleManager>.instance.player.ResumeFromContinue();
    }
}
