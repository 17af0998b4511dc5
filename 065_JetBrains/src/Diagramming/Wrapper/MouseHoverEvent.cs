/*
 * Delegate for hover handlers, which receive the sender and MouseHoverEventArgs.
 */
namespace JetBrains.Diagramming.Wrapper
{
  public delegate void MouseHoverEvent(object sender, MouseHoverEventArgs args);
}
