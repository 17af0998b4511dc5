using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.dotCover.Vs.Presentation
{
  /// <summary>
  /// The zone of dotCover's UI in Visual Studio: the integration's components and actions load only in it.
  /// </summary>
  public interface IDotCoverVisualStudioUIZone : IZone
  {
  }
}
