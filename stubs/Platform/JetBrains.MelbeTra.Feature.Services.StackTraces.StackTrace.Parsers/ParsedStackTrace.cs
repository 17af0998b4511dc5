// Stand-in for the stack trace explorer's parsed stack trace: its nodes in order.
using System.Collections.Generic;
using JetBrains.MelbeTra.Feature.Services.StackTraces.StackTrace.Nodes;

namespace JetBrains.MelbeTra.Feature.Services.StackTraces.StackTrace.Parsers
{
  public sealed class ParsedStackTrace
  {
    public ParsedStackTrace(IList<StackTraceNode> nodes)
    {
      Nodes = nodes;
    }

    public IList<StackTraceNode> Nodes { get; }
  }
}
