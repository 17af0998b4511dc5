/*
 * Zone activator that turns on the dotCover product, Visual Studio UI, unit testing, external
 * workspace, solution builder and coverage snapshot handler zones together, declaring a dependency
 * on the product zone. Whether any of them activate rests on one check: the discovery component
 * must find an installed host folder for dotCover.
 */
using JetBrains.Application.Environment;
using JetBrains.Application.Install.Installable;
using JetBrains.dotCover.ClientCore.Workspaces;
using JetBrains.dotCover.Ide.Core;
using JetBrains.dotCover.Shared;
using JetBrains.dotCover.Vs.Presentation;
using JetBrains.MelbeTra.Feature.Services.Integration;
using JetBrains.MelbeTra.Features.SolBuilderDuo;

namespace JetBrains.dotCover.Vs.Integration.Startup
{
    [ZoneActivator]
    internal class VisualStudioZonesActivator : IActivate<IDotCoverProductZone>,
                                                IActivate<IDotCoverVisualStudioUIZone>,
                                                IActivate<IDotCoverUnitTestingZone>,
                                                IActivate<IDotCoverExternalWorkspaceZone>,
                                                IActivate<ISolutionBuilderFeatureZone>,
                                                IActivate<ICoverageSnapshotHandlerZone>,
                                                IActivatorDependsOn<IDotCoverProductZone>
    {
        private readonly InstalledProductsDiscoveryComponent myDiscoveryComponent;

        public VisualStudioZonesActivator(InstalledProductsDiscoveryComponent discoveryComponent)
        {
            myDiscoveryComponent = discoveryComponent;
        }

        /// <summary>
        /// A null folder disables this activator, so all six zones stay off.
        /// </summary>
        public bool ActivatorEnabled() => myDiscoveryComponent.GetInstalledHostFolder("dotCover") != null;
    }
}
