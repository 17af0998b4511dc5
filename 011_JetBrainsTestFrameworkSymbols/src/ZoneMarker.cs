/*
 * Declares that this namespace's components require the symbols implementation zone and the tests
 * environment zone, and suppresses warning 1591 for missing XML docs.
 */
#pragma warning disable 1591

namespace JetBrains.TestFramework.Symbols
{
    
    [global::JetBrains.Application.BuildScript.Application.Zones.ZoneMarker]
    public class ZoneMarker : global::JetBrains.Application.BuildScript.Application.Zones.IRequire<global::JetBrains.Symbols.SymbolsImplZone>, global::JetBrains.Application.BuildScript.Application.Zones.IRequire<global::JetBrains.TestFramework.Application.Zones.ITestsEnvZone>
    {
    }
}
#pragma warning restore 1591
