/*
 * Shop item data: its type says where it goes (consumable, floor, wall, left or right object),
 * with a quality, a currency, a value and two sprites.
 */
using UnityEngine;

/// <summary>
/// An item of the shop.
/// </summary>
public class BaseObjects : ScriptableObject
{
    public enum TypeObject
    {
        Consumable,
        Floor,
        Wall,
        ObjectLeft,
        ObjectRight
    }

    public enum Quality
    {
        Q1,
        Q2,
        Q3
    }

    public string nameID;
    public TypeObject typeObject;
    public Quality quality;
    public TypeCoin typeCoin;
    public int value;
    public Sprite spriteButtonShop;
    public Sprite realSprite;
}
