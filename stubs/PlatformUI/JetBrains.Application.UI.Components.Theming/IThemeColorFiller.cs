// Stand-in for the platform's contributor of colours to the color theme, which the theme manager asks when it builds one.
namespace JetBrains.Application.UI.Components.Theming
{
  public interface IThemeColorFiller
  {
    void FillColorTheme(ColorTheme theme);
  }
}
