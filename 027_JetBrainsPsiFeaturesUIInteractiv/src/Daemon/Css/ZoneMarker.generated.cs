/*
 * Declares that code in this namespace requires both the CSS language zone and the daemon zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Psi.Css;




namespace JetBrains.PsiFeatures.UIInteractive.Features.Daemon.Css
{   
  [ZoneMarker]
  public class ZoneMarker : IRequire<ILanguageCssZone>, IRequire<DaemonZone>
  {
  }
}
