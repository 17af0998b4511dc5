/*
 * Marks this namespace's components as available only when ICodeEditingZone is active.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Feature.Services;

namespace JetBrains.PsiFeatures.Web.UIInteractive.Refactorings
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ICodeEditingZone>
  {
  }
}
