/*
 * Handler signature for mouse events, taking the sender and the mouse arguments.
 */
namespace zaldaNia.Canvas.Input
{
    public delegate void MouseEventHandler(object sender, MouseEventArgs me);
}
