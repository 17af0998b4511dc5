// Stand-in for the IDE integration's activator of the Roslyn-aware zone: Roslyn counts as installed in the host when
// its workspace assembly loads by name (the host's probing finds it).
using System;
using System.Reflection;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.SinceVs14.Zones
{
  public class RoslynAwareZoneActivator14
  {
    private const string RoslynAssemblyName = "Microsoft.CodeAnalysis.Workspaces";
    private readonly ILogger myLogger;

    public RoslynAwareZoneActivator14(ILogger logger)
    {
      myLogger = logger;
    }

    public bool IsRoslynInstalled() => TryGetRoslynAssembly() != null;

    /// <summary>Roslyn's workspace assembly, or null where the host has none.</summary>
    public Assembly TryGetRoslynAssembly()
    {
      try
      {
        return Assembly.Load(new AssemblyName(RoslynAssemblyName));
      }
      catch (Exception exception)
      {
        myLogger.Verbose($"{RoslynAssemblyName} is not found: {exception.Message}");
        return null;
      }
    }
  }
}
