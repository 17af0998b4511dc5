/*
 * Declares that this namespace's components require the VS debugger zone and the navigation zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.MelbeTra.Feature.Services.Navigation;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Debugger.TracePointEdit
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IVsDebuggerZone>, IRequire<NavigationZone>
  {
  }
}
