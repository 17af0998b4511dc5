// Stand-in for the integration's mark of a class that Visual Studio's debugger engine loads as its extension, at a
// level among the engine's components, and whether it also runs in the debugger's worker processes.
using System;

namespace JetBrains.Platform.VisualStudio.SinceVs11.Shell.Debugger
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class VsDebuggerExtensionAttribute : Attribute
  {
    public VsDebuggerExtensionAttribute(int level)
    {
      Level = level;
    }

    public int Level { get; }

    public bool WorkerProcessSupported { get; set; }
  }
}
