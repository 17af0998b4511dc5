/*
 * Components in this namespace require the naming implementation zone to be present.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Feature.Services.Naming;

namespace JetBrains.PsiFeatures.Web.UIInteractive.Naming
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<NamingImplZone> { }
}
