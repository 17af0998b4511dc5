/*
 * Checks that VsInternalBreakpointsNotifier advises itself as a breakpoint event sink on the
 * debugger while its lifetime lasts. It also checks that each Changed call from the debugger
 * raises its Changed signal once, and that terminating the lifetime unadvises the sink. The
 * Debugger class records sinks in a list, and its other members do nothing and return null or 1.
 */
using System.Collections.Generic;
using JetBrains.Lifetimes;
using Microsoft.VisualStudio.Debugger.Interop;
using Microsoft.VisualStudio.Debugger.Interop.Internal;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.JustVs10.Debugger.Tests
{
  [TestFixture]
  public class BreakpointsNotifierTests
  {
    /// <summary>Visual Studio's debugger, as far as its breakpoint manager goes: the sinks advised.</summary>
    private sealed class Debugger : IDebuggerInternal, IBreakpointManager
    {
      /// <summary>
      /// Sinks are kept in advise order, and Remove drops the first one that is equal.
      /// </summary>
      public readonly List<IBreakpointEvents> Sinks = new List<IBreakpointEvents>();

      public IBreakpointManager BreakpointManager => this;
      public void AdviseEvents(IBreakpointEvents events) => Sinks.Add(events);
      public void UnadviseEvents(IBreakpointEvents events) => Sinks.Remove(events);

      public IDebugStackFrame2 CurrentStackFrame => null;
      public IEnumDebugFrameInfo2 CurrentStack => null;
      public IDebugProgram2 CurrentProgram => null;
      /// <summary>
      /// The out value is null and the result is 1.
      /// </summary>
      public int GetDebuggerStringOption(DEBUGGER_STRING_OPTIONS option, out string value) { value = null; return 1; }
      public int SetDebuggerStringOption(DEBUGGER_STRING_OPTIONS option, string value) => 1;
      public int GetDebuggerOption(DEBUGGER_OPTIONS option, out uint value) { value = 0; return 1; }
      public int SetDebuggerOption(DEBUGGER_OPTIONS option, uint value) => 1;
      public int ShowVisualizer(DEBUG_PROPERTY_INFO[] data, uint visualizerId) => 1;
    }

    [Test]
    public void RelaysBreakpointChangesWhileItsLifetimeLasts()
    {
      var debugger = new Debugger();
      var lifetime = new LifetimeDefinition();
      var notifier = new VsInternalBreakpointsNotifier(lifetime.Lifetime, debugger);
      var changes = 0;
      // The counter is advised on the same lifetime as the notifier.
      notifier.Changed.Advise(lifetime.Lifetime, () => changes++);

      // The notifier itself must be the one and only sink advised.
      Assert.That(debugger.Sinks, Is.EqualTo(new[] {notifier}));
      // 0 is S_OK, and one debugger call must raise the signal exactly once.
      Assert.That(debugger.Sinks[0].Changed(), Is.EqualTo(0));
      Assert.That(changes, Is.EqualTo(1));

      // Terminating the lifetime must unadvise the notifier.
      lifetime.Terminate();
      Assert.That(debugger.Sinks, Is.Empty);
    }
  }
}
