// Stand-in for the IDE's theming where the host has none: the light theme, whose colours never change; elements keep
// WPF's own look.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Components.Theming
{
  public sealed class LightTheming : ITheming
  {
    public static readonly LightTheming Instance = new LightTheming();

    public void PrepareFrameworkElement(System.Windows.FrameworkElement element)
    {
    }

    public IProperty<EitherColor> CreateLiveColor(Lifetime lifetime, ThemeColor color) =>
      new Property<EitherColor>(lifetime, "LightTheming." + color.Name, new EitherColor(color.LightColor));
  }
}
