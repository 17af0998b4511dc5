// Stand-in for the IDE integration's base of the opener of the product's menu in Visual Studio's main menu (the
// integration's base layers for Visual Studio 2010-2017, not rebuilt): whether the opener of a Visual Studio version
// applies.
namespace JetBrains.VsIntegration.UI.Menu
{
  public abstract class OpenMelbeTraMainMenuVsCore
  {
    public abstract bool IsApplicable { get; }
  }
}
