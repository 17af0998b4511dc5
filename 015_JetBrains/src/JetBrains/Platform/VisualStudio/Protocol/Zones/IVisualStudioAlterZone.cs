using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Platform.VisualStudio.Protocol.Zones
{
  /// <summary>
  /// Zone of the alters that the editor's processes apply in one order.
  /// </summary>
  public interface IVisualStudioAlterZone : IZone
  {
  }
}
