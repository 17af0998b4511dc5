/*
 * Supplies the zone filters for fake solutions in the Visual Studio backend: the CLR 4 host zone
 * and the Visual Studio backend zone, each as a Self filter on its own interface.
 */
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Parts;
using JetBrains.Platform.VisualStudio.Protocol.Zones;
using JetBrains.ProjectModel;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel
{
  [ShellComponent(Instantiation.DemandAnyThreadUnsafe)]
  internal class VsBackendFakeSolutionZoneProvider : IFakeSolutionZoneProvider
  {
    public IEnumerable<FakeSolutionZoneFilter> Zones => new[]
    {
      FakeSolutionZoneFilter.Self<ISinceClr4HostZone>(),
      FakeSolutionZoneFilter.Self<IVisualStudioBackendZone>(),
    };
  }
}
