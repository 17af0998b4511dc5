/*
 * Makes this namespace's components require the Visual Studio debugger zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;

namespace JetBrains.PsiFeatures.VisualStudio.JustVs10.Debugger
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IVsDebuggerZone> { }
}
