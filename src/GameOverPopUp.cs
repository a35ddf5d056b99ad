/*
 * Game-over dialog: New Game sets a flag and closes, and only a close with that flag set restarts
 * the grid. The other buttons open an external store page or the rate prompt.
 */
using UnityEngine;

public class GameOverPopUp : BasePopUp {
    bool isNewGame;
    public void NewGame()
    {
        AudioManager.Instance.PlaySoundEffect("UIClick");
        isNewGame = true;
        Close();
    }

    /// <summary>
    /// Any other way of closing just dismisses the dialog and leaves the finished board as it is.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        if(isNewGame== true)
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
