/*
 * Registers a results-handler modifier for the console tool. It passes its base class a
 * single-entry table that swaps the message for one result code with console wording. That wording
 * names the '--support-earlier-net-core' command-line parameter.
 */
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Interop.WinApi;
using JetBrains.ProfilingInstance;

namespace JetBrains.dotTrace.ConsoleProfiler.ShellComponents
{
  [ShellComponent]
  public class ConsoleProfilerResultsHandlersModifier : ResultsHandlersModifierBase
  {
    private static readonly Dictionary<HResults, string> ourOverridenMessages = new Dictionary<HResults, string>
    {
      [unchecked((HResults)0xA1CE0005)] = "Unable to start profiling: 'Sampling' profiling type is supported only for .NET Core 3.1 or later. To profile your application, use the '--support-earlier-net-core' parameter."
    };

    public ConsoleProfilerResultsHandlersModifier() : base(ourOverridenMessages)
    {
    }
  }
}
