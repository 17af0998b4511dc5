// Stand-in for the color theme that a theme manager has in use: the light one, the only theme here, kept by the manager.
using System.Runtime.CompilerServices;
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.Components.Theming
{
  public static class ColorThemeManagerCurrentThemeEx
  {
    private static readonly ConditionalWeakTable<IColorThemeManager, IProperty<ColorTheme>> ourThemes =
      new ConditionalWeakTable<IColorThemeManager, IProperty<ColorTheme>>();

    extension(IColorThemeManager manager)
    {
      public IProperty<ColorTheme> CurrentTheme =>
        ourThemes.GetValue(manager, _ => new Property<ColorTheme>("ColorThemeManager.CurrentTheme", new ColorTheme()));
    }
  }
}
