// Stand-in for the IDE integration's handle of a Visual Studio debugger property, or of a stack frame's root property
// together with its frame (whose children are the frame's locals and arguments).
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger
{
  public sealed class DebugPropertyOrStackFrame
  {
    private DebugPropertyOrStackFrame(IDebugProperty2 property2, IDebugStackFrame2 stackFrame2)
    {
      Property2 = property2;
      StackFrame2 = stackFrame2;
    }

    public IDebugProperty2 Property2 { get; }

    public IDebugStackFrame2 StackFrame2 { get; }

    public static DebugPropertyOrStackFrame CreateAsProperty(IDebugProperty2 property) => new DebugPropertyOrStackFrame(property, null);

    public static DebugPropertyOrStackFrame CreateAsStackFrameRoot(IDebugProperty2 property, IDebugStackFrame2 frame) => new DebugPropertyOrStackFrame(property, frame);
  }
}
