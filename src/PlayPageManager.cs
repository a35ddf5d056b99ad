/*
 * Exposes the play page as a static Instance so popups can reach its grid, and starts the first
 * game once the loading screen is removed.
 */
using UnityEngine;

public class PlayPageManager : GamePageManager
{
    public static PlayPageManager Instance;

    public GridManager gridManager;

    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {

    }

    protected override void OnLoadingRemoved()
    {
        gridManager.NewGame();
    }
}
