/*
 * Holds the session's flags and unlock lists and passes end-of-run events on to the GUI.
 * ShowContinue and GameOver both go through here, so once gameEnded is set, later continue offers
 * are dropped.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : SingletonBehaviour<GameManager>
{
    [System.Serializable]
    public class Settings
    {
        public bool muteFX;
    }

    public enum GameModes { normal, baby, fun, kids };

    public Settings settings = new Settings();
    public GameModes selectedMode = GameModes.normal;

    public bool gameEnded;
    public bool inGame;
    public bool removeAds;
    public bool crashProtectionBought;
    public int hitCollider;

    public List<GameModes> unlockedModes = new List<GameModes>();
    public List<int> unlockedLevels = new List<int>();
    public bool allLevelsUnlocked;

    void Start()
    {
        // inGame is true only when a VehicleManager exists among the active objects at Start, as
        // in a level with a player.
        inGame = SingletonBehaviour<VehicleManager>.instance != null;
    }

    public void UnlockMode(GameModes mode)
    {
        // The Contains check keeps the list free of duplicates, so unlocking the same mode twice
        // adds nothing.
        if (!unlockedModes.Contains(mode))
            unlockedModes.Add(mode);
    }

    public bool IsModeUnlocked(GameModes mode)
    {
        // normal counts as unlocked whether or not it is in the list.
        return mode == GameModes.normal || unlockedModes.Contains(mode);
    }

    public void UnlockLevel(int level)
    {
        if (!unlockedLevels.Contains(level))
            unlockedLevels.Add(level);
    }

    public void UnlockAllLevels()
    {
        allLevelsUnlocked = true;
    }

    public void ShowContinue(bool fuelRunOut)
    {
        if (gameEnded)
            return;

        // With crash protection bought, the player is offered a continue; without it, the panel to
        // buy protection appears instead.
        if (crashProtectionBought)
            SingletonBehaviour<GUIController>.instance.ShowContinue();
        else
            SingletonBehaviour<GUIController>.instance.ShowBuyProtections();
    }

    public void GameOver(bool win)
    {
        // gameEnded is set before the panel is shown, so later ShowContinue calls and
        // ParkingArea's Update see the game as over.
        gameEnded = true;
        inGame = false;
        SingletonBehaviour<GUIController>.instance.GameOver(win);
    }
}
