using System;
using System.IO;
using System.Linq;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.changes;
using JetBrains.Application.Components;
using JetBrains.Application.Threading;
using JetBrains.ProjectModel;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.ProjectModel.MsBuild.Tests
{
  /// <summary>The IDE's zone: the project model on the CLR 4.</summary>
  public interface IIdeZone : IProjectModelZone, ISinceClr4Zone
  {
  }

  /// <summary>
  /// The IDE's side: the shell's components of the assemblies beside the tests, in the IDE's zone, with the locks, the
  /// change manager and the description of the host that the IDE makes. MSBuild runs in process, told where it is as the IDE tells it,
  /// with the .NET SDK's folder as its toolset's and its extensions' (the README's settings for SDK-style projects).
  /// </summary>
  public sealed class IdeHost : IDisposable
  {
    private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();
    private readonly ComponentContainer myContainer;

    public IdeHost()
    {
      var msbuild = typeof(Microsoft.Build.Evaluation.Project).Assembly.Location;
      Environment.SetEnvironmentVariable("MSBUILD_EXE_PATH", msbuild);
      var sdk = FindSdk();
      Environment.SetEnvironmentVariable("MSBuildSDKsPath", Path.Combine(sdk, "Sdks"));
      Environment.SetEnvironmentVariable("MSBuildExtensionsPath", sdk);
      Environment.SetEnvironmentVariable("MSBuildEnableWorkloadResolver", "false");
      File.WriteAllText(msbuild + ".config", @"<configuration>
  <configSections>
    <section name=""msbuildToolsets"" type=""Microsoft.Build.Evaluation.ToolsetConfigurationSection, Microsoft.Build"" />
  </configSections>
  <msbuildToolsets default=""Current"">
    <toolset toolsVersion=""Current"">
      <property name=""MSBuildToolsPath"" value=""" + sdk + @""" />
      <property name=""RoslynTargetsPath"" value=""" + Path.Combine(sdk, "Roslyn") + @""" />
    </toolset>
  </msbuildToolsets>
</configuration>");
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory), null, typeof(IIdeZone));
      myContainer = new ComponentContainer(myLifetime.Lifetime, catalog);
      myContainer.Register(Locks);
      myContainer.Register(new ChangeManager());
      myContainer.Register(new HostInfo("ProjectModelTests", "ProjectModelTests", 1, false));
      myContainer.ComposeAll();
    }

    public ShellLocks Locks { get; } = new ShellLocks();

    public T Get<T>() => myContainer.GetComponents<T>().Single();

    public void Dispose() => Locks.ReentrancyGuard.ExecuteOrQueue("Shutdown", myLifetime.Terminate);

    /// <summary>The newest .NET SDK's folder.</summary>
    private static string FindSdk()
    {
      var info = new System.Diagnostics.ProcessStartInfo("dotnet", "--list-sdks") {UseShellExecute = false, RedirectStandardOutput = true};
      var line = System.Diagnostics.Process.Start(info).StandardOutput.ReadToEnd().Split('\n').Last(x => x.Contains("["));
      var version = line.Substring(0, line.IndexOf(' '));
      return Path.Combine(line.Substring(line.IndexOf('[') + 1).TrimEnd(']', '\r'), version);
    }
  }

  /// <summary>Files of a solution in a new temporary folder.</summary>
  public sealed class TempFolder : IDisposable
  {
    public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pm-" + Guid.NewGuid().ToString("N"));

    public FileSystemPath Write(string relativePath, string text)
    {
      var path = System.IO.Path.Combine(Path, relativePath);
      Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
      File.WriteAllText(path, text);
      return FileSystemPath.Parse(path);
    }

    public void Dispose()
    {
      if (Directory.Exists(Path))
        Directory.Delete(Path, true);
    }
  }
}
