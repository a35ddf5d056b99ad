using UnityEngine;

public class InputUtil
{
    /// <summary>
    /// An open popup covers the board.
    /// </summary>
    public static bool CheckMouseOnUI()
    {
        return Object.FindObjectOfType<BasePopUp>() != null;
    }
}
