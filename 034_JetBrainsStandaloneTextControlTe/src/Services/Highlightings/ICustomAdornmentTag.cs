using System.Windows;
using ActiproSoftware.Text.Tagging;
using ActiproSoftware.Windows.Controls.SyntaxEditor;

namespace JetBrains.Standalone.TextControl.TextControl.Services.Highlightings
{
  /// <summary>
  /// A tag whose adornment the custom adornment manager draws under its text, written from its callers: the element
  /// built over the text's bounds, and the thickness it takes from the bottom of the line.
  /// </summary>
  public interface ICustomAdornmentTag : ITag
  {
    double Thickness { get; }

    UIElement BuildElement(TextBounds bounds);
  }
}
