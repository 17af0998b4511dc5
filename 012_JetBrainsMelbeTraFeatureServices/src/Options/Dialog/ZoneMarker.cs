/*
 * Marks this dialog namespace as requiring the regular expression language zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Psi.RegExp;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Options.Dialog
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ILanguageRegExpZone>
  {
  }
}
