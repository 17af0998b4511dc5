/*
 * Declares the four zones this top-level namespace requires: the Visual Studio 16 front-end
 * environment, the PSI features implementation, Visual Studio text controls and the Rd framework.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.VisualStudio.SinceVs16.Zones;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.VsIntegration.Zones;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16
{
    [ZoneMarker]
    public class ZoneMarker : IRequire<ISinceVs16FrontEnvZone>,
        IRequire<PsiFeaturesImplZone>,
        IRequire<IVsTextControlsZone>,
        IRequire<IRdFrameworkZone>
    {
    }
}
