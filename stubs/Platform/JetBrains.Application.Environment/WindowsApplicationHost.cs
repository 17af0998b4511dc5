// Stand-in for the platform's steps of describing a desktop application's host, in the form of static calls; each hands
// the host on with the step taken.
using System;
using System.Reflection;
using JetBrains.Application.BuildScript;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Util;

namespace JetBrains.Application.Environment
{
  public static class WindowsApplicationHost
  {
    public static JetHost OnConsoleEngine(JetHost host, string[] arguments) => host.OnConsoleEngine(arguments);

    public static JetHost OnPackagesInFlatFolder(JetHost host, Lazy<ProductBinariesDirArtifact> binaries, Assembly extraAssembly) =>
      host.OnPackagesInFlatFolder(binaries, extraAssembly);

    public static JetHost Hosted(JetHost host, HostInfo hostInfo) => host.Hosted(hostInfo);

    public static JetHost InEnvironmentZone<TZone>(JetHost host) => host.InEnvironmentZone<TZone>();

    /// <summary>An engine without a console or windows of its own (as tests run it).</summary>
    public static JetHostItems.Engine OnWindowsNonInteractiveEngine(JetHostItems.Empty host) => (JetHost) host;

    public static JetHostItems.Packages OnPackagesInFlatFolder(JetHostItems.Engine host, Lazy<ProductBinariesDirArtifact> binaries, Assembly extraAssembly) =>
      ((JetHost) host).OnPackagesInFlatFolder(binaries, extraAssembly);

    /// <summary>The product's description; the logging's subconfiguration is the stand-in's one log.</summary>
    public static JetHostItems.ProductInfo Hosted(JetHostItems.Packages host, HostInfo hostInfo, HostParameters.LogSubconfiguration logSubconfiguration) =>
      ((JetHost) host).Hosted(hostInfo);

    public static JetHostItems.Full InEnvironmentZone<TZone>(JetHostItems.ProductInfo host) => ((JetHost) host).InEnvironmentZone<TZone>();
  }
}
