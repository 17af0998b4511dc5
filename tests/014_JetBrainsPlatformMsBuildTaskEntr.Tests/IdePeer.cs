/*
 * Runs the MSBuild task entry point program under mono as a child process and talks to it over a
 * loopback socket with the Rd protocol. The constructor listens on a free port, passes the port
 * and log path as arguments, accepts the program's connection and binds MsBuildModel on it, then
 * waits until the model reports it is initialized. Dispose ends the lifetime, then waits for the
 * process or kills it. Static helpers find an installed .NET SDK, build temporary folders that
 * DeleteFolders removes, and poll conditions within Timeout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using JetBrains.Platform.MsBuildModel;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Rd;
using JetBrains.Rd.Impl;
using NUnit.Framework;

namespace JetBrains.Platform.MsBuild.TaskEntryPoint.Tests
{
  /// <summary>
  /// The IDE's side: listens on a port of this machine, starts the host program on it with the README's settings,
  /// and binds the model to the connection.
  /// </summary>
  public sealed class IdePeer : IDisposable
  {
    /// <summary>
    /// Upper bound for connecting, for model initialization, for each WaitFor and for the calls the
    /// tests wait on.
    /// </summary>
    public static readonly TimeSpan Timeout = TimeSpan.FromMinutes(2);
    private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();
    private readonly Process myProcess;

    public IdePeer(string logPath)
    {
      // Port 0 asks the system for a free port; the bound port is read back from LocalEndpoint.
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      myProcess = StartProgram(((IPEndPoint) listener.LocalEndpoint).Port + " \"" + logPath + "\"");
      var accepted = listener.AcceptSocketAsync();
      // If the program does not connect within Timeout, the test fails here instead of hanging.
      Assert.That(accepted.Wait(Timeout), Is.True, "the program did not connect");
      // Only one connection is accepted, so the listener stops once it arrives.
      listener.Stop();
      Model = new MsBuildModel.MsBuildModel(myLifetime.Lifetime, new Protocol(new Serializers(), new Identities(true), new SocketWire(myLifetime.Lifetime, accepted.Result)));
      WaitFor(() => Model.Initialized.Value, "the model is not initialized");
    }

    public MsBuildModel.MsBuildModel Model { get; }

    public static string SdkDirectory { get; } = FindSdk();

    /// <summary>The toolset of the .NET SDK, as the README sets it.</summary>
    public static ToolsetContext Toolset => new ToolsetContext(false, "Current", SdkDirectory, "", "", "", "", "", "", "", SdkDirectory, SdkDirectory, SdkDirectory);

    public static Process StartProgram(string arguments)
    {
      var exe = Path.Combine(TestContext.CurrentContext.TestDirectory, "014_JetBrainsPlatformMsBuildTaskEntr.exe");
      // Standard output is redirected so tests can read the usage text; the exe runs under mono.
      var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments) {UseShellExecute = false, RedirectStandardOutput = true};
      // These variables point MSBuild at this exe and at the SDK's Sdks and Roslyn folders, and
      // turn the workload resolver off.
      info.EnvironmentVariables["MSBUILD_EXE_PATH"] = exe;
      info.EnvironmentVariables["MSBuildSDKsPath"] = Path.Combine(SdkDirectory, "Sdks");
      info.EnvironmentVariables["RoslynTargetsPath"] = Path.Combine(SdkDirectory, "Roslyn");
      info.EnvironmentVariables["MSBuildEnableWorkloadResolver"] = "false";
      return Process.Start(info);
    }

    public static void WaitFor(Func<bool> condition, string message)
    {
      var watch = Stopwatch.StartNew();
      // Polls every 100 ms; once Timeout has passed without the condition holding, the assertion
      // fails with message.
      while (!condition())
      {
        Assert.That(watch.Elapsed, Is.LessThan(Timeout), message);
        Thread.Sleep(100);
      }
    }

    /// <summary>
    /// Folders made so far, kept until DeleteFolders runs in the fixture's one-time teardown.
    /// </summary>
    private static readonly List<string> ourFolders = new List<string>();

    /// <summary>Deletes the folders made by <see cref="MakeFolder"/>.</summary>
    public static void DeleteFolders()
    {
      foreach (var folder in ourFolders)
        Directory.Delete(folder, true);
      ourFolders.Clear();
    }

    /// <summary>A folder of its own with the given files.</summary>
    public static string MakeFolder(params string[] namesAndTexts)
    {
      var folder = Path.Combine(Path.GetTempPath(), "msbuild-host-" + Path.GetRandomFileName());
      Directory.CreateDirectory(folder);
      ourFolders.Add(folder);
      // Arguments come as name and text pairs: MakeFolder("a.txt", "x") writes x to a.txt in the
      // new folder, and no arguments give an empty folder.
      for (var i = 0; i < namesAndTexts.Length; i += 2)
        File.WriteAllText(Path.Combine(folder, namesAndTexts[i]), namesAndTexts[i + 1]);
      return folder;
    }

    public void Dispose()
    {
      myLifetime.Terminate();
      // The program gets ten seconds to exit after the lifetime ends before it is killed.
      if (!myProcess.WaitForExit(10000))
        myProcess.Kill();
    }

    private static string FindSdk()
    {
      var info = new ProcessStartInfo("dotnet", "--list-sdks") {UseShellExecute = false, RedirectStandardOutput = true};
      // Takes the last line of dotnet --list-sdks that has a bracketed folder; a line "X.Y.Z
      // [/root/sdk]" gives version X.Y.Z and the path /root/sdk/X.Y.Z.
      var line = Process.Start(info).StandardOutput.ReadToEnd().Split('\n').Last(x => x.Contains("["));
      var version = line.Substring(0, line.IndexOf(' '));
      // TrimEnd strips the closing bracket and any carriage return left by CRLF output.
      return Path.Combine(line.Substring(line.IndexOf('[') + 1).TrimEnd(']', '\r'), version);
    }
  }
}
