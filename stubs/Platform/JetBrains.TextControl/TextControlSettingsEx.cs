// Stand-in for the platform's settings context of a text control: that of its document, which the stand-in's settings
// store keeps in its one application-wide layer.
using JetBrains.Application.Settings;

namespace JetBrains.TextControl
{
  public static class TextControlSettingsEx
  {
    public static ContextRange ToContextRange(this ITextControl textControl) => ContextRange.ApplicationWide;
  }
}
