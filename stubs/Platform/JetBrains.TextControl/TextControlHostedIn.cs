// Stand-in for the platform's kinds of views that host a text control in place.
namespace JetBrains.TextControl
{
  public enum TextControlHostedIn
  {
    Default,
    CommentsRendering,
    EmbeddedControl,
    WithinPanel,
    Dialog
  }
}
