/*
 * Requires the UI-interactive environment, code editing, PSI features implementation and Rider
 * model zones for the components in this namespace.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Feature.Services;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Rider.Model;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IUIInteractiveEnvZone>, IRequire<ICodeEditingZone>, IRequire<PsiFeaturesImplZone>, IRequire<IRiderModelZone>
  {
  }
}
