/*
 * Declares that components in this namespace require both the text controls zone and the tests
 * environment zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.TestFramework.Application.Zones;
using JetBrains.TextControl;

namespace JetBrains.TestFramework.TextControl
{
  [ZoneMarker]
  public class ZoneMarker :
    IRequire<ITextControlsZone>,
    IRequire<ITestsEnvZone>
  { }
}
