/*
 * Converts editor highlighter attributes into a rich-text TextStyle. ToStyle picks the dark or
 * light foreground and background colors from the current theme, copies the effect color, and
 * takes the effect and font style from ToStyleEffect. ToStyleEffect maps the highlighter's effect
 * type to the few effects TextStyle supports.
 */
using System;
using System.Drawing;
using JetBrains.Application;
using JetBrains.Application.UI.Components.UIApplication;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.UI.RichText;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  static class HighligtingAttributesExtensions
  {
    public static TextStyle ToStyle(this HighlighterAttributes attributes, UIApplication environment)
    {
      var isDarkTheme = environment.Theming.IsDarkTheme.Value;
      var textStyle = new TextStyle();

      var (textStyleEffect, fontStyle) = attributes.ToStyleEffect();
      textStyle.Effect = textStyleEffect;
      // The font style passes through ToStyleEffect as System.Drawing.FontStyle and is cast again
      // here, so its numeric flag values carry across unchanged.
      textStyle.FontStyle = (JetFontStyles) fontStyle;
      textStyle.EffectColor = attributes.Effect.Color;
      // The theme is read once per call, so a style built before a theme switch keeps the old
      // colors.
      textStyle.BackgroundColor = isDarkTheme ? attributes.DarkBackgroundColor : attributes.BackgroundColor;
      textStyle.ForegroundColor = isDarkTheme ? attributes.DarkColor : attributes.Color;

      return textStyle;
    }

    public static (TextStyle.EffectStyle textEffect, FontStyle fontStyle) ToStyleEffect(this HighlighterAttributes
      attributes)
    {
      var fontStyle = (FontStyle) attributes.FontStyle;
      switch (attributes.Effect.Type)
      {
        case EffectType.None:
          return (TextStyle.EffectStyle.None, fontStyle);
        // These effects have no TextStyle counterpart and render as no effect, although ToStyle
        // still copies their effect color.
        case EffectType.Roundedbox:
        case EffectType.Boxed:
        case EffectType.Strikeout:
        case EffectType.Bold_Line:
        case EffectType.Bold_Dottedline:
        case EffectType.Dashed:
        case EffectType.Waved:
          return (TextStyle.EffectStyle.None, fontStyle);
        case EffectType.Underscored:
          return (TextStyle.EffectStyle.Underscore, fontStyle);
        case EffectType.Dotted:
          return (TextStyle.EffectStyle.Dotted, fontStyle);
        default:
          // An effect type outside the listed cases throws.
          throw new ArgumentOutOfRangeException();
      }
    }
  }
}
