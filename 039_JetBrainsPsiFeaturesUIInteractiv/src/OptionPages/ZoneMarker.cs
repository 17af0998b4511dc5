/*
 * Declares that the code in this namespace requires the code editing options page implementation
 * zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Feature.Services.OptionPages;

namespace JetBrains.PsiFeatures.UIInteractive.Core.OptionPages
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ICodeEditingOptionsPageImplZone>
  {
  }
}
