/*
 * An item asset from the Item/Furniture menu, set at a local position in a room.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Item/Furniture", fileName = "Furniture")]
public class Furniture : BaseObjects
{
    public Vector3 localPosition;
    public TypeRooms typeRoom;
}
