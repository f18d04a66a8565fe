/*
 * A sprite-based button for 2D scenes: Unity's mouse callbacks on its collider swap in a pressed
 * sprite, shift linked transforms by an offset, and raise onClickDown or onClickUp with the
 * pointer's world position. On release the offset is reversed and the saved unpressed sprite is
 * restored. Awake caches the renderer and collider, so it must run before SetSprite or either
 * click handler.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
[RequireComponent(typeof(BoxCollider2D))]
[RequireComponent(typeof(SpriteRenderer))]
public class ActionUI : MonoBehaviour
{
    public delegate void OnClick(Vector3 position, ActionUI obj);
    public event OnClick onClickDown;
    public event OnClick onClickUp;
    public bool destroyOnTap;
    public Sprite pressOn;
    public Vector2 distanceToMove;
    public Transform[] objectToMove;
    public int orderIn_Z = 1;

    protected Sprite pressOff;
    protected BoxCollider2D coll;
    protected SpriteRenderer sr;

    public BoxCollider2D getCollider { get { return coll; } }
    public SpriteRenderer GetSpriteRenderer { get { return sr; } }

    #region Life Cycle

    protected virtual void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
        coll = GetComponent<BoxCollider2D>();

        // Forces the local z to orderIn_Z and keeps x and y; with the default of 1 the object sits
        // at z = 1 relative to its parent.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, orderIn_Z);
      
        // The unpressed sprite is remembered only when a pressed sprite exists; otherwise pressOff
        // stays null and OnMouseUp leaves the sprite alone.
        if (pressOn != null) pressOff = sr.sprite;
    }

    protected virtual void Start() { }

    #endregion

    public void SetSprite(Sprite sprite, Sprite pressOn = null)
    {
        sr.sprite = sprite;
        if (pressOn != null) this.pressOn = pressOn;
        // Whatever sprite was just assigned becomes the image restored on release.
        if (this.pressOn != null) pressOff = sr.sprite;
    }

    public void ClearSubscriptions()
    {
        onClickUp = null;
        onClickDown = null;
    }

    protected virtual void OnMouseDown()
    {
        Debug.Log("Click Down in " + gameObject.name);
        var v = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (sr != null && pressOn != null) sr.sprite = pressOn;
        if (objectToMove!=null)
        foreach (var item in objectToMove)
        {
            // Each transform moves by distanceToMove here, and OnMouseUp moves it back by the
            // negated offset.
            item.Translate(distanceToMove);
        }
        if (onClickDown != null) onClickDown(v, this);
        // The object is removed right after the onClickDown subscribers run, so no OnMouseUp or
        // onClickUp follows for it.
        if(destroyOnTap) DestroyImmediate(gameObject);
    }

    protected virtual void OnMouseUp()
    {
        Debug.Log("Click Up in " + gameObject.name);
        var v = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (sr != null && pressOff != null) sr.sprite = pressOff;
        if (objectToMove != null)
        foreach (var item in objectToMove)
        {
            item.Translate(distanceToMove * -1);
        }
        if (onClickUp != null) onClickUp(v, this);
    }
}
