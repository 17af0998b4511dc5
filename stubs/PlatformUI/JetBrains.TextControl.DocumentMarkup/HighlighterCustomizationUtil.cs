// Stand-in for the platform's customization of a highlighter's attributes in the theme: the stand-in's theming tells no
// dark theme, so the attributes' colours of the light one are taken.
using JetBrains.Application.UI.Components.Theming;

namespace JetBrains.TextControl.DocumentMarkup
{
  public static class HighlighterCustomizationUtil
  {
    public static CustomizedHighlighterAttributes ApplyTheming(ITheming theming, HighlighterAttributes attributes) =>
      new CustomizedHighlighterAttributes {BackgroundColor = attributes.BackgroundColor};
  }
}
