// Stand-in for the platform's ways of taking the background hint of painted rich text: the hint given, or the one it
// overrides.
namespace JetBrains.UI.RichText
{
  public enum ExpectedBackgroundColorHintMode
  {
    Default,
    Override
  }
}
