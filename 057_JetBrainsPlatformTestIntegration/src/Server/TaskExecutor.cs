/*
 * Renders an exception with ExceptionRenderer, returns the message through the out parameter, and
 * returns a TaskException pairing that message with the full rendered text.
 */
using System;
using System.Diagnostics;

using JetBrains.Annotations;
using JetBrains.Util;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Server
{
  [DebuggerNonUserCode] // don't want to get into debugger here. 
  public static class TaskExecutor
  {
    public static TaskException ConvertExceptions([NotNull]Exception ex, [CanBeNull] out string message)
    {
      var text = ExceptionRenderer.RenderException(ex, null, true);
      message = text.Message;
      return new TaskException(text.Message, text.FullText);
    }
  }
}
