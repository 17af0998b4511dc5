/*
 * Defines the local history zone, which requires the internal-visibility, PsiFeatures
 * implementation and interactive UI environment zones, and marks this namespace as part of it.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  [ZoneDefinition]
  public class LocalHistoryZone : IZone, IRequire<IInternalVisibilityZone>, IRequire<PsiFeaturesImplZone>, IRequire<IUIInteractiveEnvZone>
  {
  }

  [ZoneMarker]
  public class ZoneMarker : IRequire<IInternalVisibilityZone>, IRequire<LocalHistoryZone>
  {
  }
}
