/// <summary>
/// Keys for EventDispatcher listeners; ScrollRectSnap posts DragScrollViewCompleted with the page
/// it snaps to.
/// </summary>
public enum EventID
{
    DragScrollViewCompleted
}
