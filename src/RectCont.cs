/*
 * Picks random points inside an axis-aligned rectangle whose corner is the transform's world
 * position and whose extent is size.x by size.y. It also outlines that rectangle in red in the
 * Scene view.
 */
using UnityEngine;

public class RectCont : MonoBehaviour
{
    [SerializeField]
    private Vector3 size;

    public Vector2 GetRandomPointVector2
    {
        get
        {
            return new Vector2(Random.Range(transform.position.x, transform.position.x + size.x), Random.Range(transform.position.y, transform.position.y + size.y));
        }
    }

    public Vector3 GetRandomPointVector3
    {
        get
        {
            Vector2 point = GetRandomPointVector2;
            // The z coordinate is size.z itself, not an offset from the transform's z.
            return new Vector3(point.x, point.y, size.z);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, transform.position + Vector3.right * size.x);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.up * size.y);
        Gizmos.DrawLine(transform.position + Vector3.up * size.y, transform.position + Vector3.up * size.y + Vector3.right * size.x);
        Gizmos.DrawLine(transform.position + Vector3.right * size.x, transform.position + Vector3.up * size.y + Vector3.right * size.x);
    }
}
