/*
 * Zone marker that loads this namespace's components only when both the JavaScript language zone
 * and the daemon zone are active.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive.Inspection.WebLinters
{
  using JetBrains.Application.BuildScript.Application.Zones;
  using JetBrains.MelbeTra.Feature.Services.Daemon;
  using JetBrains.MelbeTra.Psi.JavaScript;

  [ZoneMarker]
  public class ZoneMarker : IRequire<ILanguageJavaScriptZone>, IRequire<DaemonZone>
  {
  }
}
