/*
 * Pause dialog with the same behaviour as the game-over one: a close restarts the grid only after
 * New Game was pressed. The remaining buttons open a store page or the rate prompt and change
 * nothing in the current game.
 */
using UnityEngine;

public class GamePausePopUp : BasePopUp {
    bool isNewGame;
    public void NewGame()
    {
        AudioManager.Instance.PlaySoundEffect("UIClick");
        isNewGame = true;
        Close();
    }

    /// <summary>
    /// Closing without New Game resumes the current board unchanged.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        if (isNewGame == true)
        {
            PlayPageManager.Instance.gridManager.NewGame();
        }
    }

    public void MoreGame()
    {
        AudioManager.Instance.PlaySoundEffect("UIClick");
        Application.OpenURL("https://play.google.com/store/apps/developer?id=pelretec");
    }

    public void RateUs()
    {
        AudioManager.Instance.PlaySoundEffect("UIClick");
        PluginManager.Instance.internalSDk.rateUs();
    }
}
