/// <summary>
/// The steps in the order of the tutorial chain: the skip checks compare them and some steps move on by +1.
/// </summary>
public enum TutorialState
{
    OpenEgg,
    Eat,
    SwipeRight,
    GameRoom,
    BathRoom,
    ClearPopo,
    SwipeLeftToBathRoom,
    OpenShop,
    ShopFurniture,
    OpenShop0,
    ShopFloor,
    OpenShop1,
    ShopObject,
    OpenShop2,
    End
}
