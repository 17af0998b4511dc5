/*
 * Handler signature for keyboard events, taking the sender and the key event arguments.
 */
namespace zaldaNia.Canvas.Input
{
    public delegate void KeyEventHandler(object sender, KeyEventArgs te);
}
