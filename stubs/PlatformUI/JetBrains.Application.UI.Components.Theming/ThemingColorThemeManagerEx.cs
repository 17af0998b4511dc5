// Stand-in for the theme manager of the IDE's theming (a host part, not rebuilt): the manager of the theming's colours,
// and whether its theme is dark (never here: the light theme is the only one).
using System.Runtime.CompilerServices;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Components.Theming
{
  public static class ThemingColorThemeManagerEx
  {
    private static readonly ConditionalWeakTable<ITheming, Manager> ourManagers = new ConditionalWeakTable<ITheming, Manager>();

    extension(ITheming theming)
    {
      public IColorThemeManager ColorThemeManager => ourManagers.GetValue(theming, owner => new Manager(owner));

      public IProperty<bool> IsDarkTheme => ourManagers.GetValue(theming, owner => new Manager(owner)).IsDarkTheme();
    }

    private sealed class Manager : IColorThemeManager
    {
      private readonly ITheming myTheming;
      private readonly IProperty<bool> myIsDark = new Property<bool>("ColorThemeManager.IsDarkTheme", false);

      public Manager(ITheming theming) => myTheming = theming;

      public IProperty<bool> IsDarkTheme(Lifetime lifetime) => myIsDark;

      public IProperty<bool> IsDarkTheme() => myIsDark;

      public IProperty<EitherColor> CreateLiveColor(Lifetime lifetime, ThemeColor color) => myTheming.CreateLiveColor(lifetime, color);
    }
  }
}
