using UnityEngine;

public abstract class GamePageManager : MonoBehaviour
{
    /// <summary>
    /// This program has no loading screen of its own, so the page starts at once.
    /// </summary>
    void Start()
    {
        Init();
        OnLoadingRemoved();
    }

    protected abstract void Init();

    protected abstract void OnLoadingRemoved();
}
