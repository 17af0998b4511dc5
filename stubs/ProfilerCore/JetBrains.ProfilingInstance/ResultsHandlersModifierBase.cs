// Stand-in for the profiler's base of the product-specific wording of errors: a message for each result code. This
// core reports no result codes, so none is looked up.
using System.Collections.Generic;
using JetBrains.Interop.WinApi;

namespace JetBrains.ProfilingInstance
{
  public abstract class ResultsHandlersModifierBase : IResultsHandlersModifier
  {
    protected ResultsHandlersModifierBase(IDictionary<HResults, string> messages)
    {
      Messages = messages;
    }

    protected IDictionary<HResults, string> Messages { get; }
  }
}
