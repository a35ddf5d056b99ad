using UnityEngine;

public class ToolIconButton : MonoBehaviour
{
    public enum LockType { Video }

    public string id;
    public LockType lockType;
    public IapPopUp.IapShopType iapShopType;
}
