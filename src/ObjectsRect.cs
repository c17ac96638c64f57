/*
 * Implements a looping horizontal carousel, plus a tap handler that clears the volume animation
 * flag. The carousel keeps its children in a list ordered by position. When the dragged container
 * passes a full step of space, an end item is moved to the opposite end and the checkpoint shifts
 * by one step, so the items wrap endlessly. On release, a coroutine waits for the motion to
 * settle, snaps to the nearest checkpoint and sets a status label from the item at list index 3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CloseVol : MonoBehaviour
{
    private Animator controlAnime;
    void Start()
    {
        controlAnime = GameObject.Find("Canvas").GetComponent<Animator>();
    }

    /// <summary>
    /// OnMouseDown fires only if this object has a collider.
    /// </summary>
    void OnMouseDown()
    {
        controlAnime.SetBool("volume",false);
    }
}


public class ObjectsRect : MonoBehaviour
{
    public List<RectTransform> rects;
    RectTransform thisRect;
    Text txtStatus;
    bool adjusting;
    public float space;    
    /// <summary>
    /// The x the container should rest at; it shifts by space each time an item wraps.
    /// </summary>
    float lastCheckpoint;
    void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // Children are appended in hierarchy order, after any rects already set in the
            // Inspector.
            rects.Add(transform.GetChild(i).GetComponent<RectTransform>());
        }
        thisRect = GetComponent<RectTransform>();
        lastCheckpoint = thisRect.anchoredPosition.x;
        txtStatus = GameObject.Find("Status").GetComponent<Text>();
    }
    IEnumerator AdjustToCenter()
    {
        var lastPos = thisRect.anchoredPosition;
        float distanceLast = 99;
        // Polls every 0.15 s until the container has moved 15 units or less since the previous
        // poll.
        while (distanceLast > 15)
        {
            yield return new WaitForSecondsRealtime(.15f);
            distanceLast = Vector2.Distance(lastPos, thisRect.anchoredPosition);
            lastPos = thisRect.anchoredPosition;
        }
        float yFactor = thisRect.anchoredPosition.y;
        float speed = 1;
        adjusting = true;
        // When more than half a step from the checkpoint, one wrap runs in the drag direction
        // first, so the snap goes to the nearer slot.
        if (Vector2.Distance(thisRect.anchoredPosition, new Vector2(lastCheckpoint, yFactor)) > space / 2)
        {
            if (thisRect.anchoredPosition.x > lastCheckpoint)
            {                
                AdvanceObj(true);
            }
            else
            {
                AdvanceObj(false);
            }
        }
        yield return new WaitForEndOfFrame();
        // A new press sets adjusting to false, which ends this glide.
        while (adjusting && thisRect.anchoredPosition.x != lastCheckpoint)
        {
            Vector2 posNew = Vector2.MoveTowards(thisRect.anchoredPosition, new Vector2(lastCheckpoint , yFactor), speed);
            thisRect.anchoredPosition = posNew;
            // Speed starts at 1, grows by 8 per second and is capped at 9 units per physics step.
            if (speed < 9)
            {
                speed += 8 * Time.deltaTime;
            }
            else
            {
                speed = 9;
            }
            yield return new WaitForFixedUpdate();
        }
        adjusting = false;
    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            adjusting = false;
        }
        if (Input.GetMouseButtonUp(0))
        {
            StartCoroutine(AdjustToCenter());
        }
        float posX = thisRect.anchoredPosition.x;
        // Wraps are suppressed while gliding, so the snap target stays fixed.
        if (!adjusting)
        {
            if (posX > lastCheckpoint + space)
            {                
                AdvanceObj(true);
            }
            else if (posX < lastCheckpoint - space)
            {                
                AdvanceObj(false);
            }
        }
        
    }
    void AdvanceObj(bool draggedRight)
    {
        if (draggedRight)
        {
            var rectToMove = rects[rects.Count-1];
            var nextPos = rectToMove.anchoredPosition;
            // If items sit space apart, e.g. five items with space 200, the last item moves 1000
            // left, one slot before the first.
            rectToMove.anchoredPosition = new Vector2(nextPos.x - space*rects.Count, nextPos.y);
            rects.RemoveAt(rects.Count - 1);
            rects.Insert(0, rectToMove);
            lastCheckpoint += space;
        }
        else
        {
            var rectToMove = rects[0];
            var nextPos = rectToMove.anchoredPosition;
            rectToMove.anchoredPosition = new Vector2(nextPos.x + space * rects.Count, nextPos.y);
            rects.RemoveAt(0);
            rects.Add(rectToMove);
            lastCheckpoint -= space;
        }

        // The item at list index 3 picks the label; names not listed leave the label unchanged.
        switch (rects[3].gameObject.name)
        {
            case "Conversation":
                txtStatus.text = "Conversation";
                break;
            case "Configs":
                txtStatus.text = "Settings";
                break;
            case "AppClass":
                txtStatus.text = "Go to class";
                break;
            case "EditIxneno":
                txtStatus.text = "Customize";
                break;
            case "Gaming":
                txtStatus.text = "Games";
                break;
            default:
                break;
        }
    }
}
