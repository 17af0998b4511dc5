namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// Specifies the key press or release that has been recognized.
    /// </summary>
    public enum KeyEventType
    {
        /// <summary>
        /// Keyboard event has not been recognized
        /// </summary>
        None,
        /// <summary>
        /// Keyboard event was a key press
        /// </summary>
        Pressed,
        /// <summary>
        /// Keyboard event was a key type (a Key-Down followed by a Key-Up)
        /// </summary>
        Typed,
        /// <summary>
        /// Keyboard event was a key release
        /// </summary>
        Released
    }
}
