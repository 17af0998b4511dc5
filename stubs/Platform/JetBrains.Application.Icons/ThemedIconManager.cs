// Stand-in for the IDE's manager of themed icons (a host part, not rebuilt): the images of the icons, empty, in the
// one theme there is.
using JetBrains.DataFlow;

namespace JetBrains.Application.Icons
{
  [ShellComponent]
  public class ThemedIconManager : IThemedIconManager
  {
    public ThemedIconImages Icons { get; } = new ThemedIconImages();

    public IProperty<string> CurrentIconTheme { get; } = new Property<string>("ThemedIconManager.CurrentIconTheme", "Default");
  }
}
