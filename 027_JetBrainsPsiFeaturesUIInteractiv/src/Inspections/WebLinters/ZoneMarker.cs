/*
 * Zone marker making the web linter UI types here require both the JavaScript and daemon zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Psi.JavaScript;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Inspections.WebLinters
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ILanguageJavaScriptZone>, IRequire<DaemonZone>
  {
  }
}
