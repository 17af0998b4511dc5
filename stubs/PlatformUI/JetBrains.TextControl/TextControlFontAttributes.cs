// Stand-in for the platform's font of the text editor: its family and size in points.
using JetBrains.Application.UI.Components.Fonts;

namespace JetBrains.TextControl
{
  public sealed class TextControlFontAttributes
  {
    public TextControlFontAttributes(string familyName, double size)
    {
      FamilyName = familyName;
      Size = size;
    }

    public string FamilyName { get; }

    public double Size { get; }

    /// <summary>The font for either UI framework.</summary>
    public EitherFont ToFont() => new EitherFont(FamilyName, Size);
  }
}
