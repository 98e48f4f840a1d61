using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Pages a horizontal ScrollRect on the same object: when a drag ends it glides to the nearest
/// page, or to the next one in the drag direction after a swipe, and posts
/// DragScrollViewCompleted with that page.
/// </summary>
public class ScrollRectSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    [SerializeField]
    private float snapSpeed = 12f;

    [SerializeField]
    private float swipeThreshold = 50f;

    private ScrollRect scrollRect;
    private int screens = 1;
    private int currentScreen;
    private float targetPosition;
    private bool isSnapping;

    private ScrollRect Scroll
    {
        get { return scrollRect != null ? scrollRect : (scrollRect = GetComponent<ScrollRect>()); }
    }

    /// <summary>
    /// Sets the number of pages and jumps back to the first one.
    /// </summary>
    public void SetScreen(int pages)
    {
        screens = Mathf.Max(pages, 1);
        currentScreen = 0;
        targetPosition = 0f;
        isSnapping = false;

        if (Scroll != null)
        {
            Scroll.StopMovement();
            Scroll.horizontalNormalizedPosition = 0f;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isSnapping = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (Scroll == null)
        {
            return;
        }

        int page = PageAt(Scroll.horizontalNormalizedPosition);

        // A quick swipe that did not carry the view past the middle of a page still turns it.
        if (page == currentScreen)
        {
            float dragX = eventData.position.x - eventData.pressPosition.x;
            if (dragX <= -swipeThreshold)
            {
                page++;
            }
            else if (dragX >= swipeThreshold)
            {
                page--;
            }
        }

        SnapTo(Mathf.Clamp(page, 0, screens - 1));
    }

    private void Update()
    {
        if (!isSnapping || Scroll == null)
        {
            return;
        }

        float position = Mathf.Lerp(Scroll.horizontalNormalizedPosition, targetPosition, snapSpeed * Time.unscaledDeltaTime);

        if (Mathf.Abs(position - targetPosition) < 0.001f)
        {
            position = targetPosition;
            isSnapping = false;
        }

        Scroll.horizontalNormalizedPosition = position;
    }

    private int PageAt(float normalizedPosition)
    {
        if (screens <= 1)
        {
            return 0;
        }

        return Mathf.Clamp(Mathf.RoundToInt(normalizedPosition * (screens - 1)), 0, screens - 1);
    }

    private void SnapTo(int page)
    {
        currentScreen = page;
        targetPosition = screens > 1 ? (float)page / (screens - 1) : 0f;
        isSnapping = true;
        Scroll.StopMovement();

        this.PostEvent(EventID.DragScrollViewCompleted, page);
    }
}
