using UnityEngine;

public class PluginManager : MonoBehaviour
{
    public static PluginManager Instance;

    public InternalSDK internalSDk = new InternalSDK();

    /// <summary>
    /// Only the no_ads purchase removes ads.
    /// </summary>
    public bool IsAdRemovedByIAP { get { return PlayerPrefs.GetInt(UnlockManager.no_ads, 0) == 1; } }

    void Awake()
    {
        Instance = this;
    }
}
