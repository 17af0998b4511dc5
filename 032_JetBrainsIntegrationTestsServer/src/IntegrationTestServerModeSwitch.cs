/*
 * Declares the IntegrationTestsServerMode command-line switch and activates IInTestServerZone only
 * when that key is present. The activator checks the command line once, when it is constructed,
 * and returns that stored result from ActivatorEnabled.
 */
using System.Runtime.InteropServices;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Environment;
using JetBrains.Application.Hosting;

namespace JetBrains.IntegrationTestsServer
{
  [CommandLineSwitch("IntegrationTestsServerMode", default(CommandLineInfoCategory))]
  public class IntegrationTestsServerModeCommandLineSwitch
  {
  }

  [ZoneActivator]
  public class InTestServerZoneActivator : IActivate<IInTestServerZone>
  {
    private readonly bool myIsActive;


    public InTestServerZoneActivator([Optional, CanBeNull] IProductCommandLine commandLine)
    {
      // With no command line injected, the zone stays inactive instead of failing.
      myIsActive = commandLine != null && commandLine.IsKeyDefined("IntegrationTestsServerMode", false);
    }

    public bool ActivatorEnabled() => myIsActive;
  }

  [ZoneDefinition]
  public interface IInTestServerZone : IZone
  {
  }

  [ZoneMarker]
  public class ZoneMarker
  {
  }
}
