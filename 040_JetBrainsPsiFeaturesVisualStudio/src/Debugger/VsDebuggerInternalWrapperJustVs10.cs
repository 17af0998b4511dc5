/*
 * Exposes the shell debugger's internal interface through the VsDebuggerInternalWrapper base, and
 * looks up that service lazily so nothing touches the debugger until a member is first read. Each
 * member forwards to the same IDebuggerInternal instance and converts integer option identifiers
 * into the interop enums. Breakpoints builds a VsInternalBreakpointsNotifier on first use, from
 * that same service and the component's lifetime.
 */
using System;
using System.Threading;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.VsIntegration.Shell;
using JetBrains.VsIntegration.Util;
using Microsoft.VisualStudio.Debugger.Interop;
using Microsoft.VisualStudio.Debugger.Interop.Internal;
using Microsoft.VisualStudio.Shell.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.JustVs10.Debugger
{
  [ShellComponent(Instantiation.ShellMainContainer)]
  public class VsDebuggerInternalWrapperJustVs10 : VsDebuggerInternalWrapper
  {
    /// <summary>
    /// Resolved on the first read of Value, and every forwarding member below reads it, so
    /// whichever member is accessed first triggers the service lookup.
    /// </summary>
    readonly Lazy<IDebuggerInternal> myDebuggerInternal;
    private readonly Lazy<IVsInternalBreakpoins> myBreakpoints;

    public VsDebuggerInternalWrapperJustVs10(Lifetime lifetime, RawVsServiceProvider rawVsServiceProvider)
    {
      myDebuggerInternal =
        rawVsServiceProvider.TryGetServiceLazy<SVsShellDebugger, IDebuggerInternal>(null);
      // The notifier subscribes to breakpoint events as soon as it is built, so wrapping it in
      // Lazy delays that subscription until Breakpoints is read. LazyThreadSafetyMode.None gives
      // no guarantee if two threads make the first access at the same time.
      myBreakpoints = new Lazy<IVsInternalBreakpoins>(() => new VsInternalBreakpointsNotifier(lifetime, myDebuggerInternal.Value),
        LazyThreadSafetyMode.None);
    }

    public override IVsInternalBreakpoins Breakpoints
    {
      get { return myBreakpoints.Value; }
    }

    public override IDebugStackFrame2 CurrentStackFrame
    {
      get { return myDebuggerInternal.Value.CurrentStackFrame; }
    }

    public override IEnumDebugFrameInfo2 CurrentStack
    {
      get { return myDebuggerInternal.Value.CurrentStack; }
    }

    public override IDebugProgram2 CurrentProgram
    {
      get { return myDebuggerInternal.Value.CurrentProgram; }
    }

    public override int GetDebuggerStringOption(int debuggerStringOption, out string value)
    {
      // The int is cast to the interop enum without a range check, so any value reaches the
      // debugger, and the debugger's status code is returned unchanged.
      return myDebuggerInternal.Value.GetDebuggerStringOption(
        (DEBUGGER_STRING_OPTIONS)debuggerStringOption,
        out value);
    }

    public override int SetDebuggerStringOption(int debuggerStringOption, string cacheFolderFullPath)
    {
      return myDebuggerInternal.Value.SetDebuggerStringOption(
        (DEBUGGER_STRING_OPTIONS)debuggerStringOption,
        cacheFolderFullPath);

    }

    public override int GetDebuggerOption(int debuggerOptions, out uint debuggerOption)
    {
      return myDebuggerInternal.Value.GetDebuggerOption(
        (DEBUGGER_OPTIONS)debuggerOptions,
        out debuggerOption);
    }

    public override int SetDebuggerOption(int debuggerOptions, uint value)
    {
      return myDebuggerInternal.Value.SetDebuggerOption(
        (DEBUGGER_OPTIONS)debuggerOptions,
        value);
    }

    public override int ShowVisualizer(DEBUG_PROPERTY_INFO[] data, uint visualizerId)
    {
      return myDebuggerInternal.Value.ShowVisualizer(
        data,
        visualizerId);
    }
  }
}
