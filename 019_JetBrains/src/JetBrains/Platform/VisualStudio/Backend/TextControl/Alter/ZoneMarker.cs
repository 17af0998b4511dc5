/*
 * Makes this namespace's components require the Visual Studio alter zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.VisualStudio.Protocol.Zones;

namespace JetBrains.Platform.VisualStudio.Backend.TextControl.Alter
{
    [ZoneMarker]
    public class ZoneMarker : IRequire<IVisualStudioAlterZone> {}
}
