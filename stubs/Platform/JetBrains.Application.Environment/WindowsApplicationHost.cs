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
  }
}
