// Stand-in for the platform's theming of the application's windows (a host part, not rebuilt): carried to the views,
// which it prepares, and which follow its colours.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Components.Theming
{
  public interface ITheming
  {
    /// <summary>Gives the element the theme's look.</summary>
    void PrepareFrameworkElement(System.Windows.FrameworkElement element);

    /// <summary>The colour in the theme, live while the lifetime lasts.</summary>
    IProperty<EitherColor> CreateLiveColor(Lifetime lifetime, ThemeColor color);
  }
}
