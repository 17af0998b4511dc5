// Stand-in for the IDE integration's rectangle of a character's bounds in a text view of Visual Studio's editor.
using System.Windows;
using Microsoft.VisualStudio.Text.Formatting;

namespace JetBrains.Platform.VisualStudio.SinceVs10.Interop.Extension.TextControl
{
  public static class TextBoundsRectEx
  {
    public static Rect ToTextBoundsRect(this TextBounds bounds) => new Rect(bounds.Left, bounds.TextTop, bounds.Width, bounds.TextHeight);
  }
}
