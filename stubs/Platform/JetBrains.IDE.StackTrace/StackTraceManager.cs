// Stand-in for the IDE's stack trace explorer's data key: the text control of the stack trace shown last.
using JetBrains.Application.DataContext;
using JetBrains.TextControl;

namespace JetBrains.IDE.StackTrace
{
  public static class StackTraceManager
  {
    public static readonly DataConstant<ITextControl> ACTIVE_STACK_TRACE_TEXT_CONTROL = new DataConstant<ITextControl>("ACTIVE_STACK_TRACE_TEXT_CONTROL");
  }
}
