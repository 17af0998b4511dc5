/*
 * Zone marker that ties this namespace's components to the code editing options page zone.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive.OptionPages
{
  using JetBrains.Application.BuildScript.Application.Zones;
  using JetBrains.MelbeTra.Feature.Services.OptionPages;

  [ZoneMarker]
  public class ZoneMarker : IRequire<ICodeEditingOptionsPageImplZone>
  {
  }
}
