// Stand-in for the product's description of an exception that the debugger stopped at: its type, message, parsed
// stack trace, and its inner exceptions once they are built.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JetBrains.MelbeTra.Feature.Services.Debugger
{
  public interface IExceptionInfo
  {
    string TypeName { get; }
    string Message { get; }
    IReadOnlyList<StackTraceInfo> StackTrace { get; }
    bool HasInnerExceptions { get; }

    /// <summary>Null until BuildInnerExceptions has run.</summary>
    IReadOnlyCollection<IExceptionInfo> InnerExceptions { get; }

    Task BuildInnerExceptions();
  }
}
