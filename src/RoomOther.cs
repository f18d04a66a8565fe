/*
 * Shows another player's saved room layout. It takes its state from a list of stored rooms rather
 * than its own start-up, and each furniture change is placed and animated immediately.
 */
using System.Collections.Generic;

public class RoomOther : Room {
    /// <summary>
    /// Left empty, so Room's own Awake body does not run.
    /// </summary>
    protected override void Awake () {
    }

    public Furniture SetDefault(List<RoomStored> rooms)
    {
        // When rooms is null, stored keeps its previous value. A list with no entry for this
        // room's name gives null, which falls through to the defaults below.
        if(rooms != null)
            stored = rooms.Find( x => x.nameRoom == name);

        if(stored == null)
        {
            stored = new RoomStored();
            stored.nameRoom = name;
            stored.nameWall = initWall;
            stored.nameFloor = initFloor;
            stored.nameObjectLeft = initObjectLeft;
            stored.nameObjectRight = initObjectright;
        }
        return SetDefault();
    }

    protected override void SetObjectLeft(Furniture furni)
    {
        prevStored.nameObjectLeft = furni.nameID;

        objectLeft.transform.localPosition = furni.localPosition;
        objectLeft.sprite = furni.realSprite;

        StartCoroutine(AnimCurve(objectLeft.transform, 2) );
    }

    protected override void SetObjectRight(Furniture furni)
    {
        prevStored.nameObjectRight = furni.nameID;

        objectRight.transform.localPosition = furni.localPosition;
        objectRight.sprite = furni.realSprite;

        StartCoroutine(AnimCurve(objectRight.transform, 2) );
    }
}
