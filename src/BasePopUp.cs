using UnityEngine;

public class BasePopUp : MonoBehaviour
{
    /// <summary>
    /// The popup's art is missing: it is a blank object of that name under parent.
    /// </summary>
    public static T Show<T>(string name, Transform parent) where T : BasePopUp, new()
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent);
        return g.AddComponent<T>();
    }

    public void Close()
    {
        OnClose();
    }

    protected virtual void OnClose()
    {
        DestroyObject(gameObject);
    }
}
