// Stand-in for the platform's aspects of an icons' theme: the colours that its icons are drawn in.
namespace JetBrains.Application.UI.Icons
{
  public enum GenericIconThemeAspect
  {
    Color,
    Gray,
    GrayDark
  }
}
