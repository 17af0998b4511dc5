// Stand-in for the platform's options of a request of a line's gutter marks (none asked for here).
namespace JetBrains.TextControl.DocumentMarkup.GutterMarksTransport
{
  public enum LineRequestOption
  {
    None
  }
}
