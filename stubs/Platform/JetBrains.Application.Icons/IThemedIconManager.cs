// Stand-in for the platform's manager of themed icons (the IDE's renderer of icons, not rebuilt): an icon's image in the
// icon theme in use, and that theme, which a host that switches themes changes.
using JetBrains.DataFlow;

namespace JetBrains.Application.Icons
{
  public interface IThemedIconManager
  {
    /// <summary>The icons' images, by their ids.</summary>
    ThemedIconImages Icons { get; }

    /// <summary>The name of the icon theme in use.</summary>
    IProperty<string> CurrentIconTheme { get; }
  }
}
