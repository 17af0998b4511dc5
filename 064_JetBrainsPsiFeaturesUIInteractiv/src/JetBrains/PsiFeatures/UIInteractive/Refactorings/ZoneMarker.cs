/*
 * Makes these components require the code editing, Rider model and interactive UI zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Feature.Services;
using JetBrains.Rider.Model;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings
{  
  [ZoneMarker]
  public class ZoneMarker : IRequire<ICodeEditingZone>, IRequire<IRiderModelZone>, IRequire<IUIInteractiveEnvZone>
  {}
}
