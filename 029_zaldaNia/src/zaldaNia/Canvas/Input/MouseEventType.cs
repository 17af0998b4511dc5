namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// No Flags attribute, so each event carries exactly one type.
    /// </summary>
    public enum MouseEventType
    {
        /// <summary>
        /// Mouse event has not been recognized
        /// </summary>
        None,
        /// <summary>
        /// Mouse event was a move
        /// </summary>
        Moved,
        /// <summary>
        /// Mouse events were not treated as separate clicks and moves because they were recognized as drags
        /// </summary>
        Dragged,
        /// <summary>
        /// Mouse event was pressed
        /// </summary>
        Pressed,
        /// <summary>
        /// Mouse event was released
        /// </summary>
        Released,
        /// <summary>
        /// Mouse has entered a control
        /// </summary>
        Entered,
        /// <summary>
        /// Mouse has exited a control
        /// </summary>
        Exited,
        /// <summary>
        /// Mouse wheel has been scrolled
        /// </summary>
        WheelTurned,
        /// <summary>
        /// Mouse has been clicked
        /// </summary>
        Clicked,
        /// <summary>
        /// Mouse has been captured by another control
        /// </summary>
        LostCapture
    }
}
