namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// Specifies the type of touch event which has been recognized.
    /// </summary>
    public enum TouchEventType
    {
        /// <summary>
        /// Touch event has not been recognized
        /// </summary>
        None,
        /// <summary>
        /// Touch event was a move
        /// </summary>
        Moved,
        /// <summary>
        /// Touch event was a touch-down 
        /// </summary>
        Down,
        /// <summary>
        /// Touch event was a touch-up 
        /// </summary>
        Up,
        /// <summary>
        /// Touch event was a touch-enter 
        /// </summary>
        Entered,
        /// <summary>
        /// Touch event was a touch-leave 
        /// </summary>
        Exited,
        /// <summary>
        /// Touch event was a fast sequence of touch-down and touch-up 
        /// </summary>
        Tapped,
        /// <summary>
        /// Touch event was a continuous touch down without any moves
        /// </summary>
        LongPress,
        /// <summary>
        /// Touch has been captured by another control
        /// </summary>
        LostCapture
    }
}
