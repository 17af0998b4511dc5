/*
 * Makes this namespace require the internal visibility zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Options.Internal
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IInternalVisibilityZone>
  {
  }
}
