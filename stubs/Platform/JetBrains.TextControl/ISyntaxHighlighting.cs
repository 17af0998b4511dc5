// Stand-in for the platform's syntax highlighting of a kind of file, which a text control colours its text with.
namespace JetBrains.TextControl
{
  public interface ISyntaxHighlighting
  {
  }
}
