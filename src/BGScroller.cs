/*
 * A carousel of room backgrounds laid out along a line. Touch swipes detected in Update raise the
 * static Swipe event, and Direction starts a Scroll coroutine that slides every room by one slot,
 * wrapping positions with Mathf.Repeat over the whole strip length. When a slide ends,
 * globalScroll advances one slot and CheckPrecision snaps all rooms to exact positions, picks the
 * room centred near x = 0 as current, and shows its localized note. Swipe is static, so a swipe
 * from any instance moves every enabled scroller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BGScroller : MonoBehaviour
{
    public enum SwipeDirection
    {
        Up,
        Down,
        Right,
        Left
    }

    public static event Action<SwipeDirection> Swipe;
    public event Action OnBgMoved;

    public bool blockLeft;
    public bool blockRight;

    public float scrollSpeed;
    public List<Room> scrollObjects;

    private float tileSize;
    private float uniSize;

    private Vector3 startPosition;
    private Vector3 endPosition;

    private bool swiping;
    private bool eventSent;
    private Vector2 lastPosition;
    private bool moving;
    private float globalScroll;
    private SwipeDirection lastDirection = SwipeDirection.Left;
    /// <summary>
    /// Starts at slot 1; CheckPrecision replaces it after a slide finishes or GoToRoom runs.
    /// </summary>
    private int indexCurrentRoom = 1;

    public Room currentRoom { get { return scrollObjects[indexCurrentRoom]; } }

    private void Awake()
    {
        // startPosition is the last room and endPosition lies one spacing before the first room,
        // so tileSize spans Count gaps. For example, 4 rooms at x = 0, 10, 20, 30 give endPosition
        // x = -10, tileSize 40 and uniSize 10. This slot size matches the rooms only when they are
        // evenly spaced, and at least two rooms are needed.
        startPosition = scrollObjects[scrollObjects.Count - 1].transform.position;
        endPosition = scrollObjects[0].transform.position - (scrollObjects[1].transform.position - scrollObjects[0].transform.position);


        tileSize = Vector3.Distance(startPosition, endPosition);
        uniSize = tileSize / scrollObjects.Count;
    }

    private void OnEnable()
    {
        BGScroller.Swipe += Direction;
    }

    private void OnDisable()
    {
        BGScroller.Swipe -= Direction;
    }

    void Update()
    {
        if (Input.touchCount == 0) return;
        // The touch delta's squared length in pixels is compared with a third of the screen width.
        // The first fast frame stores the start point, and a later fast frame decides the
        // direction once, until the finger slows below the threshold again.
        if (System.Math.Abs(Input.GetTouch(0).deltaPosition.sqrMagnitude) > Screen.width / 3)
        {
            if (!swiping)
            {
                swiping = true;
                lastPosition = Input.GetTouch(0).position;
            }

            else if (!eventSent)
            {
                if (Swipe != null)
                {
                    var dif = Input.GetTouch(0).position - lastPosition;

                    // Only horizontal swipes fire; a mostly vertical drag still sets eventSent, so
                    // it cannot fire later in the same gesture.
                    if (Mathf.Abs(dif.x) > Mathf.Abs(dif.y))
                    {
                        if (dif.x > 0 && !blockRight)
                        {
                            Swipe(SwipeDirection.Right);
                        }

                        else if (!blockLeft)
                        {
                            Swipe(SwipeDirection.Left);
                        }
                    }
                    eventSent = true;
                }
            }
        }

        else
        {
            swiping = false;
            eventSent = false;
        }
    }

    public void Next()
    {
        // Clears the moving flag so the repeated direction is not refused; StopAllCoroutines in
        // Direction then abandons any slide in progress.
        moving = false;
        Direction(lastDirection);
    }

    private void Direction(BGScroller.SwipeDirection dir)
    {
        // Swipes that arrive during a slide are dropped, not queued.
        if (moving)
        {
            return;
        }
        lastDirection = dir;
        Debug.Log(dir);



        StopAllCoroutines();
        switch (dir)
        {
            case BGScroller.SwipeDirection.Left:
                // A left swipe scrolls with +1, so offsets grow and rooms move further left from
                // startPosition.
                StartCoroutine(Scroll(1));
                break;
            case BGScroller.SwipeDirection.Right:
                    StartCoroutine(Scroll(-1));
                break;
            default:

                break;
        }
    }

    IEnumerator Scroll(int leftRigh)
    {
        moving = true;
        float scroll = globalScroll;
        // Every room moves each frame from the local scroll value until it passes one slot beyond
        // globalScroll; the last frame may overshoot, and CheckPrecision corrects that.
        while (CheckDir(leftRigh, scroll))
        {
            for (int i = 0; i < scrollObjects.Count; i++)
            {
                // Room i sits (Count-1-i) slots from startPosition plus the scroll, wrapped into
                // [0, tileSize). With 4 rooms, uniSize 10 and scroll 0, room 0 gets offset 30,
                // which is startPosition.x - 30.
                float offset = Mathf.Repeat(scroll + uniSize * (scrollObjects.Count - 1 - i), tileSize);
                scrollObjects[i].transform.position = startPosition + Vector3.left * offset;
            }
            scroll += Time.deltaTime * leftRigh * scrollSpeed;
            yield return null;
        }
        // globalScroll moves by exactly one slot whatever the frame timing was, so positions do
        // not drift.
        globalScroll += uniSize * leftRigh;
        CheckPrecision();
        moving = false;
        if (OnBgMoved != null)  OnBgMoved();
    }

    void CheckPrecision()
    {
        for (int i = 0; i < scrollObjects.Count; i++)
        {
            float offset = Mathf.Repeat(globalScroll + uniSize * (scrollObjects.Count - 1 - i), tileSize);
            scrollObjects[i].transform.position = startPosition + Vector3.left * offset;
            // A room becomes current when its x lies strictly between -uniSize/2 and uniSize/2.
            if (scrollObjects[i].transform.position.x < uniSize / 2)
            {
                if (scrollObjects[i].transform.position.x > -uniSize / 2)
                {
                    // currentRoom still refers to the previous room here; if it is focused, the
                    // value its SetDefault returns is passed to the new room's Set.
                    if (currentRoom.isFocused) scrollObjects[i].Set(currentRoom.SetDefault());
                    indexCurrentRoom = i;
                    Singleton<NotesManager>.Instance.SetText(
                        LocalizationManager.GetLocalizedText(GetKeyRoom(currentRoom.room)), true);
                }
            }
        }
    }

    private string GetKeyRoom(TypeRooms room)
    {
        switch (room)
        {
            case TypeRooms.Bedroom:
                return "KEY_NOTE_BEDROOM";
            case TypeRooms.Kitchen:
                return "KEY_NOTE_KITCHEN";
            case TypeRooms.Playroom:
                return "KEY_NOTE_PLAYROOM";
            case TypeRooms.Bathroom:
                return "KEY_NOTE_BATHROOM";
            default:
                return string.Empty;
        }
    }

    public void GoToRoom(TypeRooms typeRoom)
    {
        if (typeRoom == TypeRooms.Sleep) return;
        var indexTypeRoom = scrollObjects.FindIndex(x => x.room == typeRoom);
        // Jumps in slot units with no animation, then CheckPrecision snaps the rooms. Sleep is
        // ignored. A room type not in the list gives index -1, which makes globalScroll -2 slots.
        globalScroll = uniSize*(indexTypeRoom -1);
        CheckPrecision();
    }

    private bool CheckDir(int dir, float scroll)
    {
        if (dir == 0) { return true; }
        // For +1 the slide continues while scroll is below globalScroll + uniSize; for -1, while
        // it is above globalScroll - uniSize.
        return dir > 0 ? scroll < globalScroll + uniSize * dir : scroll > globalScroll + uniSize * dir;
    }



}
