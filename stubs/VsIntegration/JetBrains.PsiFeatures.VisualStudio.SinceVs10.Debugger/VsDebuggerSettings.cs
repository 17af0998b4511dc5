// Stand-in for the IDE integration's view of Visual Studio's debugger options: whether the debugger may call
// functions (property getters, ToString) implicitly when it shows values; Visual Studio allows it by default. Also
// Visual Studio's debugger service, where the host has one.
using System.Runtime.InteropServices;
using JetBrains.Application;
using JetBrains.VsIntegration.Util;
using Microsoft.VisualStudio.Shell.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger
{
  [ShellComponent]
  public class VsDebuggerSettings
  {
    private readonly RawVsServiceProvider myServiceProvider;

    public VsDebuggerSettings([Optional] RawVsServiceProvider serviceProvider)
    {
      myServiceProvider = serviceProvider;
    }

    public bool AllowImplicitFunctionEvaluation { get; set; } = true;

    /// <summary>Visual Studio's debugger; null without the host's service provider or its debugger.</summary>
    /// <summary>Visual Studio's internal debugger; null where there is none.</summary>
    public Microsoft.VisualStudio.Debugger.Interop.Internal.IDebuggerInternal DebuggerInternal =>
      myServiceProvider?.Value?.GetService(typeof(SVsShellDebugger)) as Microsoft.VisualStudio.Debugger.Interop.Internal.IDebuggerInternal;

    public IVsDebugger VsDebugger => myServiceProvider?.Value?.GetService(typeof(SVsShellDebugger)) as IVsDebugger;
  }
}
