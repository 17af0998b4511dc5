/*
 * Gates the alter components of this namespace on the Visual Studio alter zone, so they load only
 * where that zone is active.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.VisualStudio.Protocol.Zones;
using JetBrains.ProjectModel;

namespace JetBrains.Platform.VisualStudio.Protocol.Common.Alter
{
  [ZoneMarker]
  // MelbeTra disable once UnusedType.Global
  public class ZoneMarker : IRequire<IVisualStudioAlterZone>
  {
  }
}
