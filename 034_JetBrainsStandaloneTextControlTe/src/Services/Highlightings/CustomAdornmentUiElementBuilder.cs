using System.Windows;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.SyntaxEditor;

namespace JetBrains.Standalone.TextControl.TextControl.Services.Highlightings
{
  /// <summary>The maker of an adornment's element over the text's bounds, in the effect's brush and thickness.</summary>
  public delegate UIElement CustomAdornmentUiElementBuilder(TextBounds bounds, Brush brush, double thickness);
}
