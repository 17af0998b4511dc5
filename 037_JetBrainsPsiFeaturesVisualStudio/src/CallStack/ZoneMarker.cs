/*
 * Requires the internal visibility zone for the components in this namespace.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IInternalVisibilityZone>
  {}
}
