/*
 * Activates this namespace's components only when every listed zone is present: C++ language,
 * debugger, Visual Studio debugger, Visual Studio 11-or-later environment, navigation and Intel
 * CPU host architecture.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.IDE.Debugger;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Psi;
using JetBrains.Platform.VisualStudio.SinceVs11.Shell.Zones;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger
{
    [ZoneMarker]
    public class ZoneMarker : IRequire<ILanguageCppZone>,
                              IRequire<IDebuggerZone>,
                              IRequire<IVsDebuggerZone>,
                              IRequire<ISinceVs11EnvZone>,
                              IRequire<NavigationZone>,
                              IRequire<IIntelCpuArchitectureHostZone>
    {
    }
}
