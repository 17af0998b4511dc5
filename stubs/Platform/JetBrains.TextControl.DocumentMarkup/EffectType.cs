// Stand-in for the platform's effects that a highlighter draws.
namespace JetBrains.TextControl.DocumentMarkup
{
  public enum EffectType
  {
    NONE,
    BOLD_LINE_UNDERSCORE,
    None,
    Roundedbox,
    Boxed,
    Strikeout,
    Bold_Line,
    Bold_Dottedline,
    Dashed,
    Waved,
    Underscored,
    Dotted
  }
}
