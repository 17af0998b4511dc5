// Stand-in for the platform's effects that a highlighter draws.
namespace JetBrains.TextControl.DocumentMarkup
{
  public enum EffectType
  {
    NONE,
    BOLD_LINE_UNDERSCORE
  }
}
