using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Zones
{
  /// <summary>
  /// The zone of the components that work with the source generators of Visual Studio's Roslyn; its activator turns it
  /// on when the Roslyn that Visual Studio has runs them.
  /// </summary>
  public interface IRoslynSourceGeneratorsAwareZone : IZone
  {
  }
}
