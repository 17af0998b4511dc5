using System;
using EnvDTE;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.VsIntegration.Util;
using Microsoft.VisualStudio.Debugger.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Moq;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Tests
{
  /// <summary>
  /// Visual Studio's side of the C++ debugger as the IDE integration sees it: its automation model, whose debugger's current
  /// frame is where the program stopped, and its debugger service, which tells the IDE of each stop.
  /// </summary>
  public sealed class VisualStudioDebugger
  {
    private readonly Mock<EnvDTE90a.StackFrame2> myFrame = new Mock<EnvDTE90a.StackFrame2>();
    private IDebugEventCallback2 myCallback;

    public VisualStudioDebugger()
    {
      var debugger = new Mock<EnvDTE.Debugger>();
      debugger.Setup(d => d.CurrentStackFrame).Returns(() => myFrame.Object);
      var dte = new Mock<DTE>();
      dte.Setup(d => d.Debugger).Returns(debugger.Object);
      Dte = dte.Object;

      var service = new Mock<IVsDebugger>();
      service.Setup(s => s.AdviseDebugEventCallback(It.IsAny<object>())).Callback<object>(callback => myCallback = (IDebugEventCallback2) callback);
      var services = new Mock<IServiceProvider>();
      services.Setup(s => s.GetService(typeof(SVsShellDebugger))).Returns(service.Object);
      Settings = new VsDebuggerSettings(new RawVsServiceProvider(services.Object));
    }

    public DTE Dte { get; }

    public VsDebuggerSettings Settings { get; }

    /// <summary>The program stops after a step at the line (1-based, as the debugger counts) of the file.</summary>
    public void StopAt(string fileName, uint line)
    {
      myFrame.Setup(f => f.FileName).Returns(fileName);
      myFrame.Setup(f => f.LineNumber).Returns(line);
      var thread = new Mock<IDebugThread2>();
      IEnumDebugFrameInfo2 frames = new Frames(new Mock<IDebugStackFrame2>().Object);
      thread.Setup(t => t.EnumFrameInfo(It.IsAny<enum_FRAMEINFO_FLAGS>(), It.IsAny<uint>(), out frames)).Returns(0);
      var riid = Guid.Empty;
      var stepComplete = new Mock<IDebugEvent2>();
      stepComplete.As<IDebugStepCompleteEvent2>();
      myCallback.Event(null, null, null, thread.Object, stepComplete.Object, ref riid, 0);
    }

    private sealed class Frames : IEnumDebugFrameInfo2
    {
      private readonly IDebugStackFrame2 myTop;

      public Frames(IDebugStackFrame2 top) => myTop = top;

      public int Next(uint celt, FRAMEINFO[] rgelt, ref uint pceltFetched)
      {
        rgelt[0].m_pFrame = myTop;
        pceltFetched = 1;
        return 0;
      }

      public int Skip(uint celt) => 0;
      public int Reset() => 0;

      public int Clone(out IEnumDebugFrameInfo2 ppEnum)
      {
        ppEnum = this;
        return 0;
      }

      public int GetCount(out uint pcelt)
      {
        pcelt = 1;
        return 0;
      }
    }
  }
}
