/*
 * Holds five serializable name strings for a room; the copy constructor and Copy both duplicate
 * them field by field.
 */
using UnityEngine;

[System.Serializable]
public class RoomStored
{
    public string nameRoom;
    public string nameWall;
    public string nameFloor;
    public string nameObjectLeft;
    public string nameObjectRight;
    public RoomStored(){}
    public RoomStored(RoomStored copy){
        Copy(copy);
    }
    /// <summary>
    /// Overwrites all five fields from copy; a null argument throws NullReferenceException.
    /// </summary>
    public void Copy(RoomStored copy){
        nameRoom = copy.nameRoom;
        nameWall = copy.nameWall;
        nameFloor = copy.nameFloor;
        nameObjectLeft = copy.nameObjectLeft;
        nameObjectRight = copy.nameObjectRight;
    }
}
