// Stand-in for the platform's ways of showing a text control's vertical scroll bar.
namespace JetBrains.TextControl
{
  public enum VerticalScrollbarMode
  {
    Default,
    Hidden
  }
}
