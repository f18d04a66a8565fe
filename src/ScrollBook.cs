/*
 * Pins a collider-sized panel to the top-left of the main camera view at start, then drags it
 * along one axis as touches move. Start lines up the left edge (horizontal) or top edge
 * (vertical). Update turns each moving touch's screen delta into a world delta and hands one
 * component to MoveHorizontal or MoveVertical. Those add it to the local position, then clamp so
 * the panel's edges cannot pull inside the screen edges.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class ScrollBook : MonoBehaviour
{
    /// <summary>
    /// Set in the Inspector; picks both the start alignment and which drag component is applied.
    /// </summary>
    private enum TypeScroll
    {
        Horizontal,
        Vertical
    }

    [SerializeField]
    private TypeScroll typeScroll;
    private BoxCollider2D boxCollider;
    private void Awake()
    {
        boxCollider = GetComponent<BoxCollider2D>();
    }

    void Start()
    {
        // Viewport (0,1) is the top-left corner, so its world x is the screen's left edge and its
        // y the top edge.
        Vector2 topConner = new Vector2(0, 1);
        Vector2 leftSide = Camera.main.ViewportToWorldPoint(topConner);

        Vector3 pos = transform.localPosition;
        switch (typeScroll)
        {
            case TypeScroll.Horizontal:
                // Centre sits half a width right of the left edge; e.g. left edge -5 and width 12
                // give 1, then the offset is removed so the collider, not the transform, lines up.
                float leftSidePos = leftSide.x + boxCollider.size.x/2;
                pos.x = leftSidePos - boxCollider.offset.x;
                transform.localPosition = pos;
                break;
            case TypeScroll.Vertical:
                float topCornerPos = (leftSide.y - boxCollider.size.y/2);
                pos.y = topCornerPos - boxCollider.offset.y;
                transform.localPosition = pos;
                break;
        }
    }
    void MoveHorizontal(float xPos)
    {
        Vector2 topConner = new Vector2(0, 1);
        Vector2 rightConner = new Vector2(1, 0);
        Vector2 leftSide = Camera.main.ViewportToWorldPoint(topConner);
        // Shifting the bounds by the offset lets the comparisons treat the transform position as
        // the collider centre.
        leftSide -= boxCollider.offset;

        Vector2 rightSide = Camera.main.ViewportToWorldPoint(rightConner);
        rightSide -= boxCollider.offset;

        Vector3 pos = transform.localPosition;
        pos = pos + Vector3.right * xPos;

        float leftSidePos = pos.x - boxCollider.size.x/2;
        float rightSidePos = pos.x + boxCollider.size.x / 2;

        // Only one edge is corrected per call: a left edge inside the screen snaps back, otherwise
        // a right edge inside snaps out.
        if(leftSidePos > leftSide.x)
        {
            pos.x = leftSide.x + boxCollider.size.x / 2;
        }
        else if(rightSidePos < rightSide.x)
        {
            pos.x = rightSide.x - boxCollider.size.x / 2;
        }
        transform.localPosition = pos;
    }
    void MoveVertical(float yPos)
    {
        Vector2 topConner = new Vector2(0, 1);
        Vector2 rightConner = new Vector2(1, 0);
        Vector2 leftSide = Camera.main.ViewportToWorldPoint(topConner);
        leftSide -= boxCollider.offset;

        Vector2 rightSide = Camera.main.ViewportToWorldPoint(rightConner);
        rightSide -= boxCollider.offset;

        Vector3 pos = transform.localPosition;
        pos = pos + Vector3.up * yPos;

        float topSidePos = pos.y + boxCollider.size.y / 2;
        float bottomSidePos = pos.y - boxCollider.size.y / 2;

        // A top edge below the screen top snaps up; otherwise a bottom edge above the screen
        // bottom, taken from viewport (1,0), snaps down.
        if (topSidePos < leftSide.y)
        {
            pos.y = leftSide.y - boxCollider.size.y / 2;
        }
        else if (bottomSidePos > rightSide.y)
        {
            pos.y = rightSide.y + boxCollider.size.y / 2;
        }
        transform.localPosition = pos;
    }
    void Update()
    {
        foreach (Touch touch in Input.touches)
        {
            // Any touch, in any phase, stops coroutines running on this component.
            StopAllCoroutines();

            if (touch.phase == TouchPhase.Moved)
            {
                Vector3 touchPos = Camera.main.ScreenToWorldPoint(touch.position);
                // Subtracting deltaPosition gives last frame's screen point; converting both
                // points and differencing yields the drag in world units.
                Vector3 touchDelta = Camera.main.ScreenToWorldPoint(touch.position - touch.deltaPosition);

                Vector3 deltaOfTouch = touchPos - touchDelta;
                switch (typeScroll)
                {
                    case TypeScroll.Horizontal:
                        MoveHorizontal(deltaOfTouch.x);
                        break;
                    case TypeScroll.Vertical:
                        MoveVertical(deltaOfTouch.y);
                        break;
                }
            }
        }
    }
}
