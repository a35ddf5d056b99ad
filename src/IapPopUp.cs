public class IapPopUp : BasePopUp
{
    public enum IapShopType { Full_Decora, Full_Level }
}
