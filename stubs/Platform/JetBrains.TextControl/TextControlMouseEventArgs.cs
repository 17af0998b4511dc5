// Stand-in for the platform's news of the mouse over a text control (the host's text control tells it).
namespace JetBrains.TextControl
{
  public class TextControlMouseEventArgs
  {
  }
}
