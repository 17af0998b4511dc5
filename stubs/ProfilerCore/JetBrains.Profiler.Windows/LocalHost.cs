// Stand-in for the profiler's host on this machine: it finds the running processes that host a .NET runtime, by the
// runtime's modules loaded in them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace JetBrains.Profiler.Windows
{
  public sealed class LocalHost
  {
    public IEnumerable<ProcessInfo> GetProcessesToAttach()
    {
      foreach (var process in Process.GetProcesses())
      {
        string[] modules;
        try
        {
          modules = process.Modules.Cast<ProcessModule>().Select(m => m.ModuleName.ToLowerInvariant()).ToArray();
        }
        catch (Exception)
        {
          continue; // gone, or not ours to look into
        }
        string executable;
        try
        {
          executable = process.MainModule?.FileName;
        }
        catch (Exception)
        {
          executable = null;
        }
        var runtimes = new List<RuntimeInfo>();
        if (modules.Any(m => m.Contains("coreclr")))
          runtimes.Add(new RuntimeInfo(RuntimeType.Core, null));
        else if (modules.Contains("clr.dll"))
          runtimes.Add(new RuntimeInfo(RuntimeType.Framework, null));
        else if (modules.Contains("mscorlib.dll"))
          runtimes.Add(new RuntimeInfo(RuntimeType.Mono, null));
        if (runtimes.Count > 0)
          yield return new ProcessInfo(process.Id, process.ProcessName, executable, runtimes);
      }
    }
  }
}
