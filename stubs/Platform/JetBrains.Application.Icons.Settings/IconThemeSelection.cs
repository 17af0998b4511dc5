// Stand-in for the platform's choice of the icons' theme that the user makes: chosen with the colour theme, or fixed.
namespace JetBrains.Application.Icons.Settings
{
  public enum IconThemeSelection
  {
    Automatic,
    Color,
    Gray,
    GrayDark
  }
}
