/*
 * Handler signature for touch events, taking the sender and the touch arguments.
 */
namespace zaldaNia.Canvas.Input
{
    public delegate void TouchEventHandler(object sender, TouchEventArgs args);
}
