/*
 * Makes components in this namespace active only when the Visual Studio alter zone is active.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.VisualStudio.Protocol.Zones;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Alter
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IVisualStudioAlterZone>;
}
