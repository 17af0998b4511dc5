// Stand-in for the text editor's font that its scheme manager gives (the IDE's setting, a host's): the system's
// monospaced font of 10 points.
namespace JetBrains.TextControl
{
  public static class TextControlSchemeManagerFontEx
  {
    extension(ITextControlSchemeManager manager)
    {
      public TextControlFontAttributes FontAttributes => new TextControlFontAttributes(System.Drawing.FontFamily.GenericMonospace.Name, 10);
    }
  }
}
