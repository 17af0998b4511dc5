// Stand-in for the IDE integration's maker of the performance guide's switches of Visual Studio's settings (Visual
// Studio 2010): the versions' makers derive from it.
namespace JetBrains.Platform.VisualStudio.SinceVs10.Shell.PerformanceGuide
{
  public abstract class VsSwitchHandlerFactory
  {
  }
}
