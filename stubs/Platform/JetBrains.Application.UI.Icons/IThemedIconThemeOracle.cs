// Stand-in for the platform's oracle that tells which icons' theme to draw in where the user lets it be chosen.
namespace JetBrains.Application.UI.Icons
{
  public interface IThemedIconThemeOracle
  {
  }
}
