/*
 * Shows one room's wall, floor and two side objects, and lets furniture be previewed and then
 * saved or reverted. Awake finds the room's saved record by GameObject name, or creates one from
 * the init fields. SetDefault then paints the saved look and copies it into prevStored. Set writes
 * previews only into prevStored and the sprites; Save commits prevStored into stored, and
 * SetDefault discards it. The UI scroller is toggled only when the exact type is Room, not a
 * subclass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Room : MonoBehaviour
{
    [SerializeField]
    protected TypeRooms _room;
    public TypeRooms room
    {
        get
        {
            return _room;
        }
    }

    [SerializeField]
    protected string initWall;
    [SerializeField]
    protected SpriteRenderer wall;
    [SerializeField]
    protected string initFloor;
    [SerializeField]
    protected SpriteRenderer floor;
    [SerializeField]
    protected string initObjectLeft;
    [SerializeField]
    protected SpriteRenderer objectLeft;
    [SerializeField]
    protected string initObjectright;
    [SerializeField]
    protected SpriteRenderer objectRight;

    [SerializeField]
    protected AnimationCurve curveObject;

    /// <summary>
    /// Working copy for previews: Set changes it, Save copies it into stored, and SetDefault
    /// replaces it with a fresh copy of stored.
    /// </summary>
    protected RoomStored stored;
    protected RoomStored prevStored;

    protected bool focused;

    public RoomStored GetStored
    {
        get
        {
            return stored;
        }
    }

    public bool isFocused
    {
        get
        {
            return focused;
        }
    }

    protected virtual void Awake()
    {
        // The saved room is matched by this GameObject's name, so two rooms with the same name
        // share one record.
        stored = SingletonScriptableObject<BlackBoard>.Instance.saveData.rooms.Find(x => x.nameRoom == this.name);
        if (stored == null)
        {
            stored = new RoomStored();
            stored.nameRoom = this.name;

            stored.nameWall = initWall;
            if (!string.IsNullOrEmpty(initWall))
            {
                SingletonScriptableObject<BlackBoard>.Instance.saveData.furnitureUnLocked.Add(initWall);
            }
            stored.nameFloor = initFloor;
            if (!string.IsNullOrEmpty(initFloor))
            {
                SingletonScriptableObject<BlackBoard>.Instance.saveData.furnitureUnLocked.Add(initFloor);
            }
            stored.nameObjectLeft = initObjectLeft;
            if (!string.IsNullOrEmpty(initObjectLeft))
            {
                SingletonScriptableObject<BlackBoard>.Instance.saveData.furnitureUnLocked.Add(initObjectLeft);
            }
            stored.nameObjectRight = initObjectright;
            if (!string.IsNullOrEmpty(initObjectright))
            {
                SingletonScriptableObject<BlackBoard>.Instance.saveData.furnitureUnLocked.Add(initObjectright);
            }

            SingletonScriptableObject<BlackBoard>.Instance.saveData.rooms.Add(stored);
        }
        // SetDefault reads stored, so stored must be loaded or created before this call. It also
        // makes prevStored a separate copy, so previews do not touch the saved room until Save.
        SetDefault();
    }

    public void Set(Furniture furni)
    {
        focused = true;
        furniAux = furni;
        // A type outside the four listed only sets focus and furniAux.
        switch (furni.typeObject)
        {
            case BaseObjects.TypeObject.Floor:
                SetFloor(furni);
                break;
            case BaseObjects.TypeObject.Wall:
                SetWall(furni);
                break;
            case BaseObjects.TypeObject.ObjectLeft:
                SetObjectLeft(furni);
                break;
            case BaseObjects.TypeObject.ObjectRight:
                SetObjectRight(furni);
                
                break;
        }
    }

    protected virtual void SetWall(Furniture furni)
    {
        prevStored.nameWall = furni.nameID;
        wall.sprite = furni.realSprite;
    }

    protected virtual void SetFloor(Furniture furni)
    {
        prevStored.nameFloor = furni.nameID;
        floor.sprite = furni.realSprite;
    }

    protected virtual void SetObjectLeft(Furniture furni)
    {
        prevStored.nameObjectLeft = furni.nameID;
        
        // The object jumps to the furniture's own local position before animating, so AnimCurve
        // starts from that spot.
        this.objectLeft.transform.localPosition = furni.localPosition;
        objectLeft.sprite = furni.realSprite;
        if (GetType() == typeof(Room))
        {

            GameManager.Instance.uiController.ActiveScroller(false);
        }
        StartCoroutine(AnimCurve(objectLeft.transform,2.0f));
    }

    protected virtual void SetObjectRight(Furniture furni)
    {
        prevStored.nameObjectRight = furni.nameID;
        this.objectRight.transform.localPosition = furni.localPosition;
        objectRight.sprite = furni.realSprite;
        if (GetType() == typeof(Room))
        {

            GameManager.Instance.uiController.ActiveScroller(false);
        }
        StartCoroutine(AnimCurve(objectRight.transform,2.0f));
    }

    /// <summary>
    /// Bounces obj up and back: y moves by 130 times the curve value at t, and t grows by
    /// deltaTime*speed. With speed 2 this runs about half a second, and a curve value of 0.5 lifts
    /// the object 65 units. The start position is restored at the end.
    /// </summary>
    protected IEnumerator AnimCurve(Transform obj,float speed)
    {
        float t = 0.0f;
        var currentPos = obj.transform.localPosition;
        // deltaPos is always (0, 130, 0); only its y is used.
        Vector3 deltaPos = (currentPos + Vector3.up*130) - currentPos;
        while (t < 1.0f)
        {
            var pos = currentPos;
            pos.y = currentPos.y + (deltaPos.y * curveObject.Evaluate(t));
            obj.transform.localPosition = pos;
            t += Time.deltaTime * speed;
            yield return null;
        }
        obj.transform.localPosition = currentPos;
    }

    /// <summary>
    /// Last furniture passed to Set; Save reads its nameID, so Save needs a prior Set.
    /// </summary>
    Furniture furniAux;
    /// <summary>
    /// Reverts visuals and the preview to the saved state and returns the last previewed furniture,
    /// null if Set was never called.
    /// </summary>
    public virtual Furniture SetDefault()
    {
        // Each name in stored is looked up in ManagerShop and its sprite read, so every slot needs
        // a name that resolves to furniture data.
        wall.sprite = Singleton<ManagerShop>.Instance.GetFurnitureData(stored.nameWall).realSprite;
        floor.sprite = Singleton<ManagerShop>.Instance.GetFurnitureData(stored.nameFloor).realSprite;
        var dataFuniLeft = Singleton<ManagerShop>.Instance.GetFurnitureData(stored.nameObjectLeft);
        this.objectLeft.transform.localPosition = dataFuniLeft.localPosition;
        objectLeft.sprite = dataFuniLeft.realSprite;
        var dataFuniRight = Singleton<ManagerShop>.Instance.GetFurnitureData(stored.nameObjectRight);
        this.objectRight.transform.localPosition = dataFuniRight.localPosition;
        objectRight.sprite = dataFuniRight.realSprite;
        prevStored = new RoomStored(stored);
        focused = false;
        if (GetType() == typeof(Room))
        {

            GameManager.Instance.uiController.ActiveScroller(true);
        }
        return furniAux;
    }

    public void Save()
    {
        // stored is updated rather than replaced, so the object already in saveData.rooms is the
        // one that changes.
        stored.Copy(prevStored);
        // The Contains check keeps the unlocked list from getting a second entry for this piece.
        if (!SingletonScriptableObject<BlackBoard>.Instance.saveData.furnitureUnLocked.Contains(furniAux.nameID))
        {
            SingletonScriptableObject<BlackBoard>.Instance.saveData.furnitureUnLocked.Add(furniAux.nameID);
        }
        focused = false;
        if (GetType() == typeof(Room))
        {

            GameManager.Instance.uiController.ActiveScroller(true);
        }

        // When FireBaseManager holds a user, its rooms are set to the save list and the user is
        // assigned back.
        User user = Singleton<FireBaseManager>.Instance.user;
        if (user != null)
        {
            user.rooms = SingletonScriptableObject<BlackBoard>.Instance.saveData.rooms;
            Singleton<FireBaseManager>.Instance.user = user;
            Debug.Log(user.idKey);
        }
    }
}
