/*
 * An item asset from the Item/Food menu, with feed and pet points.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Item/Food", fileName = "Food")]
public class Food : BaseObjects
{
    public float feedPoint;
    public float petPoint;
}
